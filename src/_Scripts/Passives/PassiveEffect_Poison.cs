/*
 * A debuff that, on each tick, damages the target by EffectValue as a fraction of max HP, rounded
 * up, with the target also passed as the source. For example, 0.05 of 1000 HP deals 50, and 0.0015
 * deals 2 (1.5 rounded up).
 */
using UnityEngine;
using Models;

public class PassiveEffect_Poison : APassiveEffect {
	
	#region Properties
	public override SkillModel.SkillEffects EffectType { get{ return SkillModel.SkillEffects.Poison; } }
	public override bool IsBonusEffect { get { return false; } }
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
		int damage = Mathf.CeilToInt( Target.CharacteristicsController.MaxHP * effectValue );
		SimpleSingleton<DamageManager>.GetInstance.DoDamage( Target, Target, damage );
	}
	#endregion

}
