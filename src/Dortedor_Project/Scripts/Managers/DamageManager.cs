/*
 * Applies damage, healing and passive effects to entities and picks the sound for each hit. Every
 * damage overload funnels into the six-argument DoDamage. That method clamps damage to zero or
 * more, then scales it by a 5x5 attribute factor and by the target's DMG_Ratio. It then subtracts
 * DEF with a floor of 1, reduces HP, and finally launches hit FX and a sound. HP only changes
 * while BattlePhaseManager reports a battle and the target is alive. FX and sound still run for
 * any non-null target.
 */
using UnityEngine;

public class DamageManager : SimpleSingleton<DamageManager> {

	/// <summary>
	/// Rows are the attacking attribute and columns the target attribute, each taken as the enum's
	/// int value. 2 marks an effective pairing and 0.5 a weak one. For example, attacker 0 against
	/// target 2 reads row 0, column 2, which gives 2.
	/// </summary>
	public static float[,] AttributDamageMatrix = new float[,]{
		{1f, 0.5f, 2f, 1f, 1f},
		{2f, 1f, 0.5f, 1f, 1f},
		{0.5f, 2f, 1f, 1f, 1f},
		{1f, 1f, 1f, 1f, 2f},
		{1f, 1f, 1f, 2f, 1f},
	};

	public bool DEBUG_ForceZero;

	public static float GetDamageFactorFromAttributes(Models.PlayerCharacterModel.Attributs attackingAttribut,
	                                                  Models.PlayerCharacterModel.Attributs targetAttribut){
		var result = 1f;
		var attackingInt = (int)attackingAttribut;
		var targetInt = (int)targetAttribut;
		// Only the upper bounds are checked. An attribute whose int value is at or past the table
		// size keeps the neutral factor 1.
		if (attackingInt < AttributDamageMatrix.GetLength (0)
		    && targetInt < AttributDamageMatrix.GetLength (1)) {
			result = AttributDamageMatrix [attackingInt, targetInt];
		}
		return result;
	}

	public static string GetSEFromAttackType(EntityCharacteristicsController.DamageOrigins damageOrigin){
		// Effective gets its own sound. NonEffective, None and every other origin share a single
		// path.
		switch (damageOrigin) {
		case EntityCharacteristicsController.DamageOrigins.Effective: return "Sounds/SE/105";
		case EntityCharacteristicsController.DamageOrigins.NonEffective: return "Sounds/SE/103";
		default: return "Sounds/SE/103";
		}
	}

	public static void PlayAttackSE(EntityCharacteristicsController.DamageOrigins origin,EntityController from, EntityController to, int damage){
		var soundToPlay = string.Empty;

		// DoDamage calls this after SubHP, so IsDead and CurrHP are read after the hit was
		// applied. When this condition holds, the killing-blow sound replaces every other choice.
		if (!to.DeathController.IsDead && damage >= to.CharacteristicsController.CurrHP) {
			soundToPlay = "Sounds/SE/104";
		} else {
			var currentUnit = from as UnitController;
			// An attacker that is a UnitController with a non-empty active_effect_se plays its own
			// battle sound. Anything else falls through to the origin-based sound.
			if(  null != currentUnit && currentUnit.UnitData != null && !string.IsNullOrEmpty(currentUnit.UnitData.active_effect_se)) {
				soundToPlay = Constants.GetCharacterBattleSe_Path(currentUnit.UnitData.active_effect_se);
			}
			
			if (string.IsNullOrEmpty(soundToPlay)) {
				soundToPlay = GetSEFromAttackType (origin);
			}
		}

		SoundManager.PlaySE (soundToPlay);
	}

	public static void PlayHealSE(){
		SoundManager.PlaySE ("Sounds/SE/110");
	}

	public void DoHeal(EntityController from, EntityController to, int heal)
	{
		// A negative heal is clamped to 0. The heal sound plays even when the target is dead and
		// gains nothing.
		heal = Mathf.Max (0, heal);
		if (!to.DeathController.IsDead) {
			if(to.FXController != null)
				to.FXController.LaunchBuffFX();
			to.CharacteristicsController.AddHP (heal);
		}
		PlayHealSE ();
	}

