using UnityEngine;

/// <summary>
/// Base constants
/// </summary>
public static class BaseConstants
{
    /// <summary>
    /// FPS
    /// </summary>
    public const int TargetFPS = 30;

    /// <summary>
    /// Scene for loading, used to check loading phase
    /// </summary>
    public const string Scene_Loading = "LoadingScene";

    /// <summary>
    /// Scene for resetting the app.
    /// </summary>
    public const string Scene_Reset = "ResetScene";

    /// <summary>
    /// Prefab path for Base
    /// </summary>
    public const string Prefab_BaseContainer = "Base/BaseContainer";

    /// <summary>
    /// Prefab path for debug menu
    /// </summary>
    public const string Prefab_DebugMenu = "Base/DebugMenuPrefab";

    /// <summary>
    /// Prefab path for transition UI
    /// </summary>
    public const string Prefab_ScreenTransitionUI = "Base/ScreenTransitionPrefab";
}
