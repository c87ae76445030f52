using UnityEngine;

/// <summary>
/// Enemy-side unit. It never reports itself as a player entity.
/// </summary>
public class UnitEnemyController : UnitController
{
	/// <summary>
	/// Whether or not the Entity is a player
	/// </summary>
	public override bool IsPlayerEntity { get { return false; } }
}
