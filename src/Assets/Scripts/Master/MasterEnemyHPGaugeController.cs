/*
 * Keeps the enemy master's HP gauge hidden until a wave starts and hides it again when the wave
 * succeeds, by listening to BattlePhaseManager phase changes.
 */
using UnityEngine;

public class MasterEnemyHPGaugeController : MasterHPGaugeController
{
    protected override void Awake()
    {
        base.Awake();

        MasterHPGauge.SetVisible(false);
        SimpleSingleton<BattlePhaseManager>.GetInstance.OnChangePhase += OnPhaseChange;
    }

    private void OnPhaseChange(BattlePhaseManager.States newPhase)
    {
        if (newPhase == BattlePhaseManager.States.WaveStart)
        {
            MasterHPGauge.SetVisible(true);
        }
        else if(newPhase == BattlePhaseManager.States.WaveSuccess)
        {
            MasterHPGauge.SetVisible(false);
        }
    }
}
