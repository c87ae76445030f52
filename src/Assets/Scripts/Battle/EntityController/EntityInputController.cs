/*
 * Counts movement locks and action locks for an entity; any positive count means locked. Death and
 * stun each add their own lock, so the two are released independently.
 */
using UnityEngine;

[RequireComponent(typeof(EntityController))]
public class EntityInputController : MonoBehaviour {

	//----------------------------------------
	// Public methos

	public bool IsActionLocked { get { return ActionLockCount > 0; } }
	public void LockAction() { ++ActionLockCount; }
	/// <summary>
	/// The floor of 0 keeps an extra unlock from cancelling a later lock.
	/// </summary>
	public void UnlockAction() { ActionLockCount = Mathf.Max(ActionLockCount - 1, 0); }

	public bool IsMovementLocked { get { return MovementLockCount > 0; } }
	public void LockMovement() { ++MovementLockCount; }
	public void UnlockMovement() { MovementLockCount = Mathf.Max(MovementLockCount -1, 0); }

	public virtual void LockAll() { LockMovement(); LockAction(); }
	public virtual void UnlockAll() { UnlockMovement(); UnlockAction(); }




	int MovementLockCount = 0;
	int ActionLockCount = 0;


	protected EntityController entityController;


	//----------------------------------------
	// Initialize
	protected virtual void Awake() {
		entityController = GetComponent<EntityController>();
	}

	protected virtual void Start() {
		if (entityController.CharacteristicsController != null) {
			entityController.CharacteristicsController.OnReceiveStun += OnReceiveStun;
			entityController.CharacteristicsController.OnEndStun += OnEndStun;
		}
	}

	/// <summary>
	/// OnReceiveStun fires for every accepted stun, even while the entity is already stunned; this
	/// flag holds at most one lock of each kind until OnEndStun.
	/// </summary>
	bool isStunLocked = false;
	void OnReceiveStun() {
		if (!isStunLocked) {
			LockMovement();
			LockAction();
			isStunLocked = true;
		}
	}
	void OnEndStun() {
		if (isStunLocked) {
			UnlockMovement();
			UnlockAction();
			isStunLocked = false;
		}
	}
}
