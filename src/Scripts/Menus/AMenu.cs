using UnityEngine;

/// <summary>
/// AMenu is the base class for a menu.
/// If a menu is in this stack, it means it is currently visible.
/// If you want to create a transition menu, you should directly inherit of IMenu.
/// </summary>
public abstract class AMenu : MonoBehaviour, IMenu
{
	public Vector3 DefaultPosition
	{
		get; protected set;
	}
	private bool IsDefaultPosSaved;

	public int Depth
	{
		get; private set;
	}

	public bool HasFocus
	{
		// Reference comparison: only the single menu the manager currently focuses reports true.
		get { return MenuManager.GetInstance.CurrentFocusTarget == this; }
	}

	public TransitionContainer.Transitions DefaultTransition = TransitionContainer.Transitions.Alpha;

	protected virtual void Awake()
	{
		SaveDefaultPos();
	}

	/// <summary>
	/// The first call wins, so DefaultPosition keeps the position from before any transition moved
	/// the menu, even though OnTransitionEnterStart calls this again.
	/// </summary>
	private void SaveDefaultPos()
	{
		if( !IsDefaultPosSaved )
		{
			DefaultPosition = transform.localPosition;
			IsDefaultPosSaved = true;
		}
	}

	public virtual void SetDepth( int depth )
	{
		Depth = depth;
	}

	public virtual void OnLoseFocus()
	{
	}

	public virtual void OnGainFocus()
	{
		gameObject.SetActive( true );
	}

	/// <summary>
	/// Called by transitions when they launch, so the menu is active while it animates in.
	/// </summary>
	public virtual void OnActivate()
	{
		gameObject.SetActive( true );
	}

	public virtual void OnTransitionEnterStart()
	{
		SaveDefaultPos();
	}

	public virtual void OnTransitionEnterStarted()
	{
	}
	public virtual void OnTransitionEnterOver()
	{
	}

	public virtual void OnTransitionLeaveStart()
	{
	}
	public virtual void OnTransitionLeaveStarted()
	{
	}
	public virtual void OnTransitionLeaveOver()
	{
	}

	public virtual void OnDeactivate()
	{
		gameObject.SetActive( false );
	}

	public virtual void OnUpdate()
	{
	}
}
