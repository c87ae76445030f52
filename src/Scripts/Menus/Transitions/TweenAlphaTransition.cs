using UnityEngine;

/// <summary>
/// Fades the entering menu in and the leaving menu out
/// </summary>
public class TweenAlphaTransition : ATweenTransition
{
	protected override void OnLaunchTransitionReplace( AMenu leavingMenu, AMenu enteringMenu )
	{
		base.OnLaunchTransitionReplace( leavingMenu, enteringMenu );
		bool started = TweenMenu( leavingMenu, 1f, 0f );
		started |= TweenMenu( enteringMenu, 0f, 1f );
		if( !started )
			IsAnimationOver = true;
	}

	protected override void OnLaunchOpenMenu( AMenu openingMenu )
	{
		base.OnLaunchOpenMenu( openingMenu );
		if( !TweenMenu( openingMenu, 0f, 1f ) )
			IsAnimationOver = true;
	}

	protected override void OnLaunchCloseMenu( AMenu closingMenu )
	{
		base.OnLaunchCloseMenu( closingMenu );
		if( !TweenMenu( closingMenu, 1f, 0f ) )
			IsAnimationOver = true;
	}

	/// <summary>
	/// Tweens the alpha of the menu; false when there is nothing to animate
	/// </summary>
	private bool TweenMenu( AMenu menu, float from, float to )
	{
		if( menu == null || !menu.gameObject.activeInHierarchy )
			return false;

		TweenAlpha tweener = menu.GetComponent<TweenAlpha>();
		if( tweener == null )
			tweener = menu.gameObject.AddComponent<TweenAlpha>();
		tweener.from = from;
		tweener.to = to;
		StartTween( tweener );
		return true;
	}
}
