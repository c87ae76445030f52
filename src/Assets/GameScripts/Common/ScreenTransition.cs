/*
 * Fades a full-screen CanvasGroup between transparent and opaque. The CanvasGroup is loaded once
 * from the Base/ScreenTransitionPrefab resource and parented under this singleton.
 * LaunchTransition first cancels any running fade, then starts PrepareFade_IE, which builds the UI
 * when needed, runs Fade_IE, and afterwards raises OnFadeOver and the callback passed to that
 * call. IsInTransition is true from the start of PrepareFade_IE until the fade ends or
 * CancelActions runs; WorldLoader reads it to avoid reversing a fade that is still going.
 */
using UnityEngine;
using System.Collections;

public class ScreenTransition : MonoSingleton<ScreenTransition>
{
    public const float DefaultFadeDelay = 0.2f;

    public event System.Action OnFadeOver = null;

    public bool IsInTransition { get; private set; }

    public CanvasGroup ScreenContainerUI;

    protected override void Awake()
    {
        base.Awake();

        if (IsMarkedForDestroy)
            return;        
    }

    /// <summary>
    /// Returns the coroutine so a caller can yield on it and resume when the fade ends.
    /// </summary>
    public Coroutine LaunchTransition(bool fadeIn, float delay)
    {
        return LaunchTransition(fadeIn, delay, null);
    }

    public Coroutine LaunchTransition(bool fadeIn, float delay, System.Action onFinish)
    {
        CancelActions();

        Coroutine fadeCor = StartCoroutine(PrepareFade_IE(fadeIn, delay, onFinish));
        return fadeCor;
    }

    public void CancelActions()
    {
        // Does nothing when no fade runs. Otherwise StopAllCoroutines also drops the pending
        // OnFadeOver and onFinish calls, which then never fire, and the overlay is hidden whatever
        // its alpha was.
        if (IsInTransition)
        {
            StopAllCoroutines();

            IsInTransition = false;

            if (ScreenContainerUI != null)
                ScreenContainerUI.gameObject.SetActive(false);
        }
    }

    private CanvasGroup CreateUI()
    {
        if (ScreenContainerUI != null)
            return ScreenContainerUI;

        CanvasGroup ui = null;
        GameObject screenContainer = null;
        var screenAsset = ResourceLoader.LoadAsset<GameObject>("Base/ScreenTransitionPrefab");
        if (screenAsset != null)
            screenContainer = Instantiate(screenAsset);

        if (screenContainer != null)
            ui = screenContainer.GetComponent<CanvasGroup>();

        if (screenContainer == null || ui == null)
        {
            Debug.LogError("Couldn't load transition effect at : Base/ScreenTransitionPrefab");
            return null;
        }
        
        // Passing true keeps the instance's world transform while it is moved under this object.
        ui.transform.SetParent(transform, true);

        return ui;
    }

    private IEnumerator Fade_IE(bool fadeIn, float fadeTime)
    {
        ScreenContainerUI.gameObject.SetActive(true);
        // Real time is used so a fade still progresses when Time.timeScale is 0. The fade starts
        // from the current alpha, so a reversal mid-fade continues from there. With fadeTime 0 or
        // less the loop is skipped and the alpha jumps straight to its end value.
        var originTime = Time.realtimeSinceStartup;
        var startAlpha = ScreenContainerUI.alpha;
        while (Time.realtimeSinceStartup - originTime < fadeTime)
        {
            var time = Time.realtimeSinceStartup - originTime;
            var newAlpha = Mathf.Lerp(startAlpha, fadeIn ? 1 : 0, time / fadeTime);
            ScreenContainerUI.alpha = newAlpha;

            yield return 0;
        }
        ScreenContainerUI.alpha = fadeIn ? 1 : 0;
        // Only a fade-out hides the overlay; a fade-in leaves it active and opaque, covering the
        // screen until a later fade-out.
        if (!fadeIn)
            ScreenContainerUI.gameObject.SetActive(false);
    }

    private IEnumerator PrepareFade_IE(bool fadeIn, float fadeTime, System.Action onFinish)
    {
        IsInTransition = true;

        if(ScreenContainerUI == null)
        {
            ScreenContainerUI = CreateUI();
        }

        // CreateUI has already logged the error here; CancelActions resets IsInTransition and
        // stops this coroutine, so no callback runs.
        if(ScreenContainerUI == null)
        {
            CancelActions();
            yield break;
        }

        yield return StartCoroutine(Fade_IE(fadeIn, fadeTime));

        IsInTransition = false;

        if (OnFadeOver != null)
            OnFadeOver();

        if (onFinish != null)
            onFinish();
    }
}
