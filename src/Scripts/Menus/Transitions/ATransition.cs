/*
 * Records which menus a transition concerns and clears IsAnimationOver at each launch, then hands
 * off to virtual hooks. The base hooks only activate the entering menu, so IsAnimationOver stays
 * false until a subclass sets it.
 */
using UnityEngine;

/// <summary>
/// Animation play when a menu goes to the top of the menu stack or leaves it
/// </summary>
public abstract class ATransition : ITransition
{
	public AMenu OpeningMenu
	{
		get; protected set;
	}

	public AMenu ClosingMenu
	{
		get; protected set;
	}

	public void LaunchTransitionReplace( AMenu leavingMenu, AMenu enteringMenu )
	{
		IsAnimationOver = false;
		OpeningMenu = enteringMenu;
		ClosingMenu = leavingMenu;
		OnLaunchTransitionReplace( leavingMenu, enteringMenu );
	}

	public void LaunchOpenMenu( AMenu openingMenu )
	{
		IsAnimationOver = false;
		OpeningMenu = openingMenu;
		OnLaunchOpenMenu( openingMenu );
	}
	
	public void LaunchCloseMenu( AMenu closingMenu )
	{
		IsAnimationOver = false;
		ClosingMenu = closingMenu;
		OnLaunchCloseMenu( closingMenu );
	}

	protected virtual void OnLaunchTransitionReplace( AMenu leavingMenu, AMenu enteringMenu )
	{
		// The entering menu is null when MenuManager replaces menus below the top, which only
		// leave.
		if( enteringMenu != null )
			enteringMenu.OnActivate();
	}
	
	protected virtual void OnLaunchOpenMenu( AMenu openingMenu )
	{
		openingMenu.OnActivate();
	}
	
	protected virtual void OnLaunchCloseMenu( AMenu closingMenu )
	{
	}

	/// <summary>
	/// MenuManager polls this on each fixed update and ends the transition once it turns true.
	/// </summary>
	public bool IsAnimationOver
	{
		get; protected set;
	}
}
