/*
 * Deals damage scaled from the attacker's ATK split across its AttackCount.
 */
using UnityEngine;

public class AttackContact_Damage : AAttackContact
{
    public float DamageFactor = 1f;

    protected override void OnTargetContact(EntityController attacker, EntityController target)
    {
        // Example: ATK 100 over 3 attacks gives 33, and DamageFactor 1.2 turns that into 39.6,
        // rounded to 40. Negative results clamp to 0.
        int attackerAttack = Mathf.RoundToInt((float)attacker.CharacteristicsController.ATK / (float)attacker.AttackCount); // attackerAttack is prevously casted as int
        int damageValue = Mathf.Max(0, Mathf.RoundToInt(attackerAttack * DamageFactor));

        SimpleSingleton<DamageManager>.GetInstance.DoDamage(attacker, target, damageValue);
    }
}
