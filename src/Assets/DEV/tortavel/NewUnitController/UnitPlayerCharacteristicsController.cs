/*
 * Sends player damage through the base handler, then spawns a damage number styled for effective,
 * non-effective or other hits.
 */
using UnityEngine;

public class UnitPlayerCharacteristicsController : UnitCharacteristicsController {
	protected override MasterController Master {
		get {
			return MasterManager.GetInstance.MasterPlayer;
		}
	}

	public override void SubHP (int hp, DamageOrigins origin)
	{
		// Invincible units take zero damage, and the number shown is then also 0.
		if(IsInvincible) hp = 0;

		base.SubHP (hp, origin);

		BattleTextUIController.TextTypes textType = BattleTextUIController.TextTypes.PlayerDamage;
		switch(origin)
		{
		case DamageOrigins.Effective:
			textType = BattleTextUIController.TextTypes.PlayerDamageEffective;
			break;
		case DamageOrigins.NonEffective:
			textType = BattleTextUIController.TextTypes.PlayerDamageNonEffective;
			break;
		}
		BattleTextUIController.GetInstance.SpawnText(textType, hp.ToString(), DamageTextTransform);
	}
}
