/*
 * Base class for timed buffs and debuffs on a battle entity. LaunchEffect stores the timing and
 * value, plays a buff or debuff FX depending on IsBonusEffect, and then calls OnEffectStart.
 * UpdateEffect counts time and fires OnTick every TickTime seconds, but only during the Battle
 * phase. StopEffect calls OnEffectEnd.
 */
using UnityEngine;
using Models;

public abstract class APassiveEffect {

	#region Implementable by subclasses
	public abstract SkillModel.SkillEffects EffectType { get; }
	public abstract bool IsBonusEffect { get; }

	public abstract void OnEffectStart( float effectValue );
	public abstract void OnEffectEnd( float effectValue );
	public abstract void OnTick( float effectValue );
	#endregion

	#region Properties

	public bool IsInfinite { get; protected set; }
	public float TimeRemaining { get; protected set; }
	public float TickTime { get; protected set; }
	public float TimeUntilNextTick { get; protected set; }
	
	public float EffectValue { get; protected set; }

	public bool IsRunning { get; protected set; }

	public EntityController Target { get; protected set; }
	public ActorController TargetActor { get; protected set; }

	#endregion

	#region MonoEvents

	public void LaunchEffect( EntityController target, float effectTime, float tickTime, float effectValue )
	{
		Target = target;
        // The target must be an ActorController, because TargetActor's FXController is used just
        // below.
        TargetActor = target as ActorController;
		TimeRemaining = effectTime;
		TickTime = tickTime;
		TimeUntilNextTick = TickTime;
		EffectValue = effectValue;

        IsInfinite = false;
        IsRunning = true;

        if (this.IsBonusEffect) {
            this.TargetActor.FXController.LaunchBuffFX();
        } else {
            this.TargetActor.FXController.LaunchDebuffFX();
        }

        OnEffectStart( effectValue );
	}

	public void UpdateEffect()
	{
		if( !IsRunning ){
			return;
		}
        if (SimpleSingleton<BattlePhaseManager>.GetInstance.CurrentState == BattlePhaseManager.States.Battle) {
            if (!IsInfinite) {
                // TimeRemaining only counts down here; nothing in this class stops the effect when
                // it reaches zero.
                TimeRemaining -= Time.deltaTime;
            }

            TimeUntilNextTick -= Time.deltaTime;
            if (TimeUntilNextTick < 0f) {
                // Adding TickTime instead of resetting keeps the overshoot: with a TickTime of 1,
                // a frame that reaches -0.1 schedules the next tick 0.9 s later. At most one tick
                // fires per call.
                TimeUntilNextTick += TickTime;
                OnTick(EffectValue);
            }
        }
	}

	public void StopEffect()
	{
		// An infinite effect keeps running, but OnEffectEnd still runs.
		if( !IsInfinite ){
			IsRunning = false;
		}
		OnEffectEnd( EffectValue );
	}

	#endregion

}
