/*
 * Player movement whose default forward direction is set to Vector3.right after the base setup.
 */
using UnityEngine;

public class UnitPlayerMoveController : UnitMoveController
{
	protected override void Awake ()
	{
		base.Awake ();

		DefaultForward = Vector3.right;
	}
}
