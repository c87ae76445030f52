using UnityEngine;
using System.Collections.Generic;

public abstract class ATweenTransition : ATransition
{
	public float Duration = 0.2f;
	public AnimationCurve Curve;

	// the tweens still running; a tween gone with its menu's scene no longer holds the transition
	private List<UITweener> tweenLock = new List<UITweener>();

	protected virtual void StartTween( UITweener tweener )
	{
		tweenLock.RemoveAll( x => x == null );
		tweenLock.Add( tweener );
		tweener.SetOnFinished( OnTweenOver );
		tweener.duration = Duration;
		tweener.style = UITweener.Style.Once;

		if( Curve == null )
			Curve = MenuManager.CurveContainer.DefaultCurve;
		if( Curve != null )
			tweener.animationCurve = Curve;

		tweener.tweenFactor = 0;
		tweener.ResetToBeginning();
		tweener.PlayForward ();
	}
	
	protected virtual void OnTweenOver()
	{
		tweenLock.RemoveAll( x => x == null || !x.enabled );
		if ( tweenLock.Count == 0 )
			IsAnimationOver = true;
	}
}
