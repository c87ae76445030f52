/*
 * An arrow projectile that follows a curve from its launch point to the target. The control point
 * is offset sideways, along the origin transform's right axis, by half the distance.
 */
using UnityEngine;

public class ProjectileArrowBezier : AProjectile {

    public float Speed = 10;

    Vector3 From = Vector3.zero;
    Vector3 MiddlePoint = Vector3.zero;
    Vector3 To = Vector3.zero;
    public float MinHeight = 8;
    public float MaxHeight = 8;
    float lerpT = 0;

    public bool UpdateForward = false;

    protected override void OnLaunchAttack(System.Collections.Generic.List<EntityController> targets) {
        base.OnLaunchAttack(targets);

        lerpT = 0;
        From = LocalTransform.position;
        To = GetTargetTransform().position;
        MiddlePoint = From + (GetOriginTransform().right * ((To - From).magnitude / 2));
    }

    protected override void UpdateMove() {
        // lerpT goes from 0 to 1 in 1/Speed seconds whatever the distance, e.g. Speed 10 takes 0.1
        // s; the end point follows the target while one exists.
        lerpT += GetDeltaTime() * Speed;
        lerpT = Mathf.Clamp01(lerpT);
        if (CurrentTarget != null) {
            To = GetTargetTransform().position;
        }

        Vector3 newPos = MathHelper.MTH_QuadracticBezierCurve_PosGet(From, MiddlePoint, To, lerpT);
        if (UpdateForward) {
            Vector3 relativePos = newPos - LocalTransform.position;
            // The step's z component becomes the vertical part of the look direction, and z is
            // cleared.
            relativePos.y = relativePos.z;
            relativePos.z = 0;
            Quaternion rot = LocalTransform.rotation;
            rot.SetLookRotation(relativePos, Vector3.up);
            LocalTransform.rotation = rot;
        }
        LocalTransform.position = newPos;

        if (lerpT >= 1) {
            TouchedEntities.Add(CurrentTarget);
            SoftDeactivate();
        }
    }

}
