/*
 * Keeps at most one passive effect per skill-effect type on an entity and creates each one by
 * reflection from a type table. Launching an effect replaces any existing effect of the same type,
 * starts it and enables Update. Update ticks effects only in the battle phase, stops those whose
 * time ran out and disables itself once the list empties. Launching and stopping raise events, and
 * death stops every effect.
 */
using System;
using Models;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[RequireComponent(typeof(EntityController))]
public class EntityPassiveEffectController : MonoBehaviour {
	/// <summary>
	/// LaunchPassiveEffect ignores any effect type missing from this table.
	/// </summary>
	public Dictionary<SkillModel.SkillEffects, Type> GetEffectTypeForId = new Dictionary<SkillModel.SkillEffects, Type>() {
		{SkillModel.SkillEffects.Poison,typeof(PassiveEffect_Poison)},
		{SkillModel.SkillEffects.Regen,typeof(PassiveEffect_Regen)},
		{SkillModel.SkillEffects.SpeedUp,typeof(PassiveEffect_SpeedUp)},
		{SkillModel.SkillEffects.Stun,typeof(PassiveEffect_Stun)},
		{SkillModel.SkillEffects.DamageCut_Percent,typeof(PassiveEffect_DamageCut)},
		{SkillModel.SkillEffects.AttackUp_Percent,typeof(PassiveEffect_AttackUp)},
	};

	public event Action<APassiveEffect> OnLaunchPassiveEffect;
	public event Action<APassiveEffect> OnStopPassiveEffect;

	private List<APassiveEffect> PassiveEffects = new List<APassiveEffect>();
	private EntityController entityController;

	private void Awake() {
		entityController = GetComponent<EntityController>();

		//until have skill, disable itself from update
		this.enabled = false;
	}

	private void Start() {
		entityController.DeathController.OnDeath += OnDeath;
	}

	private void OnDeath() {
		StopAllPassiveEffects();
	}

	public void LaunchPassiveEffect( SkillModel.SkillEffects effectType, float effectTime, float tickTime, float effectValue ) {
		if ( GetEffectTypeForId.ContainsKey( effectType ) ) {
			APassiveEffect passiveEffect = PassiveEffects.Find( x => x.EffectType == effectType );
			if ( passiveEffect != null ) {
				stopEffect( passiveEffect );
				PassiveEffects.Remove( passiveEffect );
			}

			Type typeToCreate = GetEffectTypeForId[effectType];
			// The mapped type needs a public parameterless constructor and must derive from
			// APassiveEffect, otherwise newPassiveEffect is null.
			APassiveEffect newPassiveEffect = Activator.CreateInstance( typeToCreate ) as APassiveEffect;

			newPassiveEffect.LaunchEffect( entityController, effectTime, tickTime, effectValue );
			PassiveEffects.Add( newPassiveEffect );

			this.enabled = true;

			if ( OnLaunchPassiveEffect != null ) {
				OnLaunchPassiveEffect( newPassiveEffect );
			}
		}
	}

	public void StopAllPassiveEffects() {
		foreach ( APassiveEffect effect in PassiveEffects ) {
			stopEffect( effect );
		}
	}

	private void stopEffect( APassiveEffect passiveEffect ) {
		passiveEffect.StopEffect();
		if ( OnStopPassiveEffect != null ) {
			OnStopPassiveEffect( passiveEffect );
		}
	}

	public bool HasEffect( SkillModel.SkillEffects passiveEffect ) {
		bool result = PassiveEffects.Exists( x => ( x.EffectType == passiveEffect && x.IsRunning ) );
		return result;
	}

	private void Update() {
		// Outside the battle phase, effects are neither ticked nor expired.
		if ( SimpleSingleton<BattlePhaseManager>.GetInstance.CurrentState == BattlePhaseManager.States.Battle ) {
			bool effectEnded = false;

			for ( int i = 0; i < PassiveEffects.Count; i++ ) {
				PassiveEffects[i].UpdateEffect();
				if ( PassiveEffects[i].TimeRemaining <= 0 ) {
					stopEffect( PassiveEffects[i] );
					effectEnded = true;
				}
			}

			if ( effectEnded ) {
				// Removal waits until after the loop so the indices stay valid during iteration.
				// It drops every effect that is not running, not only the ones that just expired.
				PassiveEffects.RemoveAll( x => x.IsRunning == false );
				if ( PassiveEffects.Count <= 0 ) {
					this.enabled = false;
				}
			}
		}
	}

}
