/*
 * Holds the animation curves that MenuManager loads from a Resources prefab.
 */
using UnityEngine;

public class AnimationCurveContainer : MonoBehaviour {
	public AnimationCurve DefaultCurve = new AnimationCurve();
	public AnimationCurve Curve00 = new AnimationCurve();
}
