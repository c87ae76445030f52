/*
 * Switches scenes behind a screen fade and keeps a ready flag false until every registered loading
 * lock is released. LoadLevel waits for existing locks, fades the screen to opaque, opens the
 * loading dialog, stores the target in NextScene, and loads either the target or the intermediate
 * LoadingScene. After Awake and after each scene load, waitLoadingLocks clears IsReady and waits
 * for the lock list to empty. It then closes the loading dialog, fades the screen back and sets
 * IsReady.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// 씬 로딩 관리.
/// </summary>
public class WorldLoader : MonoSingleton<WorldLoader>
{
    #region Members

    public static string NextScene { get; private set; }
    public int LoadingLockCount { get { return LockOwners.Count; } }
    public bool IsReady { get; private set; }

    bool isWaitingLock = false;
    /// <summary>
    /// An owner may appear more than once; each Add needs its own Release, and LoadingLockCount
    /// counts entries, not distinct owners.
    /// </summary>
    List<MonoBehaviour> LockOwners = new List<MonoBehaviour>();

    #endregion

    protected override void Awake()
    {
        base.Awake();

        if (IsMarkedForDestroy)
            return;

        StartCoroutine(waitLoadingLocks());
    }

    /// <summary>
    /// Avoids starting a second wait while one from Awake or an earlier load still runs.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (!isWaitingLock)
            StartCoroutine(waitLoadingLocks());
    }

    public static void LoadLevel(string sceneName, bool useLoadingScene)
    {
        WorldLoader.GetInstance.executeLoadLevel(sceneName, useLoadingScene);
    }
    public static void LoadLevel(string sceneName)
    {
        LoadLevel(sceneName, false);
    }

    public void ForceNotReady()
    {
        WorldLoader_Log("set NOT READY !");
        IsReady = false;
    }

    void SetReady()
    {
        WorldLoader_Log("set READY !");
        IsReady = true;
    }

    void executeLoadLevel(string sceneName, bool useLoadingScene)
    {
        StartCoroutine(loadLevel_IE(sceneName, useLoadingScene));
    }

    IEnumerator loadLevel_IE(string sceneName, bool useLoadingScene)
    {
        while (LoadingLockCount > 0)
        {
            // Owners destroyed without releasing compare equal to null under Unity's object
            // equality, and are pruned here so they cannot hold the load forever.
            LockOwners.RemoveAll(x => x == null);

            yield return 0;
        }

        NextScene = sceneName;
        ForceNotReady();

        // Waits for the fade to opaque to finish before loading, so the scene swaps while the
        // screen is covered.
        yield return ScreenTransition.GetInstance.LaunchTransition(true, ScreenTransition.DefaultFadeDelay);

        if (!useLoadingScene)
        {
            DialogManager.OpenDialog_Loading();
            SceneManager.LoadScene(sceneName);
        }
        else
        {
            DialogManager.OpenDialog_Loading();
            SceneManager.LoadScene("LoadingScene");
        }
    }

    IEnumerator waitLoadingLocks()
    {
        isWaitingLock = true;
        ForceNotReady();
        // Locks added during this one physics step still hold back IsReady.
        yield return new WaitForFixedUpdate();  //한 틱 쉬고

        while (LoadingLockCount > 0)
        {
            LockOwners.RemoveAll(x => x == null);

            yield return 0;
        }

        // In LoadingScene the dialog stays open. A transition already running, such as the fade of
        // a further load, is left alone rather than reversed.
        if (SceneManager.GetActiveScene().name != "LoadingScene")
            DialogManager.CloseDialog_Loading();
        if (!ScreenTransition.GetInstance.IsInTransition)
            ScreenTransition.GetInstance.LaunchTransition(false, ScreenTransition.DefaultFadeDelay);

        SetReady();
        isWaitingLock = false;
    }

    #region Loading Lock

    public void AddLoadingLock(MonoBehaviour from)
    {
        WorldLoader_Log("add loading lock from : " + from.name);
        LockOwners.Add(from);
    }

    public void ReleaseLoadingLock(MonoBehaviour from)
    {
        WorldLoader_Log("release loading lock from : " + from.name);
        LockOwners.Remove(from);
    }

    public bool HasLoadingLock(MonoBehaviour from)
    {
        return HasLoadingLock(from, false);
    }

    /// <summary>
    /// TrueForAll on an empty list returns true, so with no locks at all the exclusive check passes
    /// for any caller.
    /// </summary>
    public bool HasLoadingLock(MonoBehaviour from, bool exclusive)
    {
        //exclusive면 내가 유일한 락
        if (exclusive && LockOwners.TrueForAll(x => x == from))
            return true;

        if (!exclusive && LockOwners.Contains(from))
            return true; //아니면 내 락이 하나라도

        return false;
    }

    #endregion

    #region Logging

    void WorldLoader_Log(string log)
    {
    }

    #endregion
}
