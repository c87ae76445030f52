/*
 * Heals each target by the fixed HealValue through the damage manager.
 */
using UnityEngine;

public class AttackContact_Heal : AAttackContact
{
    public int HealValue = 1;

    protected override void OnTargetContact(EntityController attacker, EntityController target)
    {
        SimpleSingleton<DamageManager>.GetInstance.DoHeal(attacker, target, HealValue);
    }
}
