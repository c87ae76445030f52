using UnityEngine;

/// <summary>
/// UnitEnemyModelLoader Class.
/// </summary>
public class UnitEnemyModelLoader : UnitModelLoader
{
}
