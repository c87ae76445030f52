/*
 * Downloads the asset bundles in steps. LaunchDownloadProcess resets the counters and starts one
 * coroutine. The coroutine checks the load setting and offline mode, fetches the name list and
 * checks every name before fetching any bundle. It then downloads the bundles one by one, writes
 * each under the bundle folder and registers it with AssetBundleManager. Finish sets IsDone, while
 * Fail only clears isRunning and raises the error event it is given, so after a failure IsDone
 * stays false and a new launch is allowed.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloads the game's asset bundles, with progress.
/// Bundles come from the bundle address: the custom URL setting (PlayerPrefs AssetBundleSettings.AssetBundleURLCustomPrefKey),
/// else GameConfig.ServerURL + "asset_bundle/". The list of bundles is GET &lt;bundle address&gt;list, a JSON array of bundle names,
/// e.g. ["characters","effects"]; each bundle is GET &lt;bundle address&gt;&lt;name&gt; and is stored as
/// &lt;persistentDataPath&gt;/AssetBundles/&lt;name&gt;, then registered in AssetBundleManager.
/// </summary>
public class AssetBundleDownloader : MonoBehaviour
{
    public const string ListFileName = "list";
    public const string BundleFolderName = "AssetBundles";

    public event Action<string> OnWWWError;
    public event Action<string> OnParseError;

    public int TotalBundle { get; private set; }
    public int DownloadedBundle { get; private set; }
    public bool IsDone { get; private set; }

    /// <summary>
    /// Blocks a second coroutine while one runs; both Finish and Fail clear it.
    /// </summary>
    private bool isRunning = false;

    public float TotalProgress
    {
        get
        {
            if (IsDone)
                return 1.0f;
            // With 3 of 4 bundles stored this gives 0.75; while TotalBundle is 0 it reads 0 until
            // IsDone makes it 1.
            return (TotalBundle > 0) ? (DownloadedBundle / (float)TotalBundle) : 0.0f;
        }
    }

    public static string GetBundleBaseURL()
    {
        string url = PlayerPrefs.GetString(AssetBundleSettings.AssetBundleURLCustomPrefKey, string.Empty);
        if (string.IsNullOrEmpty(url))
        {
            url = GameConfig.ServerURL + "asset_bundle/";
        }
        // The trailing slash lets ListFileName and bundle names be appended as they are; a custom
        // value ending in "b" becomes "b/".
        return url.EndsWith("/") ? url : url + "/";
    }

    public static string GetBundleFolder()
    {
        return Path.Combine(Application.persistentDataPath, BundleFolderName);
    }

    public void LaunchDownloadProcess()
    {
        if (isRunning)
            return;

        isRunning = true;
        IsDone = false;
        TotalBundle = 0;
        DownloadedBundle = 0;
        StartCoroutine(Download_IE());
    }

    private IEnumerator Download_IE()
    {
        // The stored PlayerPrefs value overrides the default, and any nonzero value means load;
        // when loading is off, the run ends done with no bundles.
        bool loadBundles = PlayerPrefs.GetInt(AssetBundleSettings.LoadResourcesBundlesPrefKey, AssetBundleSettings.LoadResourceBundles ? 1 : 0) != 0;
        if (!loadBundles || ApiSetting.IsOffLineMode())
        {
            Finish();
            yield break;
        }

        string baseURL = GetBundleBaseURL();

        WWW listRequest = new WWW(baseURL + ListFileName);
        yield return listRequest;

        if (!string.IsNullOrEmpty(listRequest.error))
        {
            Fail(OnWWWError, listRequest.error);
            yield break;
        }

        ArrayList names = NetApiJson.Decode(listRequest.text) as ArrayList;
        if (names == null)
        {
            Fail(OnParseError, "asset bundle list is not a JSON array: " + listRequest.text);
            yield break;
        }
        // All names are checked first, so one bad entry stops the run before any file is written;
        // this keeps each Path.Combine result inside the bundle folder.
        foreach (object name in names)
        {
            string bundleName = name as string;
            if (string.IsNullOrEmpty(bundleName) || bundleName.Contains("..") || Path.IsPathRooted(bundleName))
            {
                Fail(OnParseError, "bad asset bundle name in list: " + name);
                yield break;
            }
        }

        TotalBundle = names.Count;

        foreach (object name in names)
        {
            // This cast cannot fail, because the loop above proved each entry is a non-empty
            // string.
            string bundleName = (string)name;

            WWW bundleRequest = new WWW(baseURL + bundleName);
            yield return bundleRequest;

            if (!string.IsNullOrEmpty(bundleRequest.error))
            {
                Fail(OnWWWError, bundleRequest.error);
                yield break;
            }

            string path = Path.Combine(GetBundleFolder(), bundleName);
            // A name may contain a subfolder, so the file's own folder is created; null bytes are
            // written as an empty file.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bundleRequest.bytes ?? new byte[0]);
            AssetBundleManager.RegisterBundle(bundleName, path);

            // The bundle is counted even when RegisterBundle could not load the file and only
            // logged it.
            DownloadedBundle++;
        }

        Finish();
    }

    private void Finish()
    {
        isRunning = false;
        IsDone = true;
    }

    /// <summary>
    /// Bundles already registered stay registered after a failure.
    /// </summary>
    private void Fail(Action<string> handler, string error)
    {
        isRunning = false;
        Debug.LogError("AssetBundleDownloader: " + error);
        if (handler != null)
        {
            handler(error);
        }
    }
}
