using System;

/// <summary>
/// Build and server configuration. The server URL is a setting: read from the environment variable GAME_SERVER_URL
/// (the host or a test may also set it); every address the game fetches from is built on it (see GameURL).
/// </summary>
public static class GameConfig
{
    /// <summary> Server environment; version/check answers it as a number (0 Invalid ... 4 Production). </summary>
    public enum EnvTypes
    {
        Invalid = 0,
        Develop = 1,
        Staging = 2,
        Review = 3,
        Production = 4,
    }

    public const string ServerURLVariable = "GAME_SERVER_URL";

    public const EnvTypes DefaultEnv = EnvTypes.Production;

    public static EnvTypes Env = DefaultEnv;

    private static string serverURL = null;

    /// <summary> Base URL of the game server, ending with '/' (empty when unset). Setting null reads GAME_SERVER_URL again. </summary>
    public static string ServerURL
    {
        get
        {
            if (serverURL == null)
            {
                serverURL = Normalize(Environment.GetEnvironmentVariable(ServerURLVariable));
            }
            return serverURL;
        }
        set
        {
            serverURL = (value == null) ? null : Normalize(value);
        }
    }

    private static string Normalize(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return string.Empty;
        }
        url = url.Trim();
        return url.EndsWith("/") ? url : url + "/";
    }

    public static void ResetEnv()
    {
        Env = DefaultEnv;
    }

    /// <summary> The page where a new version of the app is offered. </summary>
    public static string GetAppURL()
    {
        return ServerURL + "page/app";
    }
}
