/*
 * Makes enemy formations switch automatically during battle. Each time a formation is set, a
 * random countdown is drawn from the current wave's minimum and maximum switch times. Update
 * counts it down while the battle is in progress and the master is alive, then asks for a random
 * different formation.
 */
using Models;
using UnityEngine;

[RequireComponent(typeof(MasterEnemyWaveController))]
public class MasterEnemyFormationController : MasterFormationController
{
    public bool AutoSwitchFormation
    {
        get;
        private set;
    }

    MasterEnemyWaveController waveController;
    float formationSwitchTimer = 0f;

    protected override void Awake()
    {
        base.Awake();

        AutoSwitchFormation = true;
        waveController = GetComponent<MasterEnemyWaveController>();
    }

    public void SetInitialBossFormation()
    {
        int formationIndex = 0;
        // Uses the first formation whose leader has a nonzero boss flag, or index 0 if there is
        // none.
        for(int i = 0;i < formationDeck.FormationDatas.Count;i++)
        {
            if(formationDeck.FormationDatas[i].FormationLeader.UnitData.boss_flg != 0)
            {
                formationIndex = i;
                break;
            }
        }
        SetInitialFormation(formationIndex);
    }

    protected override void onSetFormation(int formationIndex)
    {
        base.onSetFormation(formationIndex);

        // Auto-switching is turned off when the wave has no data, so the countdown stops.
        AutoSwitchFormation = false;

        WaveModel model = waveController.CurrentWave.WaveData;
        if (model != null)
        {
            // Wave times are divided by 100 and the countdown runs in seconds. Example: values 300
            // and 500 give a timer between 3 and 5 seconds.
            formationSwitchTimer = Random.Range(model.min_fmt_switch_time/100f, model.max_fmt_switch_time/100f);
            AutoSwitchFormation = true;
        }
    }

    void Update()
    {
        if (SimpleSingleton<BattlePhaseManager>.GetInstance.IsInBattle)
        {
            if (AutoSwitchFormation && !masterController.DeathController.IsDead)
            {
                formationSwitchTimer -= Time.deltaTime;
                if(formationSwitchTimer <= 0f)
                {
                    // If the switch is rejected, for example when only one formation exists,
                    // onSetFormation does not run and the timer stays at or below zero, so the
                    // request repeats every frame.
                    SetRandomFormation();
                }
            }
        }
    }
}
