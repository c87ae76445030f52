/*
 * Drives the asset bundle download screen. Start hooks the downloader's error events, launches the
 * download and starts a coroutine that polls progress each frame into a percentage label and
 * gauge. On completion it marks bundles as loaded and loads the tutorial or main scene. Any
 * download or parse error shows a dialog whose OK reloads ResetScene. A random tip from master
 * data is shown, with localized defaults when none is available.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AssetBundleDownloadSceneController : ASceneController
{
    public AssetBundleDownloader BundleDownloader;

    public Text BundleIndexText;
    public UIGauge BundleGauge;

    public Text TipsTitle;
    public Text TipsBody;

    private void Start()
    {
        BundleDownloader.OnWWWError += OnWWWError;
        BundleDownloader.OnParseError += OnWWWError;
        BundleDownloader.LaunchDownloadProcess();
        StartCoroutine(WaitForAssetBundleDL_IE());
    }

    private void OnWWWError(string error)
    {
        DialogManager.OpenDialog_OK(Localization.Get("AssetBundle_GenericError"), OnPressedOkAfterError);
        // Stops the polling coroutine so no scene load follows an error.
        StopAllCoroutines();
    }

    private void OnPressedOkAfterError()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("ResetScene");
    }

    private void RefreshDisplay(float totalProgress)
    {
        // Floors the percentage, e.g. 0.456 shows "45%".
        BundleIndexText.text = string.Format("{0}%", Mathf.FloorToInt(totalProgress * 100));

        BundleGauge.SetValue(totalProgress);
    }

    private IEnumerator WaitForAssetBundleDL_IE()
    {
        SetTips();

        RefreshDisplay(0);

        while (!BundleDownloader.IsDone)
        {
            // PartialDownloadProgress is constructed from the parsed bundle list from the file AssetBundle[Platform].json.
            // The total count of bundle to download is unsure until the entire file is parsed. Hence in the
            // span of those two lines of display, the estimated amount of assetbundle to download is 0.
            if (BundleDownloader.TotalBundle > 0)
            {
                RefreshDisplay(BundleDownloader.TotalProgress);
            }
            yield return 0;
        }

        RefreshDisplay(1);

        // Set before the scene change so later code can see the bundles are ready.
        MonoSingleton<ApplicationController>.GetInstance.SuccessfullyLoadedBundles = true;

        if (SimpleSingleton<TutorialManager>.GetInstance.ShouldLoadTutorialScene)
        {
            WorldLoader.LoadLevel("TutorialScene");
        }
        else
        {
            WorldLoader.LoadLevel("MainScene");
        }
    }

    private void SetTips()
    {
        int minCategoryID = int.MaxValue;
        int maxCategoryID = int.MinValue;
        Models.MasterTipModel randomTip = null;

        if (MonoSingleton<UserDataModel>.GetInstance.MasterTipListModel != null && MonoSingleton<UserDataModel>.GetInstance.MasterTipListModel.info != null)
        {
            // Finds the lowest and highest category IDs, then picks a random ID between them
            // inclusive (Random.Range excludes its int maximum, hence +1); e.g. categories 2, 5
            // and 7 can yield any ID from 2 to 7.
            foreach (Models.MasterTipCategoryModel info in MonoSingleton<UserDataModel>.GetInstance.MasterTipListModel.info)
            {
                if (minCategoryID > info.category_id)
                    minCategoryID = info.category_id;
                if (maxCategoryID < info.category_id)
                    maxCategoryID = info.category_id;
            }
            randomTip = MonoSingleton<UserDataModel>.GetInstance.MasterTipListModel.GetRandomTipFromCategory(UnityEngine.Random.Range(minCategoryID, maxCategoryID + 1));
        }
        else if (MonoSingleton<UserDataModel>.GetInstance.MasterTipListModel != null && MonoSingleton<UserDataModel>.GetInstance.MasterTipListModel.info != null)
        {
            Debug.LogError("Master tip INFO category count : " + MonoSingleton<UserDataModel>.GetInstance.MasterTipListModel.info.Count);
        }
        else if (MonoSingleton<UserDataModel>.GetInstance.MasterTipListModel != null && MonoSingleton<UserDataModel>.GetInstance.MasterTipListModel.info == null)
        {
            Debug.LogError("Master tip INFO is null");
        }
        else
        {
            Debug.LogError("Master tip model is null ?");
        }

        // If no tip came back, the localized default tip is shown instead.
        if (randomTip != null)
        {
            TipsTitle.text = randomTip.title;
            TipsBody.text = randomTip.text;

            TipsTitle.gameObject.SetActive(true);
            TipsBody.gameObject.SetActive(true);
        }
        else
        {
            TipsTitle.text = Localization.Get("AssetBundle_DefaultTip_Title");
            TipsBody.text = Localization.Get("AssetBundle_DefaultTip_Content");

            TipsTitle.gameObject.SetActive(true);
            TipsBody.gameObject.SetActive(true);
        }
    }

    public void OnTap_OtherTips()
    {
        // Rolls a new random tip each tap.
        SetTips();
    }
}
