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

    // What each scene holds: its controller and the objects the code finds in it, each by its path in the scene
    // ("Canvas/PortalController"; "Name:Type" where the object's name is not its type's).
    public static readonly string[][] Scenes =
    {
        new[] { "OpeningScene", "OpeningSceneController" },
        new[] { "TopScene", "TopSceneController", "TopSupportMenu",
            // J22: the support menu's migration menu (apply a code on a fresh install)
            "TopMigrationMenu:UserMigrationMenu" },
        new[] { "LoadApiScene", "LoadApiSceneController", "ApiDataController", "UserDialogManager", "UserTopDialog", "UserNewDialog", "UserMigrateDialog", "UserAgreementDialog" },
        new[] { "AssetBundleDownloadScene", "AssetBundleDownloadSceneController" },
        new[] { "TutorialScene", "TutorialSceneController" },
        new[] { "MainScene", "MainSceneController", "Canvas", "Canvas/PortalController", "Canvas/PortalMenu", "Canvas/UserInfosUIController", "Canvas/UserExpUIController", "Canvas/StaminaUIController", "Canvas/LoginBonusController", "Canvas/NoticeController",
            // the menus PortalController's fields name
            "Canvas/ChapterMenu:QuestAreaMenu", "Canvas/QuestStageMenu", "Canvas/SpecialStageMenu:QuestStageMenu", "Canvas/QuestScenariaMenu:QuestScenarioMenu", "Canvas/PresentMenu:PresentPageController",
            "Canvas/MissionMenu:AchievementMenuController", "Canvas/MenuMenu:HelpMenuController", "Canvas/ShopMenu", "Canvas/GachaMenu", "Canvas/CharacterList:CharacterMenu", "Canvas/FriendMenu", "Canvas/OtherMenu", "Canvas/SupportMenu",
            "Canvas/InfoGemMenu", "Canvas/MigrationMenu", "Canvas/AboutMigrationMenu", "Canvas/PublishMenu", "Canvas/MigrationCodeMenu", "Canvas/UserMigrationMenu", "Canvas/FriendSearchMenu", "Canvas/FriendListMenu",
            // the character tab's list
            "Canvas/CharacterListMenu" },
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
            SceneManager.Register(scene[0], scene.Skip(1).Concat(BaseContainer)
                .Select(path => new KeyValuePair<string, Type>(path.Split(':')[0], FindType(path.Substring(path.LastIndexOfAny(new[] { '/', ':' }) + 1))))
                .Where(e => e.Value != null).ToArray());
        SceneManager.sceneLoaded -= FillLists;
        SceneManager.sceneLoaded += FillLists;
        // J22: the menus' fade curve (prefab AnimationCurveContainer), 0 to 1, without which an Alpha transition ends unseen
        Resources.Load<GameObject>("AnimationCurveContainer").GetComponent<AnimationCurveContainer>().DefaultCurve.keys = AnimationCurve.Linear(0f, 0f, 1f, 1f).keys;
        Animator.AnimationEvents.Clear();
        foreach (var e in AnimationEvents) Animator.AnimationEvents[e.Key] = e.Value;
    }

    /// <summary>The lists and arrays the scenes' objects and prefabs hold, which the placeholders leave empty:
    /// the menus the portal loads ahead (those with loading to do), a gacha entry's two price buttons.</summary>
    static void FillLists(Scene scene, LoadSceneMode mode)
    {
        var portal = UnityEngine.Object.FindObjectOfType<PortalController>();
        if (portal == null) return;
        portal.MenusToPreLoad.AddRange(new[] { portal.GachaMenu, portal.PresentMenu, portal.MissionMenu, (portal.CharacterList as CharacterMenu)?.CharacterList }.OfType<MenuEntry>());
        var gachaEntry = ((GachaMenu)portal.GachaMenu).GachaEntryPrefab;
        gachaEntry.PriceEntryElements = Enumerable.Range(1, 2).Select(i => new GachaEntry.PriceEntryElement { PriceEntryButton = Child<Button>(gachaEntry, "PriceButton" + i), PriceEntryText = Child<Text>(gachaEntry, "PriceText" + i) }).ToArray();
    }

    static T Child<T>(Component owner, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(owner.transform, false);
        return go.AddComponent<T>();
    }

    static Type FindType(string name)
    {
        return Game.GetTypes().FirstOrDefault(t => t.Name == name) ?? typeof(Canvas).Assembly.GetType("UnityEngine." + name);
    }

    /// <summary>The active objects, roots first in the order they were made, each followed by its children in sibling order.</summary>
    static IEnumerable<GameObject> Hierarchy(Transform t = null)
    {
        var level = t == null ? UnityEngine.Object.FindObjectsOfType<Transform>().Where(r => r.parent == null)
                              : Enumerable.Range(0, t.childCount).Select(t.GetChild);
        foreach (var child in level.Where(c => c.gameObject.activeInHierarchy))
        {
            yield return child.gameObject;
            foreach (var g in Hierarchy(child)) yield return g;
        }
    }

    /// <summary>"Kind" or "Kind#n" (the n-th, from 1): the active component of that type, or the active object of that name.</summary>
    static T Nth<T>(string kind, Func<GameObject, string, T> match) where T : class
    {
        int hash = kind.IndexOf('#');
        int n = hash < 0 ? 1 : int.Parse(kind.Substring(hash + 1));
        var found = Hierarchy().Select(g => match(g, hash < 0 ? kind : kind.Substring(0, hash))).Where(x => x != null).Skip(n - 1).FirstOrDefault();
        if (found == null) throw new ArgumentException("no " + kind + " in the scene");
        return found;
    }

    static Component Find(string componentName)
    {
        var type = FindType(componentName.Split('#')[0]);
        if (type == null) throw new ArgumentException("no component " + componentName);
        return Nth(componentName, (g, k) => g.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType));
    }

    /// <summary>Under a see-through CanvasGroup (alpha 0), as menus hide themselves.</summary>
    static bool Hidden(Transform t)
    {
        var group = t.GetComponent<CanvasGroup>();
        return group != null && group.alpha <= 0f || t.parent != null && Hidden(t.parent);
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>One typed line: "tap C.M", "click Name", "show [Name]", "type C.F text" or "frames N".</summary>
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
            case "click":
            {
                var button = Nth(parts[1], (g, k) => g.name == k ? g.GetComponent<Button>() : null);
                button.onClick.Invoke();
                break;
            }
            case "show":
            {
                var under = parts.Length > 1 ? Nth(parts[1], (g, k) => g.name == k || g.GetComponents<Component>().Any(c => c.GetType().Name == k) ? g : null) : null;
                foreach (var g in under == null ? Hierarchy() : new[] { under }.Concat(Hierarchy(under.transform)))
                    foreach (var text in g.GetComponents<Text>().Where(x => x.enabled && !string.IsNullOrEmpty(x.text) && !Hidden(g.transform)))
                        Console.WriteLine("[show] " + PathOf(g.transform) + ": " + text.text.Replace("\n", "\\n"));
                break;
            }
            case "type":
            {
                var target = Split(parts[1]);
                var component = Find(target[0]);
                var field = component.GetType().GetField(target[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                var input = field == null ? null : field.GetValue(component) as InputField;
                var shown = field == null ? null : field.GetValue(component) as Text; // the Text an input field shows (J22)
                if (shown != null) { shown.text = parts.Length > 2 ? parts[2] : ""; break; }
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
