/*
 * Base for the per-target effects of an attack. OnContact does nothing when the attacker is null
 * or dead, skips null targets, and needs a non-null list.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AAttackContact : MonoBehaviour
{
    public virtual void OnContact(EntityController attacker, List<EntityController> targets)
    {
        if (attacker != null && !attacker.DeathController.IsDead)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i] == null)
                {
                    continue;
                }

                OnTargetContact(attacker, targets[i]);
            }
        }
    }

    protected abstract void OnTargetContact(EntityController attacker, EntityController target);
}
