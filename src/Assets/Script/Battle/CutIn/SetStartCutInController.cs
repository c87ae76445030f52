/*
 * Tween cut-in that writes the battle's current set index into SetIndexText, then plays the
 * inherited tweens.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SetStartCutInController : GenericTweenCutInController
{
    public Text SetIndexText;
    protected override IEnumerator PlayAnimation_IE()
    {
        SetIndexText.text = SimpleSingleton<BattlePhaseManager>.GetInstance.CurrentSetIndex.ToString();
        return base.PlayAnimation_IE();
    }
}
