/*
 * Displays the current wave number, starting at 1 and read again from BattlePhaseManager's
 * CurrentWaveIndex on every phase change.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveCountController : MonoBehaviour
{
    public Text CurrWaveText;

    private int currWave = 1;
        
    void Awake()
    {
        SimpleSingleton<BattlePhaseManager>.GetInstance.OnChangePhase += OnPhaseChange;
        RefreshWaveIndex();
    }

    void OnPhaseChange(BattlePhaseManager.States newState)
    {
        // The index is shown as stored, with no one added.
        currWave = SimpleSingleton<BattlePhaseManager>.GetInstance.CurrentWaveIndex;
        RefreshWaveIndex();
    }

    void RefreshWaveIndex()
    {
        CurrWaveText.text = currWave.ToString();
    }
}
