/*
 * A buff that, on each tick, heals the target by EffectValue times max HP, rounded up, with the
 * target as its own healer; for example, 0.03 of 500 HP heals 15.
 */
using UnityEngine;
using Models;

public class PassiveEffect_Regen : APassiveEffect {
	
	#region Properties
	public override SkillModel.SkillEffects EffectType { get{ return SkillModel.SkillEffects.Regen; } }
	public override bool IsBonusEffect { get { return true; } }
	#endregion

	#region Methods
	public override void OnEffectStart( float effectValue )
	{
	}

	public override void OnEffectEnd( float effectValue )
	{
	}

	public override void OnTick( float effectValue )
	{
		int heal = Mathf.CeilToInt( Target.CharacteristicsController.MaxHP * effectValue );
		SimpleSingleton<DamageManager>.GetInstance.DoHeal( Target, Target, heal );
	}
	#endregion

}
