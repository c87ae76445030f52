/*
 * Deals a fixed DamageValue to each target, regardless of the attacker's stats.
 */
using UnityEngine;

public class AttackContact_DamageValue : AAttackContact
{
    public int DamageValue = 1;

    protected override void OnTargetContact(EntityController attacker, EntityController target)
    {
        SimpleSingleton<DamageManager>.GetInstance.DoDamage(attacker, target, DamageValue);
    }
}
