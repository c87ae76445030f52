/*
 * In each LateUpdate, sets this object's local rotation to the main camera's pitch around Z, or
 * around X when UseZAxis is false; ExecuteOnce turns the component off after the first pass.
 */
using UnityEngine;

public class CameraFlattenController : MonoBehaviour {

    private Transform CameraTransform = null;
    private Transform localTransform = null;

    public bool UseZAxis = true;
    public bool ExecuteOnce = false;

    private void Start() {
        this.CameraTransform = Camera.main.transform;
        this.localTransform = this.transform;
    }

    private void LateUpdate() {
        bool isBackwards = this.localTransform.forward.x < 0f;

        // eulerAngles.x runs from 0 to 360, so a camera pitched 30 degrees gives 30, or -30 when
        // this object faces negative X.
        float angleFactor = ( isBackwards ) ? // --> depends on orientation
                                ( -this.CameraTransform.rotation.eulerAngles.x ) :
                                ( this.CameraTransform.rotation.eulerAngles.x );
 
        this.localTransform.localEulerAngles = ( ( this.UseZAxis ) ? ( Vector3.forward ) : ( Vector3.right ) ) * angleFactor;

        if (this.ExecuteOnce) {
            this.enabled = false;
        }
    }
}
