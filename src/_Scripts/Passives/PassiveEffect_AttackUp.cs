/*
 * Scales the target's attack by adding EffectValue minus 1 to ATK_Factor on start and removing it
 * on end. For example, 1.2 adds 0.2 and shows AttackUp, while 0.8 subtracts 0.2 and shows
 * AttackDown.
 */
using UnityEngine;
using Models;

public class PassiveEffect_AttackUp : APassiveEffect {
	
	#region Properties
	public override SkillModel.SkillEffects EffectType { get{ return SkillModel.SkillEffects.AttackUp_Percent; } }
	#endregion

	public override bool IsBonusEffect { get { return this.EffectValue >= 1f; } }

	#region Methods
	public override void OnEffectStart( float effectValue )
	{
		TargetActor.ActorCharacteristicsController.ATK_Factor += effectValue - 1f;
        
		BattleTextUIController.FormationBonusTypes textType = BattleTextUIController.FormationBonusTypes.AttackUp;
		if (!this.IsBonusEffect) {
			textType = BattleTextUIController.FormationBonusTypes.AttackDown;
		}
		SimpleSingleton<BattleTextUIController>.GetInstance.SpawnFormationBonus( textType, TargetActor.LocalTransform );
	}

	public override void OnEffectEnd( float effectValue )
	{
		// Uses the same value as OnEffectStart, so the factor returns exactly to its earlier sum.
		TargetActor.ActorCharacteristicsController.ATK_Factor -= effectValue - 1f;
	}

	public override void OnTick( float effectValue )
	{
	}
	#endregion

}
