using UnityEngine;

/// <summary> API settings: offline mode (the debug API watcher's switch) plays on dummy data instead of the server. </summary>
public static class ApiSetting
{
    public const string OffLineModePrefKey = "OffLineModePrefKey";

    public static bool IsOffLineMode()
    {
        return PlayerPrefs.GetInt(OffLineModePrefKey, 0) == 1;
    }
}
