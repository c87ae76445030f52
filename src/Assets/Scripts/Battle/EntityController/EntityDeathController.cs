/*
 * Tracks whether an entity is dead. It listens to OnHPChanged, and when HP reaches zero it marks
 * the entity dead, locks its input and raises OnDeath. Reset revives the entity by unlocking
 * input, and Respawn also heals it to full through DamageManager.
 */
using System;

using UnityEngine;

[RequireComponent(typeof(EntityController))]
[RequireComponent(typeof(EntityCharacteristicsController))]
public class EntityDeathController : MonoBehaviour {

	//----------------------------------------
	// Event
	public event Action OnDeath;
	public event Action OnRespawn;
	public event Action OnReset;


	//----------------------------------------
	// Public properties
	public bool IsDead { get; private set; }


	//----------------------------------------
	// Protected members
	protected EntityController entityController;


	//----------------------------------------
	// Initialize
	protected virtual void Awake() {
		entityController = GetComponent<EntityController>();
	}

	protected virtual void Start() {
		// The subscription is made in Start, so HP changes that happen before this object's Start
		// do not trigger death.
		entityController.CharacteristicsController.OnHPChanged += OnHPChanged;
	}


	//----------------------------------------
	// Public API
	public virtual void Respawn() {
		// Reset runs first, so IsDead is already false when the heal is applied.
		Reset();
		SimpleSingleton<DamageManager>.GetInstance.DoHeal(entityController, entityController, entityController.CharacteristicsController.MaxHP);

		if (OnRespawn != null) {
			OnRespawn();
		}
	}

	public virtual void Reset() {
		if (IsDead) {
			if (entityController.InputController != null) {
				entityController.InputController.UnlockAll();
			}

			IsDead = false;

			if (OnReset != null) {
				OnReset();
			}
		}
	}

	protected virtual void OnSetDead() {
		if (entityController.InputController != null) {
			entityController.InputController.LockAll();
		}
	}

	public void SetDead() {
		if (!IsDead) {
			// The guard means repeated zero-HP notifications lock input and raise OnDeath only
			// once; that single LockAll is balanced by the UnlockAll in Reset.
			IsDead = true;

			OnSetDead();

			if (OnDeath != null) {
				OnDeath();
			}
		}
	}

	private void OnHPChanged() {
		if (entityController.CharacteristicsController.CurrHPRatio <= float.Epsilon) {
			SetDead();
		}
	}
}