	public void DoDamage(EntityController from, EntityController to, int damage, Models.PlayerCharacterModel.Attributs fromAttribut){
		//We just pass this one as not ignoring attribut nor defense ; mainly for skills
		this.DoDamage (from, to, damage, fromAttribut, false, false);
	}

	public void DoDamage(EntityController from, EntityController to, int damage, Models.PlayerCharacterModel.Attributs fromAttribut, bool ignoreAttribut, bool ignoreDefense){
		var origin = EntityCharacteristicsController.DamageOrigins.None;

		// The debug flag only zeroes the amount. FX and sound still run, and the attribute origin
		// is still computed.
		if (DEBUG_ForceZero) {
			damage = 0;		
		}

		damage = Mathf.Max (0, damage);

		// The target is null-checked before DeathController is touched. Outside battle no HP
		// changes, but FX and sound still follow below.
		if (BattlePhaseManager.GetInstance.IsInBattle && to != null && !to.DeathController.IsDead) {
			//Adjust for elements before subbing
			//There is no need to do so if we're not doing any damage
			if (!ignoreAttribut) {
				// The factor comes from the attacker's attribute against the target's
				// AttackAttribut. With ignoreAttribut, or a factor of exactly 1, origin stays
				// None.
				float factor = GetDamageFactorFromAttributes (fromAttribut, to.AttackAttribut);
				// Rounded after scaling. For example, 100 at factor 2 becomes 200, and 7 at factor
				// 0.5 becomes RoundToInt(3.5), which is 4.
				damage = Mathf.RoundToInt (((float)damage) * factor);
				if (factor > 1f) {
					origin = EntityCharacteristicsController.DamageOrigins.Effective;
				} else if (factor < 1f) {
					origin = EntityCharacteristicsController.DamageOrigins.NonEffective;
				}
			}

			//Adjust for defense and buffs/debuffs
			//Even if the damage is 0, we need to check for defense based boosts/debuffs
			damage = Mathf.RoundToInt (((float)damage)*to.CharacteristicsController.DMG_Ratio);

			//If damage is already 0, there is no need for further checking
			damage = Mathf.Max (0, damage);

			// Defense only applies to a positive hit, and the floor keeps any such hit at least 1.
			// For example, 30 against DEF 50 gives -20, which is raised to 1. A hit already at 0
			// stays 0.
			if (damage > 0 && !ignoreDefense) {
				damage -= to.CharacteristicsController.DEF;
				damage = Mathf.Max(1,damage); 
			}

			to.CharacteristicsController.SubHP (damage, origin);
		}
		// A null target gets no FX or sound, so PlayAttackSE never sees a null target from here.
		if (to == null)
			return;
		if (to.FXController != null)
			to.FXController.LaunchDamageFX (origin,from);
		PlayAttackSE (origin,from, to, damage);
	}

	//Overrides 
	public void DoDamage(EntityController from, EntityController to, int damage){
		// These shortcut overloads read from.AttackAttribut, so from must not be null when calling
		// them.
		this.DoDamage (from, to, damage, from.AttackAttribut);
	}

	public void DoDamage(EntityController from, EntityController to, int damage, bool ignoreAttribut){
		this.DoDamage (from, to, damage, from.AttackAttribut, ignoreAttribut, false);
	}

	public void DoDamage(EntityController from, EntityController to, int damage, bool ignoreAttribut, bool ignoreDefense){
		this.DoDamage (from, to, damage, from.AttackAttribut, ignoreAttribut, ignoreDefense);
	}

	public void DoPassiveEffect(EntityController from, EntityController to, Models.SkillModel.SkillEffects effectType, float effectTime, float tickTime, float effectValue)
	{
		// Passive effects are only launched on living targets. A dead target silently ignores the
		// call.
		if (!to.DeathController.IsDead) {
			to.PassiveController.LaunchPassiveEffect (effectType, effectTime,tickTime,effectValue);
		}
	}
}
