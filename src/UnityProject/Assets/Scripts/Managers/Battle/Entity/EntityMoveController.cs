/*
 * Moves an entity along the x axis and keeps it facing its direction of travel. Each LateUpdate
 * derives the facing from the position change since the previous frame, then stores that change as
 * Velocity and saves the position. MoveByOffset refuses steps toward a side that
 * EntityTriggerController reports as blocked. KnockBack drives such steps over time while a lock
 * counter stops facing updates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Models;

[RequireComponent(typeof(EntityController))]
public class EntityMoveController : MonoBehaviour {
	public Vector3 Velocity { get; private set; }

	protected EntityController entityController;
	protected EntityTriggerController triggerController;
	protected Vector3 lastPos = Vector3.zero;
	protected Vector3 lastForward = Vector3.zero;

	//when this value is 0, update forward normally
	private int _selfUpdateForwardLockCount;
	public bool SelfUpdateForward {
		get {
			return _selfUpdateForwardLockCount == 0;
		}
	}

	protected virtual void Awake() {
		entityController = GetComponent<EntityController>();
		triggerController = GetComponent<EntityTriggerController>();
	}

	protected virtual void Start() {
		ResetPositionHistory();
		SetForward( Vector3.right );
	}

	//warp instantly to the new position, no animation
	public virtual void WarpToPosition( Vector3 targetPos ) {
		entityController.LocalTransform.position = targetPos;
	}

	//move entity despite of terrain, no animation
	public virtual void MoveByOffset( Vector3 moveOffset ) {
		if ( triggerController != null ) {
			//do not allow moving if target is a obstacle
			if ( !triggerController.CanMoveRight && moveOffset.x > 0 ) {
				return;
			}
			if ( !triggerController.CanMoveLeft && moveOffset.x < 0 ) {
				return;
			}
		}
		Vector3 newPos = entityController.LocalTransform.position + moveOffset;
		entityController.LocalTransform.position = newPos;
	}

	/// <summary>
	/// Flattens the vector to the x axis. If too little length remains, as when the entity did not
	/// move, the previous facing is reused, so a standing entity keeps its direction. For example,
	/// (0,2,0) flattens to zero and becomes lastForward.
	/// </summary>
	protected virtual Vector3 Get2DForward( Vector3 forward ) {
		forward.y = 0;
		forward.z = 0;
		if ( forward.sqrMagnitude <= 9.9999994e-11f ) {
			forward = lastForward;
		}
		return forward.normalized;
	}

	public virtual void SetForward( Vector3 newForward ) {
		newForward = Get2DForward( newForward );
		Quaternion newRot = Quaternion.LookRotation( newForward, Vector3.up );
		entityController.LocalTransform.rotation = newRot;
		lastForward = entityController.LocalTransform.forward;
	}

	private void ResetPositionHistory() {
		lastPos = entityController.LocalTransform.position;
	}

	protected virtual void UpdateForward() {
		if ( SelfUpdateForward && !entityController.DeathController.IsDead ) {
			Vector3 newForward = entityController.LocalTransform.position - lastPos;
			SetForward( newForward );
		}
	}
		
	/// <summary>
	/// UpdateForward must run before lastPos is overwritten, because both it and Velocity compare
	/// against the previous frame's position.
	/// </summary>
	protected virtual void LateUpdate() {
		UpdateForward();

		// This is displacement per frame, not per second.
		Velocity = entityController.LocalTransform.position - lastPos;

		//update last position
		lastPos = entityController.LocalTransform.position;
	}

	public void KnockBack( Vector3 direction, float force, float duration ) {
		StartCoroutine( DoKnockback_IE( direction, force, duration ) );
	}

	private IEnumerator DoKnockback_IE( Vector3 direction, float force, float duration ) {
		float timer = 0;
		// A counter rather than a bool lets overlapping knockbacks each hold the lock, so facing
		// updates resume only after all of them end. Breaking early on death still reaches the
		// decrement.
		_selfUpdateForwardLockCount++;
		while ( timer < duration ) {
			if ( entityController.DeathController.IsDead ) {
				break;
			}

			timer += Time.deltaTime;
			// Each step goes through MoveByOffset, so a blocked side cancels that frame's push.
			MoveByOffset( direction * Time.deltaTime * force );
			yield return 0;
		}
		_selfUpdateForwardLockCount--;
	}

}
