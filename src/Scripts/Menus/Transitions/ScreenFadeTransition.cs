using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the screen out, switches the menus while it is black, then fades the screen back in
/// </summary>
public class ScreenFadeTransition : ATransition
{
	/// <summary>
	/// Duration of each half of the fade (seconds)
	/// </summary>
	public const float DelayTime = ScreenTransition.DefaultFadeDelay;

	protected override void OnLaunchTransitionReplace( AMenu leavingMenu, AMenu enteringMenu )
	{
		// The menus above the replaced one are closed under the fade of the last call
		if( enteringMenu != null )
			StartFade( enteringMenu );
	}

	protected override void OnLaunchOpenMenu( AMenu openingMenu )
	{
		StartFade( openingMenu );
	}

	protected override void OnLaunchCloseMenu( AMenu closingMenu )
	{
		StartFade( null );
	}

	private void StartFade( AMenu enteringMenu )
	{
		MenuManager.GetInstance.StartCoroutine( Fade_IE( enteringMenu ) );
	}

	private IEnumerator Fade_IE( AMenu enteringMenu )
	{
		ScreenTransition.GetInstance.LaunchTransition( true, DelayTime );
		yield return WaitRealtime( DelayTime );

		// The screen is black : the entering menu can appear
		if( enteringMenu != null )
			enteringMenu.OnActivate();

		ScreenTransition.GetInstance.LaunchTransition( false, DelayTime );
		yield return WaitRealtime( DelayTime );

		IsAnimationOver = true;
	}

	private IEnumerator WaitRealtime( float delay )
	{
		float endTime = Time.realtimeSinceStartup + delay;
		while( Time.realtimeSinceStartup < endTime )
			yield return null;
	}
}
