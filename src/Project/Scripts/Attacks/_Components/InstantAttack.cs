/*
 * Applies contact to the given targets the moment it launches, and treats every position and
 * collider as in range.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstantAttack : AAttack
{
    protected override void OnLaunchAttack(List<EntityController> targets)
    {
        OnContact(targets);
    }

    public override bool IsInRange(Vector3 position)
    {
        return true;
    }

    public override bool IsInRange(Collider collider)
    {
        return true;
    }
}
