/*
 * A homing projectile that re-aims at its target every frame, flies straight at Speed units per
 * second, and stops once it has passed the target.
 */
using UnityEngine;

public class Projectile : AProjectile {

    public float Speed = 5;

    protected override void UpdateMove() {
        Vector3 forward = LocalTransform.forward;
        if (CurrentTarget != null) {
            Vector3 targetTransformPosition = CurrentTarget.LocalTransform.position;
            if (CurrentTarget.AttackTarget != null) {
                targetTransformPosition = CurrentTarget.AttackTarget.position;
            }
            forward = targetTransformPosition - LocalTransform.position;
            forward.Normalize();
            LocalTransform.forward = forward;
        }
        LocalTransform.position += forward * Speed * GetDeltaTime();
        Vector3 relativePos = CurrentTarget != null ? CurrentTarget.LocalTransform.position - LocalTransform.position : Vector3.zero;
        // A negative dot means the target's position is now behind the projectile. With no target,
        // relativePos is zero, so only TTL or MaxDistance can end the flight.
        if (Vector3.Dot(forward, relativePos) < 0) {
            TouchedEntities.Add(CurrentTarget);
            SoftDeactivate();
        }
    }

}
