/*
 * With probability SuccessRatio, stuns and knocks back a living target, pushing either along the
 * attacker's forward or sideways away from the attacker.
 */
using UnityEngine;

public class AttackContact_Stun : AAttackContact
{
    public float KnockBackDuration;
    public bool ForceKnockBackDirAsOwner = false;
    [Range (0, 1f)]
    public float SuccessRatio = 1f;
    public float StunForce = 1f;
    public float StunDuration = 0.5f;
    public float KnockBackForce = 1f;

    protected override void OnTargetContact(EntityController attacker, EntityController target)  // Set the stun characteristic to on or off
    {
        if (target.DeathController.IsDead)
        {
            return;
        }

        // Random.Range on floats includes both ends. SuccessRatio 1 always succeeds, and 0.3
        // succeeds about 30% of the time.
        if (Random.Range(0f, 1f) <= SuccessRatio)
        {
            Vector3 stunDir = Vector3.forward;
            if (!ForceKnockBackDirAsOwner)
            {
                stunDir = target.LocalTransform.position - attacker.LocalTransform.position;
                stunDir.y = 0;
                // Only x survives. An attacker at x 2 and a target at x 5 give (1, 0, 0); equal x
                // gives a zero vector after Normalize.
                stunDir.z = 0;
                stunDir.Normalize();
            }
            else
            {
                stunDir = attacker.LocalTransform.forward;
            }
            target.CharacteristicsController.Stun(stunDir, StunForce, KnockBackForce, StunDuration, KnockBackDuration);
        }
    }
}
