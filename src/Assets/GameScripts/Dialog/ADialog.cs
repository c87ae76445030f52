/*
 * Base for dialogs that show and hide through a UITweener. Open activates the object and plays the
 * tween forward; Close plays it backwards and deactivates the object once the tween duration has
 * passed in real time. IsOpen stays true until that deactivation, and IsClosing marks a pending
 * close.
 */
using UnityEngine;
using System.Collections;

public abstract class ADialog : MonoBehaviour
{
    public UITweener DisplayTweener;

    public event System.Action OnOpen, OnClose;

    public bool IsOpen { get; private set; }
    public bool IsClosing { get; private set; }

    protected virtual void Awake()
    {
        // Starts hidden with the tween reset, so the first Open plays the tween from its start.
        DisplayTweener.ResetToBeginning();
        gameObject.SetActive(false);

        IsOpen = false;
    }

    protected virtual void OnDestroy()
    {
        OnOpen = null;
        OnClose = null;
    }

    public virtual void Open()
    {
        // Reopening during a close cancels the pending deactivation before the tween is played
        // forward again.
        if (IsClosing)
        {
            StopAllCoroutines();
            IsClosing = false;
        }

        if (OnOpen != null)
            OnOpen();

        gameObject.SetActive(true);
        IsOpen = true;

        DisplayTweener.PlayForward();
    }

    public virtual void Close()
    {
        if (IsOpen && !IsClosing)
            StartCoroutine(Close_IE());
    }

    IEnumerator Close_IE()
    {
        IsClosing = true;

        DisplayTweener.PlayReverse();

        // OnClose fires as the closing tween starts, not when the object is hidden.
        if (OnClose != null)
            OnClose();

        float timer = 0.0f;
        // Unscaled time lets a close finish while the game is paused with timeScale 0.
        while(timer < DisplayTweener.duration)
        {
            timer += Time.unscaledDeltaTime;
            yield return 0;
        }

        gameObject.SetActive(false);

        IsOpen = false;
        IsClosing = false;
    }
}
