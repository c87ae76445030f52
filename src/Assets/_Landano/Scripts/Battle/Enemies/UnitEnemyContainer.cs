using UnityEngine;

/// <summary>
/// UnitEnemyContainer Class.
/// </summary>
public class UnitEnemyContainer : UnitContainer
{
}
