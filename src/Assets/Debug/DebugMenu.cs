/*
 * Runs only in debug builds, where it keeps a single persistent instance that pages through a
 * fixed list of watcher panels and draws the current one with immediate-mode GUI. Holding a press
 * in a corner region shows or hides the menu, and keys F2 to F4 set the time scale. While the menu
 * is shown, Update forwards per-frame work to the current watcher only. OnGUI scales the layout,
 * draws the PREV and NEXT buttons and then lets the watcher draw itself.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class DebugMenu : MonoBehaviour
{
    public const float NativeScreenWidth = 710.0f;
	public const float NativeScreenHeight = 400.0f;

    public const float NativeScreenPortraitWidth = 400.0f;
    public const float NativeScreenPortraitHeight = 710.0f;

	public const float GUIWidthRatio = 0.4f;
    public const float TimeBeforeDisplay = 0.5f;
    public const float LongClickMaxDist = 25;

    public const float MinNavButtonHeight = 50;

    static DebugMenu	_instance = null;

	/// <summary>
	/// Looks for an existing component in the scene first, and only creates a new GameObject when
	/// none is found.
	/// </summary>
	public static DebugMenu	Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<DebugMenu>();
				if (_instance == null)
				{
					GameObject debugMenuGO = new GameObject("Generated DebugMenu");
					_instance = debugMenuGO.AddComponent<DebugMenu>();
				}
			}
			return _instance;
		}
	}

    public bool IsDisplayed { get; private set; }

    /// <summary>
    /// Starts as fractions of the screen and becomes pixels in Awake. Mouse coordinates start at
    /// the bottom left, so on a 1000x800 screen it becomes (0, 600, 250, 200), the top-left corner.
    /// </summary>
    public Rect InvisibleButtonPos = new Rect(0, 0.75f, 0.25f, 0.25f);

    public DebugValuesWatcher ValuesWatcher
    {
        get { return valuesWatcher; }
    }
    DebugValuesWatcher valuesWatcher = new DebugValuesWatcher();
    
    /// <summary>
    /// Filled in Start in a fixed order, and currentViewer indexes into it.
    /// </summary>
    List<ADebugWatcher>    Viewers = new List<ADebugWatcher>();

	[HideInInspector]public GUIStyle TitleStyle = new GUIStyle();

    int currentViewer = 0;

    /// <summary>
    /// These three fields track one long press from the frame it starts until it toggles or is
    /// cancelled.
    /// </summary>
    float switchTimer = 0;
    bool trySwitchDisplay = false;
    Vector3 initMousePosition = Vector3.zero;
    
    void Awake()
    {
        if (!Debug.isDebugBuild)
        {
            Destroy(gameObject);
            return;
        }

        // The first instance is kept across scene loads, and any later duplicate destroys its own
        // GameObject.
        if (_instance == null || _instance == this)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

		TitleStyle.fontStyle = FontStyle.Bold;
		TitleStyle.normal.textColor = Color.white;

        // The scaling happens only once, so the region does not follow later resolution changes.
        InvisibleButtonPos.width *= Screen.width;
        InvisibleButtonPos.x *= Screen.width;

        InvisibleButtonPos.height *= Screen.height;
        InvisibleButtonPos.y *= Screen.height;
    }
    
    void Start()
    {
        Viewers.Add(new GeneralInfosWatcher());
        Viewers.Add(new TextureInfosWatcher());
        Viewers.Add(new AssetBundleWatcher());
        Viewers.Add(valuesWatcher);
        Viewers.Add(new LandanoWatcher());
        Viewers.Add(new ConsoleWatcher());
        Viewers.Add(new ApiNetworkWatcher());
        Viewers.Add(new AdminToolWatcher());
    }
    
    /// <summary>
    /// Calls OnEndDisplay on the current watcher and OnBeginDisplay on the next one, wrapping from
    /// the last index back to zero.
    /// </summary>
    void goToNextMenu()
    {
        Viewers[currentViewer].OnEndDisplay();
        currentViewer++;
        if (currentViewer >= Viewers.Count)
        {
            currentViewer = 0;
        }
        Viewers[currentViewer].OnBeginDisplay();
    }
    
    void goToPreviousMenu()
    {
        Viewers[currentViewer].OnEndDisplay();
        currentViewer--;
        if (currentViewer < 0)
        {
            currentViewer = Viewers.Count - 1;
        }
        Viewers[currentViewer].OnBeginDisplay();
    }

    void updateSwitchDisplayed()
    {
        // The press has to start inside the region, but the finger may then drift up to
        // LongClickMaxDist pixels while holding.
        if (Input.GetMouseButtonDown(0) && InvisibleButtonPos.Contains(Input.mousePosition))
        {
            trySwitchDisplay = true;
            initMousePosition = Input.mousePosition;
        }
        
        if (trySwitchDisplay && Input.GetMouseButton(0))
        {
            // Check if have moved to much
            if ((initMousePosition - Input.mousePosition).sqrMagnitude > LongClickMaxDist * LongClickMaxDist)
            {
                trySwitchDisplay = false;
            }

            // Uses unscaled time, so the 0.5 second hold stays the same when F2 to F4 change
            // Time.timeScale.
            switchTimer += Time.unscaledDeltaTime;
            if (switchTimer > TimeBeforeDisplay)
            {
                switchTimer = 0;
                trySwitchDisplay = false;
                // Holding again in the region hides the menu and calls OnEndDisplay on the current
                // watcher.
                IsDisplayed = !IsDisplayed;
                if (IsDisplayed)
                {
                    Viewers[currentViewer].OnBeginDisplay();
                }
                else
                {
                    Viewers[currentViewer].OnEndDisplay();
                }

            }
        }
        else
        {
            switchTimer = 0;
        }
    }

	void Update()
	{
		// F4 speeds the game up five times, F3 restores normal speed and F2 halves it.
		if (Input.GetKeyDown(KeyCode.F4))
		{
			Time.timeScale = 5.0f;
		}

		if (Input.GetKeyDown(KeyCode.F3))
		{
			Time.timeScale = 1.0f;
		}

		if (Input.GetKeyDown(KeyCode.F2))
		{
			Time.timeScale = 0.5f;
		}

        updateSwitchDisplayed();

        if (IsDisplayed)
        {
            Viewers[currentViewer].Update();
        }
	}
    
    void OnGUI()
    {
        if (IsDisplayed)
        {
            // Scales from a 710x400 or 400x710 reference. For example, a 1420x800 landscape screen
            // gives a factor of 2 on both axes.
            bool isPortrait = Screen.width < Screen.height;
            float guiWidthRatio = Screen.width / (isPortrait? NativeScreenPortraitWidth : NativeScreenWidth); 
            float guiHeightRatio = Screen.height / (isPortrait? NativeScreenPortraitHeight : NativeScreenHeight); 

            // Resize GUI to proper resolution-independent values
            GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(guiWidthRatio, guiHeightRatio, 1)); 
            
            // 284 is GUIWidthRatio times NativeScreenWidth, so the panel covers 40% of the
            // reference width before scaling.
            GUILayout.BeginArea(new Rect(0, 0, 284, 400));
            GUILayout.BeginHorizontal();
            
            bool pressed = GUILayout.Button("PREV",  GUILayout.MinHeight(MinNavButtonHeight));
            if (pressed)
            {
                goToPreviousMenu();
            }

            pressed = GUILayout.Button("NEXT", GUILayout.MinHeight(MinNavButtonHeight));
            if (pressed)
            {
                goToNextMenu();
            }

            GUILayout.EndHorizontal();

            Viewers[currentViewer].OnDisplay();

            GUILayout.EndArea();
        }
    }

    // Helper functions
	public static string GetStringForMemorySize(uint memorySize)
	{
		// Uses powers of 1000 with integer division, so 1,500,000 shows as "1 Mbytes" and the uint
		// maximum shows as "4 Gbytes".
		if (memorySize < 1000)
			return (memorySize / 1).ToString() + " bytes";

		if (memorySize < 1000000)
			return (memorySize / 1000).ToString() + " Kbytes";

		if (memorySize < 1000000000)
			return (memorySize / 1000000).ToString() + " Mbytes";

		return (memorySize / 1000000000).ToString() + " Gbytes";
	}

}

/// <summary>
/// Subclasses must implement Update and OnDisplay, while the begin and end hooks do nothing unless
/// overridden.
/// </summary>
public abstract class	ADebugWatcher
{
    public virtual void OnBeginDisplay() { }
    public virtual void OnEndDisplay() { }

    public abstract void OnDisplay();
    public abstract void Update();
}
