/*
 * Runs the attacker's skill effects on each target; the attacker must carry a UnitSkillController.
 */
using UnityEngine;

public class AttackContact_SkillEffect : AAttackContact
{
    protected override void OnTargetContact(EntityController attacker, EntityController target)
    {
        attacker.GetComponent<UnitSkillController>().ExecuteSkillEffects(target);
    }
}
