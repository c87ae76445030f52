/*
 * Changes the target's speed by adding EffectValue minus 1 to SPD_Factor on start and removing it
 * on end, and also sets the Animator's playback speed.
 */
using UnityEngine;
using Models;

public class PassiveEffect_SpeedUp : APassiveEffect {
	
	#region Properties
	public override SkillModel.SkillEffects EffectType { get{ return SkillModel.SkillEffects.SpeedUp; } }

    /// <summary>
    /// A value of exactly 1 is not a bonus, so it shows SpeedDown and slows the animation.
    /// </summary>
    public override bool IsBonusEffect { get { return this.EffectValue > 1f; } }

    #endregion

    #region Methods
    public override void OnEffectStart( float effectValue )
	{
        // Animator speed changes only when HasEffect reports no SpeedUp on the target. The speed
        // is fixed at 1.5 or 0.5 whatever the value, so 1.3 and 2.0 both give 1.5.
        if (!Target.PassiveController.HasEffect(this.EffectType) 
            && this.TargetActor.AnimationController != null) {

            this.TargetActor.AnimationController.Animator.speed = (IsBonusEffect) ? ( 1.5f ) : ( 0.5f );
        }

        TargetActor.ActorCharacteristicsController.SPD_Factor += effectValue - 1f;

        BattleTextUIController.FormationBonusTypes textType = BattleTextUIController.FormationBonusTypes.SpeedUp;
        if (!this.IsBonusEffect) {
            textType = BattleTextUIController.FormationBonusTypes.SpeedDown;
        }
        SimpleSingleton<BattleTextUIController>.GetInstance.SpawnFormationBonus(textType, TargetActor.LocalTransform);
    }

	public override void OnEffectEnd( float effectValue )
	{
        // Resets the animator speed to 1 only when HasEffect no longer reports a SpeedUp on the
        // target.
        if (!Target.PassiveController.HasEffect(this.EffectType) 
            && this.TargetActor.AnimationController != null) {

            this.TargetActor.AnimationController.Animator.speed = 1f;
        }
        TargetActor.ActorCharacteristicsController.SPD_Factor -= effectValue - 1f;
	}

	public override void OnTick( float effectValue )
    {
	}
	#endregion

}
