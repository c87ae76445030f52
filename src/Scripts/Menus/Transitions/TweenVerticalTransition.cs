/*
 * Slide transition that starts from an offset of 1500 units along y.
 */
using UnityEngine;

public class TweenVerticalTransition : TweenTranslateTransition
{
	protected override Vector3 From
	{
		get 
		{ 
			return new Vector3( 0, 1500, 0 );
		}
	}
}
