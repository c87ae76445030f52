/*
 * Enemy-side unit characteristics: HP changes go to the enemy master taken from the MasterManager
 * singleton, and each hit spawns a damage number whose text type follows the damage origin.
 */
using UnityEngine;

/// <summary>
/// UnitEnemyCharacteristicsController Class.
/// </summary>
public class UnitEnemyCharacteristicsController : UnitCharacteristicsController
{
	protected override MasterController Master { get { return SimpleSingleton<MasterManager>.GetInstance.MasterEnemy; } }
	
	public override void SubHP (int hp, EntityCharacteristicsController.DamageOrigins origin)
	{
		// Zeroing hp makes the spawned damage text read 0 while invincible; the base call also
		// skips the master's HP loss then.
		if (IsInvincible)
			hp = 0;
		
		base.SubHP (hp, origin);

		BattleTextUIController.TextTypes textType = BattleTextUIController.TextTypes.EnemyDamage;
		switch (origin)
		{
		case EntityCharacteristicsController.DamageOrigins.Effective:
			textType = BattleTextUIController.TextTypes.EnemyDamageEffective;
			break;
		case EntityCharacteristicsController.DamageOrigins.NonEffective:
			textType = BattleTextUIController.TextTypes.EnemyDamageNonEffective;
			break;
		}
		
		SimpleSingleton<BattleTextUIController>.GetInstance.SpawnText(textType, hp.ToString(), DamageTextTransform);
	}
}
