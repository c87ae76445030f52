/*
 * Acts as the hub of an entity. In Awake it caches the sibling characteristics, death, move,
 * input, passive effect and FX components, so those components can reach each other through it.
 * Initialize sets up the stats first and then raises OnInitialize. Its virtual members supply
 * defaults that subclasses override: a player entity, its own transform as attack origin, the
 * natural attribute as attack attribute, a medium attack size and a single attack.
 */
using System;
using UnityEngine;

public class EntityController : MonoBehaviour {

	//----------------------------------------
	// Event
	public event Action OnInitialize;


	//----------------------------------------
	// Public properties
	public Transform LocalTransform { get; private set; }
	public virtual bool IsPlayerEntity { get { return true; } }
	
	public EntityCharacteristicsController CharacteristicsController { get; private set; }
	public EntityDeathController DeathController { get; private set; }
	public EntityMoveController MoveController { get; private set; }
	public EntityInputController InputController { get; private set; }
	public EntityPassiveEffectController PassiveController { get; private set; }
    public EntityFXController FXController { get; private set; }
	
	public virtual Transform AttackTarget { get; protected set; }
	public virtual Transform GetAttackOrigin(EntityModelInfos.AttackOriginType type) { return LocalTransform; }

	public virtual Models.PlayerCharacterModel.Attributs NaturalAttribut { get; private set; }
	public virtual Models.PlayerCharacterModel.Attributs AttackAttribut { get { return NaturalAttribut; } }
	public virtual Models.PlayerCharacterModel.AttackSizes AttackSize { get { return Models.PlayerCharacterModel.AttackSizes.Medium; } }
	public virtual int AttackCount { get { return 1; } }


	//----------------------------------------
	// Initialize
	protected virtual void Awake() {
		LocalTransform = transform;
		// GetComponent returns null for any component missing from the object; callers check
		// MoveController and InputController before use, while Initialize needs
		// CharacteristicsController to be present.
		CharacteristicsController = GetComponent<EntityCharacteristicsController>();
		DeathController = GetComponent<EntityDeathController>();
		MoveController = GetComponent<EntityMoveController>();
		InputController = GetComponent<EntityInputController>();
		PassiveController = GetComponent<EntityPassiveEffectController>();
        FXController = GetComponent<EntityFXController>();
	}


	//----------------------------------------
	// Public API
	public virtual void Initialize() {
		CharacteristicsController.Initialize();

		if (OnInitialize != null) {
			OnInitialize();
		}
	}
	
}
