/*
 * Switches menus with no animation: each launch hook runs ATransition's base hook first and then
 * marks the animation over at once, so the transition ends without waiting.
 */
using UnityEngine;

/// <summary>
/// Transition without animation: menus are switched at once
/// </summary>
public class DummyTransition : ATransition
{
	protected override void OnLaunchTransitionReplace( AMenu leavingMenu, AMenu enteringMenu )
	{
		base.OnLaunchTransitionReplace( leavingMenu, enteringMenu );
		IsAnimationOver = true;
	}

	protected override void OnLaunchOpenMenu( AMenu openingMenu )
	{
		base.OnLaunchOpenMenu( openingMenu );
		IsAnimationOver = true;
	}

	protected override void OnLaunchCloseMenu( AMenu closingMenu )
	{
		base.OnLaunchCloseMenu( closingMenu );
		IsAnimationOver = true;
	}
}
