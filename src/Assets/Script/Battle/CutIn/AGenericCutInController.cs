/*
 * Base class for one-shot cut-in overlays. LaunchAnimation shows the object, plays the optional
 * sound, runs the subclass's PlayAnimation_IE and, if AutoDeactivate is set, hides the object
 * again. IsPlaying blocks overlapping launches.
 */
using UnityEngine;
using System.Collections;

public abstract class AGenericCutInController : MonoBehaviour
{
    public AudioClip SEToPlay;

    public bool IsPlaying
    {
        get;
        protected set;
    }
    
    protected virtual void Awake()
    {
        // LaunchAnimation sets IsPlaying before SetActive(true), so when that activation triggers
        // the first Awake, the object is not switched straight back off.
        if(!IsPlaying)
        {
            gameObject.SetActive(false);
        }
    }

    public bool AutoDeactivate = true;

    public virtual Coroutine LaunchAnimation()
    {
        if (!IsPlaying)
        {
            IsPlaying = true;
            gameObject.SetActive(true);
            return StartCoroutine(Animation_IE());
        }
        return null;
    }

    private IEnumerator Animation_IE()
    {
        IsPlaying = true;
        if (SEToPlay != null)
        {
            SoundManager.PlaySE(SEToPlay);
        }

        yield return StartCoroutine(PlayAnimation_IE());
        if (AutoDeactivate)
        {
            gameObject.SetActive(false);
        }

        IsPlaying = false;
    }

    protected abstract IEnumerator PlayAnimation_IE();
}
