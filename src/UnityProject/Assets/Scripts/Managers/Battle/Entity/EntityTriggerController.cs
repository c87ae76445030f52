/*
 * Tracks which obstacle entities currently touch this entity's trigger, split by whether they were
 * to the right or left on entry, so movement code can block steps toward an occupied side. Dead or
 * destroyed obstacles are pruned every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(EntityController))]
public class EntityTriggerController : MonoBehaviour {
	private List<EntityController> _rightObstacles = new List<EntityController>();
	private List<EntityController> _leftObstacles = new List<EntityController>();

	public bool CanMoveRight {
		get {
			return _rightObstacles.Count == 0;
		}
	}

	public bool CanMoveLeft {
		get {
			return _leftObstacles.Count == 0;
		}
	}

	public LayerMask ObstacleLayer = ~0;
	protected EntityController entityController;

	private void Awake() {
		entityController = GetComponent<EntityController>();
	}

	private void Update() {
		// The == null test uses Unity's overloaded equality, so destroyed entities are dropped as
		// well.
		_rightObstacles.RemoveAll(x=>x == null || x.DeathController.IsDead);
		_leftObstacles.RemoveAll(x=>x == null || x.DeathController.IsDead);
	}

	private bool IsColliderAnObstacle( Collider collider ) {
		if (collider.attachedRigidbody != null
		    && ((1 << collider.attachedRigidbody.gameObject.layer) & ObstacleLayer.value) > 0) {
			return true;
		}
		return false;
	}

	void OnTriggerEnter( Collider collider ) {
		if ( IsColliderAnObstacle( collider ) ) {
			EntityController target = AttackHelper.GetEntityControllerFromCollider( collider );
			if ( target == null ) {
				return;
			}
			// The side is fixed at entry. Exit clears the target from both lists, since it may
			// have crossed over in the meantime.
			List<EntityController> collection =  target.LocalTransform.position.x > entityController.LocalTransform.position.x ? _rightObstacles : _leftObstacles;
			if ( target != null && !target.DeathController.IsDead && !collection.Contains( target ) ) {
                collection.Add( target );
			}
		}
	}

	void OnTriggerExit( Collider collider ) {
		if ( IsColliderAnObstacle( collider ) ) {
			EntityController target = AttackHelper.GetEntityControllerFromCollider( collider );
			if ( target == null ) {
				return;
			}
			if ( target != null ) {
                _rightObstacles.Remove( target );
                _leftObstacles.Remove( target );
			}			
		}
	}

}
