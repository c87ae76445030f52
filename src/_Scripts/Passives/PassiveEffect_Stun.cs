/*
 * Blocks the target's actions while stunned: start calls LockAction and end calls UnlockAction,
 * each only when HasEffect reports no Stun on the target and an InputController exists.
 * IsBonusEffect is always false, so LaunchEffect plays the debuff FX.
 */
using UnityEngine;
using Models;

public class PassiveEffect_Stun : APassiveEffect {
	
	#region Methods
	public override void OnEffectStart( float effectValue )
	{
        if (!Target.PassiveController.HasEffect(this.EffectType)
            && this.TargetActor.InputController != null) {

            this.TargetActor.InputController.LockAction();
        }
    }

    public override bool IsBonusEffect {
        get {
            return false;
        }
    }
    
    public override void OnEffectEnd( float effectValue )
	{
        if (!Target.PassiveController.HasEffect(this.EffectType)
            && this.TargetActor.InputController != null) {

            this.TargetActor.InputController.UnlockAction();
        }
    }

	public override void OnTick( float effectValue )
	{
	}
	#endregion

	#region Properties
	public override SkillModel.SkillEffects EffectType { get{ return SkillModel.SkillEffects.Stun; } }
	#endregion
}
