// The start: does Unity's part for the game (scene table, animation events, server URL, frames, typed taps).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class GameHost
{
    static readonly Assembly Game = typeof(OpeningSceneController).Assembly;

    // What each scene holds at its root: its controller and the objects the code finds in it.
    public static readonly string[][] Scenes =
    {
        new[] { "OpeningScene", "OpeningSceneController" },
        new[] { "TopScene", "TopSceneController", "TopSupportMenu" },
        new[] { "LoadApiScene", "LoadApiSceneController", "ApiDataController", "UserDialogManager", "UserTopDialog", "UserNewDialog", "UserMigrateDialog", "UserAgreementDialog" },
        new[] { "AssetBundleDownloadScene", "AssetBundleDownloadSceneController" },
        new[] { "TutorialScene", "TutorialSceneController" },
        new[] { "MainScene", "MainSceneController", "PortalController", "PortalMenu", "UserInfosUIController", "UserExpUIController", "StaminaUIController", "LoginBonusController", "NoticeController" },
        new[] { "BattleScene", "BattleSceneController" },
        new[] { "AdvScene", "AdvSceneController", "Canvas" },
        new[] { "LoadingScene", "LoadingSceneController" },
        new[] { "ResetScene", "ResetSceneController" },
        new[] { "MaintenanceScene", "MaintenanceSceneController" },
        new[] { "CharacterMotionTestScene", "CharacterMotionTestSceneController" },
    };

    // What the game's base container prefab (Base/BaseContainer) holds beside the scene and no code creates.
    static readonly string[] BaseContainer = { "GenericApiErrorHelper", "ExceptionHandler" };

    // The events the game's animation clips would carry: animator state -> (method, time in s).
    public static readonly Dictionary<string, List<AnimationEventEntry>> AnimationEvents = new Dictionary<string, List<AnimationEventEntry>>
    {
    };

    /// <summary>Points the game at its server and registers the scene table.</summary>
    public static void Setup(string serverUrl)
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
        GameConfig.ServerURL = serverUrl;
        PlayerPrefs.SetInt(AssetBundleSettings.AssetBundleURLTypePrefKey, (int)AssetBundleSettings.AssetBundleURLType.Custom);
        PlayerPrefs.SetString(AssetBundleSettings.AssetBundleURLCustomPrefKey, serverUrl + "asset_bundle/");
        PlayerPrefs.Save();
        foreach (var scene in Scenes)
            SceneManager.Register(scene[0], scene.Skip(1).Concat(BaseContainer).Select(FindType).Where(t => t != null).ToArray());
        Animator.AnimationEvents.Clear();
        foreach (var e in AnimationEvents) Animator.AnimationEvents[e.Key] = e.Value;
    }

    static Type FindType(string name)
    {
        return Game.GetTypes().FirstOrDefault(t => t.Name == name) ?? typeof(Canvas).Assembly.GetType("UnityEngine." + name);
    }

    static Component Find(string componentName)
    {
        var type = FindType(componentName);
        if (type == null) throw new ArgumentException("no component " + componentName);
        var found = UnityEngine.Object.FindObjectOfType(type) as Component;
        if (found == null) throw new ArgumentException("no " + componentName + " in the scene");
        return found;
    }

    /// <summary>One typed line: "tap C.M", "type C.F text" or "frames N".</summary>
    public static void Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;
        var parts = line.Split(new[] { ' ' }, 3);
        switch (parts[0])
        {
            case "frames":
                RunFrames(int.Parse(parts[1]));
                break;
            case "tap":
            {
                var target = Split(parts[1]);
                var component = Find(target[0]);
                var method = component.GetType().GetMethod(target[1], BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
                if (method == null) throw new ArgumentException("no public " + parts[1] + "()");
                method.Invoke(component, null);
                break;
            }
            case "type":
            {
                var target = Split(parts[1]);
                var component = Find(target[0]);
                var field = component.GetType().GetField(target[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                var input = field == null ? null : field.GetValue(component) as InputField;
                if (input == null) throw new ArgumentException("no InputField " + parts[1]);
                input.text = parts.Length > 2 ? parts[2] : "";
                input.onEndEdit.Invoke(input.text);
                break;
            }
            default:
                throw new ArgumentException("unknown command: " + line);
        }
    }

    static string scene;

    /// <summary>Runs frames until the game quits, telling each scene change.</summary>
    public static void RunFrames(int frames)
    {
        for (int i = 0; i < frames && !Application.IsQuitRequested; i++)
        {
            EngineLoop.Frame();
            var now = SceneManager.GetActiveScene().name;
            if (now != scene) Console.WriteLine("[host] scene " + (scene = now));
        }
    }

    static string[] Split(string target)
    {
        int dot = target.LastIndexOf('.');
        if (dot < 0) throw new ArgumentException("expected Component.Member: " + target);
        return new[] { target.Substring(0, dot), target.Substring(dot + 1) };
    }
}
