/*
 * Places and plays particle effects on an entity. LaunchFX moves an effect to the entity, orients
 * it, hands it a follow target when it has FollowTransform, and starts it. LaunchBuffFX and
 * LaunchDamageFX pick their effects from BattleResourceHolder and pass them to LaunchFX.
 */
using UnityEngine;

[RequireComponent(typeof(EntityController))]
public class EntityFXController : MonoBehaviour {

	private EntityController entityController;


	//----------------------------------------
	// Initialize
	protected virtual void Awake() {
		entityController = GetComponent<EntityController>();
	}


	//----------------------------------------
	// Protected properties
	protected virtual Transform FXTarget {
		get {
			return entityController.LocalTransform;
		}
	}

	protected virtual Transform RootTarget {
		get {
			return entityController.LocalTransform;
		}
	}


	//----------------------------------------
	// Public API
	public virtual void LaunchFX(GameObject fx) {
		LaunchFX(fx, FXTarget);
	}

	public virtual void LaunchFX(GameObject fx, Transform fxTarget) {
		// Launch FX
		if (fx != null) {
			fx.transform.position = entityController.LocalTransform.position;
			// Points the effect along the entity's negative right axis; the effect's root object
			// is expected to carry a ParticleSystem.
			fx.transform.forward = entityController.LocalTransform.right * -1;
			if (fx.GetComponent<FollowTransform>() != null) {
				fx.GetComponent<FollowTransform>().SetTarget(fxTarget);
			}
			fx.GetComponent<ParticleSystem>().Play(true);
			fx.gameObject.SetActive(true);
		}
	}

	public void LaunchBuffFX() {
		var fx = SimpleSingleton<BattleResourceHolder>.GetInstance.GetBuffFX();
		LaunchFX(fx, RootTarget);
	}

	public void LaunchDebuffFX() {
	}

	public void LaunchDamageFX(EntityCharacteristicsController.DamageOrigins attackOrigin, EntityController from) {
		GameObject fx = null;
		bool useSut = false;
		UnitController fromUnit = from as UnitController;
		// An attacking unit with an active_effect_id uses only its own hit effect; if that lookup
		// returns null, no effect is launched.
		if (null != fromUnit && fromUnit.UnitData != null && !string.IsNullOrEmpty(fromUnit.UnitData.active_effect_id)) {
			fx = SimpleSingleton<BattleResourceHolder>.GetInstance.GetUniqueHitFX(fromUnit.UnitData.active_effect_id);
			useSut = true;
		}
		if (!useSut) {
			// damage cut
			if (entityController.CharacteristicsController.DMG_Ratio < 1.0f) {
				// Checked before the critical case, so a DMG_Ratio below 1 always shows the
				// damage-cut effect; the variant depends on whether the entity's forward points
				// toward positive x.
				bool fromFront = Vector3.Dot(entityController.LocalTransform.forward, Vector3.right) > 0;
				fx = SimpleSingleton<BattleResourceHolder>.GetInstance.GetHitFX_DamageCut(fromFront);
			}
			// critical
			else if (attackOrigin == EntityCharacteristicsController.DamageOrigins.Effective) {
				fx = SimpleSingleton<BattleResourceHolder>.GetInstance.GetHitFX_Critical();
			}
			// normal
			else {
				fx = SimpleSingleton<BattleResourceHolder>.GetInstance.GetHitFX_Normal();
			}
		}
		
		if (fx != null) {
			LaunchFX(fx);
		}
	}
}
