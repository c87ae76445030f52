using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuManager : SimpleSingleton< MenuManager >
{
	private const string AnimationCurveContainerObj = "AnimationCurveContainer";
	private AnimationCurveContainer _curveContainer;
	public static AnimationCurveContainer CurveContainer
	{
		get 
		{
			return GetInstance._curveContainer;
		}
	}

	/// <summary>
	/// Warning : this stack only stores menu already opened.
	/// If you need to store a menu that is currently transitioning,
	/// you should store the NextMenu of the current transition.
	/// </summary>
	public List< AMenu > MenuStack = new List<AMenu>(); // simple list used as stack

	private AMenu _currentFocusTarget;
	public AMenu CurrentFocusTarget
	{
		get { return _currentFocusTarget; }
		private set
		{
			if( _currentFocusTarget != null )
				_currentFocusTarget.OnLoseFocus();
			_currentFocusTarget = value;
			if( _currentFocusTarget != null )
				_currentFocusTarget.OnGainFocus();
		}
	}
	
	/// <summary>
	/// Get the last element of the menu stack or null if the stack is empty
	/// </summary>
	public AMenu CurrentMenu
	{
		get 
		{
			if( MenuStack.Count > 0 )
				return MenuStack[ MenuStack.Count - 1 ];
			return null;
		}
	}

	public int CurrentDepth
	{
		get { return MenuStack.Count-1; }
	}

	public bool IsInTransition
	{
		get { return currentTransition != null; }
	}

	private ITransition currentTransition
	{
		get;
		set;
	}

	private int closingDepth = -1;
	private AMenu nextMenu;


	public event System.Action OnOpenMenu;
	public event System.Action OnOpenedMenu;
	public event System.Action OnCloseMenu;
	public event System.Action OnClosedMenu;

	/// <summary>
	/// Load the animation Curves
	/// </summary>
	private void LoadAnimationCurves()
	{
		GameObject anim = Resources.Load<GameObject>(AnimationCurveContainerObj);
		_curveContainer = anim.GetComponent<AnimationCurveContainer>();
	}

	protected override void Awake()
	{
		base.Awake();
		LoadAnimationCurves();
	}

	private void OnLevelWasLoaded(int level)
	{
		removeInvalidMenus();
	}

	/// <summary>
	/// Removes the invalid menus (that became null) from the stack in a non destructive way
	/// </summary>
	private void removeInvalidMenus()
	{
		// Remove useless instance
		while( MenuStack.Count > 0 && CurrentMenu == null )
			MenuStack.RemoveAll( ( x ) => x == null );
	}

	/// <summary>
	/// Checks if the given transition can still run.
	/// It check for :
	/// - if the current transition is over
	/// - if the menus related to the transitions still exist
	/// </summary>
	private bool isTransitionValid( ITransition transition )
	{
		if ( currentTransition == null )
			return false;

		if ( currentTransition.IsAnimationOver )
			return false;

		// If there is no more menus, we don't want to wait the end of the transition
		if( currentTransition.ClosingMenu == null &&
			currentTransition.OpeningMenu == null )
			return false;

		return true;
	}

	/// <summary>
	/// Locks the current transition on the given action.
	/// </summary>
	/// <param name="onTransitionOver">On transition over.</param>
	private IEnumerator waitTransitionRoutine( System.Action onTransitionOver )
	{
		CurrentFocusTarget = null;

		if( currentTransition != null )
		{
			if ( currentTransition.OpeningMenu != null )
				currentTransition.OpeningMenu.OnTransitionEnterStarted();
			if ( currentTransition.ClosingMenu != null )
				currentTransition.ClosingMenu.OnTransitionLeaveStarted();

			while( isTransitionValid( currentTransition ) )
			{
				yield return new WaitForFixedUpdate();
			}
		}

		onTransitionOver();
		currentTransition = null;
	}

	private void TransitionEnd_SwitchMenu()
	{
		// Closing menus
		for( int depth = closingDepth; depth < MenuStack.Count; depth++ )
		{
			fireTransitionLeaveOver( MenuStack[depth] );
		}
		CloseAllMenusFromDepth( closingDepth );

		TransitionEnd_OpenNextMenu();
	}

	private void TransitionEnd_OpenNextMenu()
	{
		OpenMenu( nextMenu );

		fireTransitionEnterOver( nextMenu );

		if( OnOpenedMenu != null )
			OnOpenedMenu();
	}

	private void TransitionEnd_CloseCurrentMenu()
	{
		for( int depth = closingDepth; depth < MenuStack.Count; depth++ )
		{
			fireTransitionLeaveOver( MenuStack[depth] );
		}
		CloseAllMenusFromDepth( closingDepth );

		if ( CurrentMenu != null )
			CurrentFocusTarget = CurrentMenu;

		if( OnClosedMenu != null )
			OnClosedMenu();
	}

	private void fireTransitionLeaveStart( AMenu menu )
	{
		if( menu != null )
			menu.OnTransitionLeaveStart();
	}

	private void fireTransitionLeaveOver( AMenu menu )
	{
		if( menu != null )
			menu.OnTransitionLeaveOver();
	}

	private void fireTransitionEnterStart( AMenu menu )
	{
		if( menu != null )
			menu.OnTransitionEnterStart();
	}

	private void fireTransitionEnterOver( AMenu menu )
	{
		if( menu != null )
			menu.OnTransitionEnterOver();
	}

	/// <summary>
	/// Removes the current menu from the menu stack and closes it.
	/// AddMenu the given menu to the menu stack and opens it.
	/// </summary>
	/// <param name="newMenu">New menu.</param>
	public void ReplaceMenu( AMenu newMenu, TransitionContainer.Transitions transition )
	{
		ReplaceMenu( newMenu, TransitionContainer.GetTransition(transition) );
	}

	/// <summary>
	/// Removes the current menu from the menu stack and closes it.
	/// AddMenu the given menu to the menu stack and opens it.
	/// </summary>
	/// <param name="newMenu">New menu.</param>
	public void ReplaceMenu( AMenu newMenu, int depth, TransitionContainer.Transitions transition )
	{
		ReplaceMenu( newMenu, depth, TransitionContainer.GetTransition(transition) );
	}

	public void ReplaceMenu( AMenu newMenu, ITransition transition )
	{
		ReplaceMenu( newMenu, Mathf.Max( CurrentDepth, 0 ), transition );
	}

	public void ReplaceMenu( AMenu newMenu, int depth, ITransition transition )
	{
		if ( CurrentFocusTarget == newMenu )
			return;
		if ( IsInTransition )
			return;
		if ( MenuStack.Contains(newMenu) )
			return;

		currentTransition = transition;

		nextMenu = newMenu;
		newMenu.SetDepth( depth );
		
		CurrentFocusTarget = null;

		closingDepth = depth;
		
		for( int closingMenu = closingDepth; closingMenu < MenuStack.Count-1; closingMenu++ )
		{
			fireTransitionLeaveStart( MenuStack[ closingMenu ] );

			currentTransition.LaunchTransitionReplace( MenuStack[ closingMenu ], null );
		}

		fireTransitionLeaveStart( CurrentMenu );
		fireTransitionEnterStart( nextMenu );
		currentTransition.LaunchTransitionReplace( CurrentMenu, newMenu );

		StartCoroutine( waitTransitionRoutine( TransitionEnd_SwitchMenu ) );
	}

	/// <summary>
	/// Adds the given menu to the menu stack and open it.
	/// </summary>
	/// <param name="newMenu">New menu.</param>
	public void OpenMenu( AMenu newMenu, TransitionContainer.Transitions transition )
	{
		OpenMenu( newMenu, TransitionContainer.GetTransition(transition) );
	}

	public void OpenMenu( AMenu newMenu, ITransition transition )
	{
		if ( CurrentFocusTarget == newMenu )
			return;
		if ( IsInTransition )
			return;
		if ( MenuStack.Contains(newMenu) )
			return;

		if ( OnOpenMenu != null )
			OnOpenMenu();

		nextMenu = newMenu;
		newMenu.SetDepth( CurrentDepth + 1 );
		fireTransitionEnterStart( nextMenu );
		
		currentTransition = transition;
		currentTransition.LaunchOpenMenu( newMenu );

		StartCoroutine( waitTransitionRoutine( TransitionEnd_OpenNextMenu ) );
	}

	public void ClearAllMenu()
	{
		if( OnClosedMenu != null )
			OnClosedMenu();

		CloseAllMenusFromDepth( 1 );
	}

	/// <summary>
	/// Opens a menu without checking if there is a current focus target or not.
	/// </summary>
	/// <param name="newMenu">New menu.</param>
	private void OpenMenu( AMenu newMenu )
	{
		MenuStack.Add( newMenu );
		CurrentFocusTarget = newMenu;
	}

	/// <summary>
	/// Closes all menus with a depth greater or equal than the given parameter.
	/// </summary>
	/// <param name="depth">The depth of the menu that opened all the following that we have to close.</param>
	public void CloseMenusFromDepth( int depth, TransitionContainer.Transitions transition )
	{
		CloseMenusFromDepth( depth, TransitionContainer.GetTransition(transition) );
	}

	public void CloseCurrentMenu( TransitionContainer.Transitions transition )
	{
		CloseCurrentMenu( TransitionContainer.GetTransition(transition) );
	}

	public void CloseCurrentMenu( ITransition transition )
	{
		CloseMenusFromDepth( Mathf.Max( CurrentDepth, 0 ), transition );
	}

	public void CloseMenusFromDepth( int depth, ITransition transition )
	{
		if( IsInTransition )
			return;

		if ( OnCloseMenu != null )
			OnCloseMenu();

		CurrentFocusTarget = null;
		
		currentTransition = transition;

		closingDepth = depth;

		for( int closingMenu = closingDepth; closingMenu < MenuStack.Count; closingMenu++ )
		{
			fireTransitionLeaveStart( MenuStack[ closingMenu ] );
			currentTransition.LaunchCloseMenu( MenuStack[ closingMenu ] );
		}

		StartCoroutine( waitTransitionRoutine( TransitionEnd_CloseCurrentMenu ) );
	}

	/// <summary>
	/// Closes the menu withtout removing it from the menu stack.
	/// </summary>
	/// <param name="menu">Menu.</param>
	private void CloseMenu( AMenu menu )
	{
		menu.OnDeactivate();
	}

	/// <summary>
	/// Closes the current menu and removes it from the menu stack.
	/// </summary>
	private void CloseCurrentMenu()
	{
		if( CurrentMenu != null )
		{
			CloseMenu( CurrentMenu );
			MenuStack.Remove( CurrentMenu );

			if( OnClosedMenu != null )
				OnClosedMenu();
		}
	}
	
	/// <summary>
	/// Closes all menus with a depth greater or equal than the given parameter.
	/// </summary>
	/// <param name="depth">The depth of the first menu that we have to close.</param>
	private void CloseAllMenusFromDepth( int depth )
	{
		removeInvalidMenus();

		while( MenuStack.Count > depth )
		{
			CloseMenu( MenuStack[ MenuStack.Count-1 ] );
			MenuStack.RemoveAt( MenuStack.Count-1 );
		}
	}

	/// <summary>
	/// Determines whether the given menu is in the menu stack.
	/// </summary>
	/// <returns><c>true</c> if the stack contains the given menu otherwise, <c>false</c>.</returns>
	/// <param name="menu">Menu.</param>
	public bool IsMenuOpen( AMenu menu )
	{
		if( MenuStack.Contains( menu ) )
			return true;
		return false;
	}

	private void updateCurrentFocusTarget()
	{
		if( CurrentFocusTarget != null )
			CurrentFocusTarget.OnUpdate();
	}

	private void Update()
	{
		if( !IsInTransition )
		{
			updateCurrentFocusTarget();
		}
	}

	protected override void OnDestroy()
	{
 		base.OnDestroy();

		MenuStack.Clear();
		OnOpenMenu = null;
		OnOpenedMenu = null;
		OnCloseMenu = null;
		OnClosedMenu = null;
	}

}
