/*
 * Shifts the target's DMG_Ratio by EffectValue minus 1 on start and back on end. A value at or
 * below 1 counts as a bonus: 0.7 lowers the ratio by 0.3 and shows DefenseUp, while 1.2 raises it
 * by 0.2 and shows DefenseDown.
 */
using UnityEngine;
using Models;

public class PassiveEffect_DamageCut : APassiveEffect {
	
	#region Properties
	public override SkillModel.SkillEffects EffectType { get{ return SkillModel.SkillEffects.DamageCut_Percent; } }
    public override bool IsBonusEffect { get { return this.EffectValue <= 1f; } }
    #endregion

    public override void OnEffectStart( float effectValue )
	{
        TargetActor.ActorCharacteristicsController.DMG_Ratio += effectValue - 1f;

        BattleTextUIController.FormationBonusTypes textType = BattleTextUIController.FormationBonusTypes.DefenseUp;
        if (!this.IsBonusEffect) {
            textType = BattleTextUIController.FormationBonusTypes.DefenseDown;
        }
        SimpleSingleton<BattleTextUIController>.GetInstance.SpawnFormationBonus(textType, TargetActor.LocalTransform);
    }

	public override void OnEffectEnd( float effectValue )
	{
        TargetActor.ActorCharacteristicsController.DMG_Ratio -= effectValue - 1f;

    }

	public override void OnTick( float effectValue )
	{
	}

}
