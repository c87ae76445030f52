/*
 * Cut-in driven by an Animator. The Animator is stopped in Awake, and PlayAnimation_IE yields
 * frames until layer 0's current state reaches normalized time 1.
 */
using UnityEngine;
using System.Collections;

public class GenericAnimCutInController : AGenericCutInController
{
    public Animator Animator;

    protected override void Awake()
    {
        if (Animator != null)
        {
            Animator.Stop();
        }
        base.Awake();
    }

    protected override IEnumerator PlayAnimation_IE()
    {
        if (Animator != null)
        {
            while (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                yield return null;
            }
        }
        yield break;
    }
}
