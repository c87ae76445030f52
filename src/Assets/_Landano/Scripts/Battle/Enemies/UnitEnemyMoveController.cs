/*
 * Makes enemy units face left by default instead of right.
 */
using UnityEngine;

public class UnitEnemyMoveController : UnitMoveController
{
	protected override void Awake ()
	{
		base.Awake ();
		
		DefaultForward = Vector3.left;
	}
}
