/*
 * Scrolls the main camera horizontally after each frame's updates, keeping the target between
 * TargetMinXDistance and TargetMaxXDistance ahead of it and never moving left of MinX.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

    public Transform Target;
    public float MinX;
    public float TargetMinXDistance = 1.0f;
    public float TargetMaxXDistance = 1.0f;
    public AnimationCurve TargetDepthToHeight = new AnimationCurve();

    Transform cameraTransform;

    void Awake() {
        cameraTransform = Camera.main.transform;
    }

    void LateUpdate() {
        float currXDiff = Target.position.x - cameraTransform.position.x;
        Vector3 cameraPos = cameraTransform.position;
        // For example, with a max of 1 and the target 3 ahead, the camera moves 2 to the right.
        if (currXDiff > TargetMaxXDistance) {
            cameraPos.x += (currXDiff - TargetMaxXDistance);
        }
        else if (currXDiff < TargetMinXDistance) {
            cameraPos.x += (currXDiff - TargetMinXDistance);
        }

        cameraPos.x = Mathf.Max(MinX, cameraPos.x);
        cameraTransform.position = cameraPos;
    }

}
