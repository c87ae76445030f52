/*
 * Tween cut-in that writes the battle's current wave index into WaveIndexText just before the
 * inherited tweens play.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class WaveStartCutInController : GenericTweenCutInController
{
    public Text WaveIndexText;

    protected override IEnumerator PlayAnimation_IE()
    {
        WaveIndexText.text = SimpleSingleton<BattlePhaseManager>.GetInstance.CurrentWaveIndex.ToString();
        return base.PlayAnimation_IE();
    }
}
