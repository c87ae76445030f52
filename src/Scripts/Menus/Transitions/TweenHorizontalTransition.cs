/*
 * Slide transitions that start from an offset of 1000 units along x. The inverted variant negates
 * this to -1000.
 */
using UnityEngine;

public class TweenHorizontalTransition : TweenTranslateTransition
{
	public TweenHorizontalTransition()
	{
		// MenuManager's curve container must be loaded when this is constructed.
		Curve = MenuManager.CurveContainer.DefaultCurve;
	}
	protected override Vector3 From
	{
		get 
		{ 
			return new Vector3( 1000, 0, 0 );
		}
	}
}

public class TweenInvertedHorizontalTransition : TweenHorizontalTransition
{
	protected override Vector3 From
	{
		get 
		{ 
			return base.From * -1;
		}
	}
}
