/*
 * Cut-in driven by UITweeners. Every tweener is rewound in Awake; on play, all restart together
 * and the coroutine waits for the longest one.
 */
using UnityEngine;
using System.Collections;

public class GenericTweenCutInController : AGenericCutInController
{
    public UITweener[] Tweeners;

    protected override void Awake()
    {
        if(Tweeners != null)
        {
            for(int i = 0; i < Tweeners.Length; i++)
            {
                Tweeners[i].ResetToBeginning();
            }
        }
        base.Awake();
    }

    protected override IEnumerator PlayAnimation_IE()
    {
        if(Tweeners != null)
        {
            float duration = 0f;
            for(int i = 0; i < Tweeners.Length; i++)
            {
                Tweeners[i].ResetToBeginning();
                Tweeners[i].PlayForward();
                // The wait is the maximum duration, not the sum, because the tweens run in
                // parallel. For example, durations 0.5 and 1.2 give a 1.2 s wait.
                duration = Mathf.Max(duration, Tweeners[i].duration);
            }
            // WaitForSeconds uses scaled time, unlike the unscaled waits in
            // SkillAnimationController.
            yield return new WaitForSeconds(duration);
        }
        yield break;
    }
}
