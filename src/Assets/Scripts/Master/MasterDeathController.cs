/*
 * Ties each unit's life and death to the master. Respawning the master respawns every present unit
 * and resets its skill timers, and the master's death marks each unit that is not already dead as
 * dead.
 */
using UnityEngine;

[RequireComponent(typeof(MasterController))]
public class MasterDeathController : EntityDeathController
{
    private MasterController masterController;

    protected override void Awake()
    {
        base.Awake();
        masterController = GetComponent<MasterController>();
    }

    public override void Respawn()
    {
        base.Respawn();
        // Containers without a UnitController are skipped; skill timers are reset only when both a
        // skill controller and a skill exist.
        for (int i = 0; i < masterController.Units.Count; i++)
        {
            UnitController unit = masterController.Units[i].UnitController;
            if (unit == null)
            {
                continue;
            }

            unit.DeathController.Respawn();

            if(unit.SkillController != null)
            {
                if(unit.SkillController.Skill != null)
                {
                    unit.SkillController.Skill.ResetTimers();
                }
            }
        }
    }

    protected override void OnSetDead()
    {
        base.OnSetDead();
        // 主死亡時は全て子を死亡させる
        for (int i = 0; i < masterController.Units.Count; i++)
        {
            UnitController unit = masterController.Units[i].UnitController;
            // Units that are already dead are skipped, so SetDead is not called on them a second
            // time.
            if (unit == null ||unit.DeathController.IsDead)
            {
                continue;
            }
            unit.DeathController.SetDead();
        }
    }
}
