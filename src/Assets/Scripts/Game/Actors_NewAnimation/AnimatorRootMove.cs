/*
 * Records the Animator's root-motion results in each OnAnimatorMove and raises OnAnimatorMoveEvent
 * so another component can apply them. Because Unity calls this method instead of applying root
 * motion itself, the object moves only through whoever handles the event.
 */
using UnityEngine;
using System;

public class AnimatorRootMove : MonoBehaviour {

    public Vector3 TargetPosition { get; private set; }
    public Vector3 OffsetPosition { get; private set; }
    public Quaternion OffsetRotation { get; private set; }

    public event Action OnAnimatorMoveEvent;

    private Animator animator = null;

    private void Awake() {
        this.OffsetPosition = Vector3.zero;
        this.OffsetRotation = Quaternion.identity;

        this.animator = this.GetComponent<Animator>();
    }

    private void OnAnimatorMove() {
        if (this.animator == null) {
            this.animator = this.GetComponent<Animator>();
        }

        if (this.animator) {
            this.TargetPosition = this.animator.rootPosition;
            this.OffsetPosition = this.animator.deltaPosition;
            this.OffsetRotation = this.animator.deltaRotation;
        }
        

        // Fires even without an Animator, and the properties then keep their previous values.
        if ( this.OnAnimatorMoveEvent != null ) {
            this.OnAnimatorMoveEvent();
        } 
    }

}
