/*
 * Runs the battle tutorial overlay as a singleton: dialogs with a guide character, a dimming input
 * cache, and a tap icon pointing at a target. DoExplanation pauses time and steps through dialogs,
 * one per OnTap_DialogButton. DoWaitForTap pauses time, raises the target above the overlay on its
 * own sorting canvas, tracks it with the tap icon and waits for ValidTap, which also picks the
 * time scale to restore. Neither starts while an explanation runs, and visibility flags stop
 * repeated show or hide calls from replaying tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// An empty key blanks the matching text, and an empty ImagePath hides the dialog image.
/// </summary>
public class BattleTutorialDialog
{
    public string TitleKey = string.Empty;
    public string ImagePath = string.Empty;
    public string ContentKey = string.Empty;
}

public class TutorialUIController : SimpleSingleton<TutorialUIController>
{
    /// <summary>
    /// Added to the tutorial canvas sorting order so that a foreground target draws above the
    /// overlay.
    /// </summary>
    public const int TargetSortingOrderOffset = 500;
    public const int TapIconSortingOrderOffset = 800;
    public Canvas TutorialCanvas;

    public Image NaviCharacter;
    public Image NaviCharacterShadow;
    public Transform TapIcon;
    public GameObject TapIcon_ArrowUp;
    public GameObject TapIcon_ArrowDown;

    public UITweener DialogTextTweener;
    public Text DialogTitleText;
    public RawImage DialogImage;
    public Text DialogText;
    private bool IsDialogVisible;

    private bool IsInputCacheVisible;
    public UITweener InputCacheTweener;

    protected override void Awake()
    {
        base.Awake();
        TapIcon.gameObject.SetActive(false);

        // Once the tutorial is finished the whole overlay is deactivated; otherwise the dialog and
        // the input cache start reset and hidden.
        if (!SimpleSingleton<TutorialManager>.GetInstance.IsFinished)
        {
            DialogTextTweener.ResetToBeginning();
            DialogTextTweener.gameObject.SetActive(false);

            InputCacheTweener.ResetToBeginning();
            InputCacheTweener.gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Picks the camera the overlay renders through: DialogManager's DialogCamera for targets on
    /// layer 30, else the battle UI camera when a BattleCameraManager exists, else the main camera.
    /// The canvas hierarchy then takes that camera's layer so that the camera draws it.
    /// </summary>
    private void RefreshTutorialCanvas(Transform newTarget)
    {
        TutorialCanvas.gameObject.layer = 0;
        TutorialCanvas.worldCamera = Camera.main;

        if (newTarget != null && newTarget.gameObject.layer == 30)
        {
            TutorialCanvas.worldCamera = MonoSingleton<DialogManager>.GetInstance.DialogCamera;
            TapIcon.gameObject.layer = 30;
        }
        else if (ASingleton<BattleCameraManager>.HasInstance())
        {
            TutorialCanvas.worldCamera = SimpleSingleton<BattleCameraManager>.GetInstance.UICamera;
        }

        TutorialCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        TutorialCanvas.gameObject.SetLayerRecursively(TutorialCanvas.worldCamera.gameObject.layer);
    }

    void OnLevelWasLoaded()
    {
        RefreshTutorialCanvas(null);
    }

    void SetText(Text text, string locKey)
    {
        if(string.IsNullOrEmpty(locKey))
        {
            text.text = string.Empty;
        }
        else
        {
            text.text = Localization.Get(locKey);
        }
    }

    public void DisplayDialog(BattleTutorialDialog dialogEntry)
    {
        // The guide sprite is loaded only once, and the shadow reuses the same sprite.
        if(NaviCharacter.sprite == null)
        {
            NaviCharacter.sprite = AssetLoader.LoadAsset<Sprite>("Models_Characters/C00700/C00700_medium");
            NaviCharacterShadow.sprite = NaviCharacter.sprite;
        }

        SetText(DialogTitleText, dialogEntry.TitleKey);
        SetText(DialogText, dialogEntry.ContentKey);

        if(!string.IsNullOrEmpty(dialogEntry.ImagePath))
        {
            var imagePath = string.Format("TutorialScreens/{0}", dialogEntry.ImagePath);
            DialogImage.texture = AssetLoader.LoadAsset<Texture>(imagePath);
            DialogImage.enabled = true;
        }
        else
        {
            DialogImage.enabled = false;
        }

        // The open tween plays only from hidden, so consecutive dialogs just swap their text and
        // image.
        if (!IsDialogVisible)
        {
            DialogTextTweener.gameObject.SetActive(true);
            DialogTextTweener.PlayForward();
            IsDialogVisible = true;
        }
    }

    public void HideDialog()
    {
        if(IsDialogVisible)
        {
            StartCoroutine(HideDialog_IE());
        }
    }

    public void DisplayInputCache()
    {
        if(!IsInputCacheVisible)
        {
            InputCacheTweener.gameObject.SetActive(true);
            InputCacheTweener.PlayForward();
            IsInputCacheVisible = true;
        }
    }

    public void HideInputCache()
    {
        if(IsInputCacheVisible)
        {
            StartCoroutine(HideInputCache_IE());
        }
    }

    /// <summary>
    /// The flag clears before the fade-out wait, so a DisplayDialog during the wait keeps the
    /// object active.
    /// </summary>
    IEnumerator HideDialog_IE()
    {
        DialogTextTweener.PlayReverse();
        IsDialogVisible = false;

        yield return new WaitForSeconds(DialogTextTweener.duration);

        if(!IsDialogVisible)
        {
            DialogTextTweener.gameObject.SetActive(false);
        }
    }

    IEnumerator HideInputCache_IE()
    {
        InputCacheTweener.PlayReverse();
        IsInputCacheVisible = false;

        // Counts unscaled time so the fade-out completes even while the time scale is zero.
        float currTimer = 0.0f;
        while(currTimer < InputCacheTweener.duration)
        {
            currTimer += Time.unscaledDeltaTime;
            yield return 0;
        }

        if(!IsInputCacheVisible)
        {
            InputCacheTweener.gameObject.SetActive(false);
        }
    }

    bool waitForAnyTap = false;
    IEnumerator WaitForDialogTap_IE()
    {
        // wait a little, so unintentional tap are skipped
        float currTimer = 0.2f;
        while(currTimer > 0.0f)
        {
            currTimer -= Time.unscaledDeltaTime;
            yield return 0;
        }

        // Set only after the delay, so a tap in the first 0.2 seconds clears a flag that is then
        // set again, and that tap is ignored.
        waitForAnyTap = true;
        while (waitForAnyTap)
        {
            yield return 0;
        }


        // play a SE
        SoundManager.PlaySE("Sounds/SE/1");
    }

    public void OnTap_DialogButton()
    {
        waitForAnyTap = false;
    }

    public bool IsInExplanation { get; private set; }

    /// <summary>
    /// Freezes time, shows each dialog until it is tapped, hides the dialog, then sets the time
    /// scale to 1. IsInExplanation blocks new explanations and tap waits in the meantime.
    /// </summary>
    IEnumerator DoExplanation_IE(List<BattleTutorialDialog> locKeys)
    {
        IsInExplanation = true;

        if (ASingleton<TimeManager>.HasInstance())
        {
            SimpleSingleton<TimeManager>.GetInstance.SetTimeScale(0.0f);
        }

        for (var i = 0; i < locKeys.Count; ++i)
        {
            SimpleSingleton<TutorialUIController>.GetInstance.DisplayDialog(locKeys[i]);
            yield return StartCoroutine(WaitForDialogTap_IE());
        }

        SimpleSingleton<TutorialUIController>.GetInstance.HideDialog();

        if (ASingleton<TimeManager>.HasInstance())
        {
            SimpleSingleton<TimeManager>.GetInstance.SetTimeScale(1.0f);
        }

        IsInExplanation = false;
        yield break;
    }

    /// <summary>
    /// Returns the coroutine to yield on, or null when an explanation is already running, in which
    /// case the list is dropped.
    /// </summary>
    public Coroutine DoExplanation(List<BattleTutorialDialog> dialogList)
    {
        if(!IsInExplanation)
        {
            return StartCoroutine(DoExplanation_IE(dialogList));
        }
        return null;
    }

    /// <summary>
    /// Places the tap icon at the top centre of a RectTransform target, or at the position of any
    /// other transform.
    /// </summary>
    void SetTapIconPosition(Transform transformTarget)
    {
        if(transformTarget == null)
        {
            return;
        }

        Vector3 tapPosition = transformTarget.position;

        Vector3 vectorOffset = Vector3.zero;
        RectTransform targetRectTransform = transformTarget.GetComponent<RectTransform>();
        if(targetRectTransform != null)
        {
            float width = targetRectTransform.rect.width;
            float height = targetRectTransform.rect.height;
            float pivotX = targetRectTransform.pivot.x;
            float pivotY = targetRectTransform.pivot.y;
            // Offset from the pivot to the rect centre, then up half the height to the top edge;
            // for example, width 200, height 100 and pivot (0,0) give (100,50), then (100,100).
            Vector3 localOff = new Vector3
                (
                  -Mathf.Lerp(-width / 2, width / 2, pivotX), 
				  -Mathf.Lerp(-height / 2, height / 2, pivotY), 
                  0
                );
            localOff.y += height/2;
			//Don't display above the middle of the screen
            if((TapIcon.InverseTransformVector(tapPosition) + localOff).y >= 260)
            {
                // Moves the icon below the target by the whole target height plus the icon height,
                // and shows the up arrow.
                localOff.y -= height + ((RectTransform)TapIcon.transform).rect.height;
                TapIcon_ArrowUp.gameObject.SetActive(true);
                TapIcon_ArrowDown.gameObject.SetActive(false);
            }
            else
            {
                TapIcon_ArrowUp.gameObject.SetActive(false);
                TapIcon_ArrowDown.gameObject.SetActive(true);
            }
            // The offset is in the icon's local units, so it is converted to world space before it
            // is added.
            vectorOffset = TapIcon.TransformVector(localOff);
        }
            

            TapIcon.transform.position = tapPosition + vectorOffset;
        
    }

    /// <summary>
    /// Reuses or adds a Canvas and a GraphicRaycaster on the target so that it draws above the
    /// overlay and still receives UI raycasts; a tutorial order of 10 gives 510.
    /// </summary>
    public Canvas SetTransformInForeground(Transform transformTarget)
    {
        Canvas canvas = transformTarget.GetComponent<Canvas>();
        if(canvas == null)
        {
            canvas = transformTarget.gameObject.AddComponent<Canvas>();
        }

        GraphicRaycaster raycaster = transformTarget.GetComponent<GraphicRaycaster>();
        if(raycaster == null)
        {
            raycaster = transformTarget.gameObject.AddComponent<GraphicRaycaster>();
        }

        canvas.overrideSorting = true;
        canvas.sortingOrder = TutorialCanvas.sortingOrder + TargetSortingOrderOffset;
        return canvas;
    }

    /// <summary>
    /// Called every frame while waiting, turning override sorting back on if it was cleared.
    /// </summary>
    public void UpdateForegroundCanvas(Canvas canvas)
    {
        if(canvas != null)
        {
            if(!canvas.overrideSorting)
            {
                canvas.overrideSorting = true;
            }
        }
    }

    public void UnsetCanvasFromForeground(Canvas canvas, bool destroy)
    {
        if(canvas != null)
        {
            bool wasActive = canvas.gameObject.activeSelf;
            canvas.gameObject.SetActive(true); // we must enable the game object for override sorting to work
            canvas.overrideSorting = false;
            canvas.gameObject.SetActive(wasActive);

            // Components added by SetTransformInForeground are kept unless destroy is set.
            if(destroy)
            {
                GraphicRaycaster raycaster = canvas.gameObject.GetComponent<GraphicRaycaster>();
                if(raycaster != null)
                {
                    Destroy(raycaster);
                }

                Destroy(canvas);
            }
        }
    }

    float timeScaleTarget = 0.0f;
    bool waitSpecificTap = false;
    /// <summary>
    /// Saves the TimeManager target scale before pausing. ValidTap may replace it, and whatever
    /// timeScaleTarget holds at the end is restored.
    /// </summary>
    IEnumerator WaitForTap_IE(Transform transformTarget, bool displayTapIcon)
    {
        RefreshTutorialCanvas(transformTarget);

        if(ASingleton<TimeManager>.HasInstance())
        {
            timeScaleTarget = SimpleSingleton<TimeManager>.GetInstance.TargetTimeScale;
            SimpleSingleton<TimeManager>.GetInstance.SetTimeScale(0.0f);
        }

        SimpleSingleton<TutorialUIController>.GetInstance.DisplayInputCache();

        // Move target to foreground
        Canvas canvas = SetTransformInForeground(transformTarget);

        if(displayTapIcon)
        {
            SetTapIconPosition(transformTarget);
            TapIcon.gameObject.SetActive(true);
        }

        waitSpecificTap = true;
        while(waitSpecificTap)
        {
            UpdateForegroundCanvas(canvas);

            if(displayTapIcon)
            {
                // Repositioned every frame so the icon follows a moving target, and hidden while
                // the target is inactive in the hierarchy.
                SetTapIconPosition(transformTarget);

                if(transformTarget != null)
                {
                    TapIcon.gameObject.SetActive(transformTarget.gameObject.activeInHierarchy);
                }
            }

            yield return 0;
        }

        TapIcon.gameObject.SetActive(false);

        SimpleSingleton<TutorialUIController>.GetInstance.HideInputCache();

        // Reset interface do layout
        UnsetCanvasFromForeground(canvas, false);

        if(ASingleton<TimeManager>.HasInstance())
        {
            SimpleSingleton<TimeManager>.GetInstance.SetTimeScale(timeScaleTarget);
        }

        yield break;
    }

    public Coroutine DoWaitForTap(Transform transformTarget)
    {
        return DoWaitForTap(transformTarget, true);
    }

    public Coroutine DoWaitForTap(Transform transformTarget, bool displayTapIcon)
    {
        if(!IsInExplanation)
        {
            return StartCoroutine(WaitForTap_IE(transformTarget, displayTapIcon));
        }
        return null;
    }

    /// <summary>
    /// Ends the current tap wait; targetTimeScale becomes the scale restored when the wait
    /// finishes.
    /// </summary>
    public void ValidTap(float targetTimeScale)
    {
        waitSpecificTap = false;
        timeScaleTarget = targetTimeScale;
    }

    public void CloseAll()
    {
        HideInputCache();
        HideDialog();
    }
}
