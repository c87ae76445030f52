/*
 * Keeps a priority-ordered stack of tint requests for an actor's model and paints the top entry
 * onto the model renderer's material. Callers push a color and get back an ID, which they later
 * pass to RemoveColor; flashes do both on their own after a short unscaled delay. A
 * default-priority base color sits low in the stack and is replaced through SetDefaultColor. The
 * renderer is found only once the model loader reports the model, so colors pushed before that are
 * kept and shown at the first refresh afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActorColorController : MonoBehaviour
{
    public enum ColorPriorities
    {
        Default = 0,
        Damage,
        Heal,
        Skill,
    }

    /// <summary>
    /// One tint request. ID is unique per controller because currentID only increases, and Priority
    /// decides where the entry sits in ColorList.
    /// </summary>
    struct ColorProcess
    {
        public int ID;
        public ColorPriorities Priority;
        public Color Color1;
        public Color Color2;
        public bool IsTween;
        public float TotalTime;
        public float LerpTime;
        public float currLerpTime;

        public static ColorProcess GenerateDefaultProcess()
        {
            ColorProcess defaultProcess = new ColorProcess();
            defaultProcess.ID = 0;
            defaultProcess.Priority = ColorPriorities.Default;
            defaultProcess.Color1 = Color.white;
            defaultProcess.Color2 = Color.white;
            defaultProcess.IsTween = false;
            defaultProcess.TotalTime = 0f;
            defaultProcess.LerpTime = 0f;
            defaultProcess.currLerpTime = 0f;
            return defaultProcess;
        }
    }

    private const float BlinkTime = 0.15f;

    private ActorController actorController;

    public float AlphaValue { get; private set; }

    /// <summary>
    /// Sorted by ascending priority, with the newest entry last among equal priorities; the last
    /// element is the visible color.
    /// </summary>
    private List<ColorProcess> ColorList = new List<ColorProcess>();
    private int currentID = 0;
    /// <summary>
    /// -1 means no default entry has been pushed yet.
    /// </summary>
    private int defaultColorID = -1;

    private Renderer targetRenderer;

    public Color DefaultColor { get; set; }
    
    private void Awake()
    {
        DefaultColor = Color.white;
        actorController = GetComponent<ActorController>();
        AlphaValue = 1f;
    }

    private void Start()
    {
        // Subscribing before checking IsModelLoaded picks up the renderer whether the load
        // finishes later or has already finished.
        actorController.ModelLoader.OnModelLoaded += OnModelLoaded;

        if (actorController.ModelLoader.IsModelLoaded)
        {
            OnModelLoaded(actorController.ModelLoader.ModelInfos);
        }
    }

    private void OnModelLoaded(EntityModelInfos modelInfos)
    {
        if (modelInfos.skeletonRenderer != null)
        {
            targetRenderer = modelInfos.skeletonRenderer.GetComponent<Renderer>();
        }

        StartCoroutine(InitColorRefresh_IE());
    }

    private IEnumerator InitColorRefresh_IE()
    {
        // Applies the default color one frame after the model is reported.
        yield return 0;

        SetDefaultColor(DefaultColor);
    }

    public int PushColor(Color color)
    {
        return PushColor(color, ColorPriorities.Default);
    }

    public int PushColor(Color color, ColorPriorities colorPriority)
    {
        ColorProcess newProcess = ColorProcess.GenerateDefaultProcess();
        newProcess.ID = currentID;
        newProcess.Priority = colorPriority;
        ++currentID;

        newProcess.Color1 = color;

        // Find an index in the list matching our priority so that we're not lower priority in the process list
        int targetIndex = ColorList.FindLastIndex((x) => x.Priority <= colorPriority);
        // Example: with [Default#0, Damage#1], pushing Heal finds index 1 and inserts at 2, so
        // Heal shows. Pushing another Default finds index 0 and inserts at 1, leaving Damage on
        // top. An empty list gives -1 and inserts at 0.
        if (targetIndex >= 0)
        {
            ColorList.Insert(targetIndex + 1, newProcess);
        }
        else
        {
            ColorList.Insert(0, newProcess);
        }

        RefreshColor();

        return newProcess.ID;
    }

    public void SetDefaultColor(Color newDefaultColor)
    {
        DefaultColor = newDefaultColor;
        // Removing the previous default entry by ID keeps repeated calls from piling up stale base
        // colors.
        if (defaultColorID >= 0)
        {
            RemoveColor(defaultColorID);
        }
        defaultColorID = PushColor(DefaultColor);
    }

    public void RemoveColor(int colorProcessID)
    {
        int colorsCount = ColorList.Count;
        int index = ColorList.FindIndex((x) => x.ID == colorProcessID);

        // An unknown or already-removed ID leaves the list unchanged, but the color is still
        // refreshed.
        if (index >= 0 && index < colorsCount)
        {
            ColorList.RemoveAt(index);
        }

        RefreshColor();
    }

    private void SetColor(Color color)
    {
        if (targetRenderer != null)
        {
            // Alpha always comes from AlphaValue, overriding the pushed color's own alpha.
            targetRenderer.material.color = new Color(color.r, color.g, color.b, AlphaValue);
        }
    }

    [ContextMenu("Refresh color")]
    private void RefreshColor()
    {
        // With an empty list the renderer keeps its current color. The component's enabled flag
        // follows the top entry's IsTween.
        if (ColorList.Count > 0)
        {
            SetColor(ColorList[ColorList.Count - 1].Color1);
            enabled = ColorList[ColorList.Count - 1].IsTween;
        }
    }

    #region Color Process

    public void DoFlash(Color color)
    {
        StartCoroutine(ColorFlash_IE(color, ColorPriorities.Damage));
    }

    public void DoDamageColor()
    {
        StartCoroutine(ColorFlash_IE(Color.red, ColorPriorities.Damage));
    }

    public void DoHealColor()
    {
        StartCoroutine(ColorFlash_IE(Color.green, ColorPriorities.Heal));
    }

    public void SetColorAlpha(float alphaValue)
    {
        AlphaValue = alphaValue;
        RefreshColor();
    }

    private IEnumerator ColorFlash_IE(Color color, ColorPriorities colorPriority)
    {
        int colorID = PushColor(color, colorPriority);

        float currTime = 0f;

        while (currTime < BlinkTime)
        {
            // Unscaled time keeps the flash length fixed even when Time.timeScale changes.
            currTime += Time.unscaledDeltaTime;
            yield return 0;
        }

        actorController.ColorController.RemoveColor(colorID);
    }

    #endregion
}
