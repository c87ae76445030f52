using UnityEngine;

/// <summary>
/// Slides the entering menu in from its default position + From, and the leaving menu out
/// </summary>
public abstract class TweenTranslateTransition : ATweenTransition
{
	/// <summary>
	/// Offset from the menu's default position where the entering menu comes from
	/// </summary>
	protected abstract Vector3 From
	{
		get;
	}

	protected override void OnLaunchTransitionReplace( AMenu leavingMenu, AMenu enteringMenu )
	{
		base.OnLaunchTransitionReplace( leavingMenu, enteringMenu );
		bool started = false;
		if( leavingMenu != null )
			started |= TweenMenu( leavingMenu, leavingMenu.DefaultPosition, leavingMenu.DefaultPosition - From );
		if( enteringMenu != null )
			started |= TweenMenu( enteringMenu, enteringMenu.DefaultPosition + From, enteringMenu.DefaultPosition );
		if( !started )
			IsAnimationOver = true;
	}

	protected override void OnLaunchOpenMenu( AMenu openingMenu )
	{
		base.OnLaunchOpenMenu( openingMenu );
		if( !TweenMenu( openingMenu, openingMenu.DefaultPosition + From, openingMenu.DefaultPosition ) )
			IsAnimationOver = true;
	}

	protected override void OnLaunchCloseMenu( AMenu closingMenu )
	{
		base.OnLaunchCloseMenu( closingMenu );
		if( !TweenMenu( closingMenu, closingMenu.DefaultPosition, closingMenu.DefaultPosition + From ) )
			IsAnimationOver = true;
	}

	/// <summary>
	/// Tweens the local position of the menu; false when there is nothing to animate
	/// </summary>
	private bool TweenMenu( AMenu menu, Vector3 from, Vector3 to )
	{
		if( menu == null || !menu.gameObject.activeInHierarchy )
			return false;

		TweenPosition tweener = menu.GetComponent<TweenPosition>();
		if( tweener == null )
			tweener = menu.gameObject.AddComponent<TweenPosition>();
		tweener.worldSpace = false;
		tweener.from = from;
		tweener.to = to;
		StartTween( tweener );
		return true;
	}
}
