using UnityEngine;

/// <summary>
/// Plays UITweeners with a shared duration and curve. It counts the tweens still running.
/// </summary>
public abstract class ATweenTransition : ATransition
{
	public float Duration = 0.2f;
	public AnimationCurve Curve;

	private int tweenLock;

	protected virtual void StartTween( UITweener tweener )
	{
		// With two tweens started, tweenLock is 2, and IsAnimationOver turns true only after the
		// second one finishes.
		tweenLock++;
		tweener.SetOnFinished( OnTweenOver );
		tweener.duration = Duration;
		tweener.style = UITweener.Style.Once;

		// Falls back to MenuManager's default curve. If that is also null, the tweener keeps its
		// own curve.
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
		tweenLock--;
		if ( tweenLock <= 0 )
			IsAnimationOver = true;
	}
}
