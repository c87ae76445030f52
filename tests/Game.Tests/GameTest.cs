using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Each test: a fresh server stand-in, a fresh data folder and world, the host's scene table.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly GameServer.GameServer Server;
    /// <summary>
    /// One folder per test, so nothing written by one test is read by another.
    /// </summary>
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Directory.CreateDirectory(dataPath);
        Application.SetDataPath(dataPath);
        EngineLoop.Reset();
        Server = new GameServer.GameServer();
        Server.Start();
        GameHost.Setup(Server.Url);
    }

    protected static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    /// <summary>Runs frames until the condition holds; fails the test when it never does.</summary>
    protected static void RunUntil(Func<bool> condition, int maxFrames = 900)
    {
        // The scene name tells where a wait got stuck. 900 frames unless a longer budget is
        // passed.
        if (!EngineLoop.RunUntil(condition, maxFrames)) throw new TimeoutException("condition not met in " + maxFrames + " frames, scene " + ActiveScene);
    }

    /// <summary>Loads a scene the way the host does and runs until it is active.</summary>
    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        RunUntil(() => ActiveScene == scene);
        // Five frames more, so the new scene's objects have run before the test touches them.
        EngineLoop.Run(5);
    }

    /// <summary>The menu of that type once it is open and its transition over.</summary>
    protected static T Current<T>() where T : AMenu
    {
        // A tap during a transition is ignored, so the menu is returned only once the transition
        // has ended.
        RunUntil(() => MenuManager.GetInstance.CurrentMenu is T && !MenuManager.GetInstance.IsInTransition);
        return (T)MenuManager.GetInstance.CurrentMenu;
    }

    /// <summary>Taps the menu's first shown entry whose data matches, once there is one.</summary>
    protected static void Tap<T>(ADataMenu<T> menu, Func<T, bool> which) where T : class
    {
        // The same test for the wait and the pick. Entries with no data yet are skipped.
        RunUntil(() => menu.Entries.Any(e => e.gameObject.activeSelf && e.EntryData != null && which(e.EntryData)));
        menu.Entries.First(e => e.gameObject.activeSelf && e.EntryData != null && which(e.EntryData)).OnTap();
    }

    /// <summary>A returning player (the seed account, tutorial done) boots into MainScene.</summary>
    protected static PortalController ReachPortal()
    {
        // Stored before TopScene, so Start logs in as the seed account.
        ObscuredPrefs.SetString("uuid", "seed-uuid-0001");
        ObscuredPrefs.SetString("password", "seed-password-0001");
        Load("TopScene");
        Find<TopSceneController>().OnTap_Start();
        RunUntil(() => ActiveScene == "MainScene");
        EngineLoop.Run(30);
        return Find<PortalController>();
    }

    public void Dispose()
    {
        // the last menu transition ends first: the game's transitions are static and would wait on a tween of a destroyed world
        EngineLoop.RunUntil(() => !MenuManager.HasInstance() || !MenuManager.GetInstance.IsInTransition, 60);
        EngineLoop.Reset();
        Server.Stop();
        // A folder that cannot be deleted is left behind rather than failing the test.
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
