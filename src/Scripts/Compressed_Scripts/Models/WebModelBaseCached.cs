/*
 * Adds an on-disk cache and a version check to a downloadable model. DownloadData runs
 * DownloadData_IE on the NetApiManager singleton, which fetches FileURL, decodes the JSON and
 * passes it to LoadDataAndCache to load it and save it under FileName. LoadDataFromCache reads
 * that file back and hands it to the subclass through OnLoadDataFromCache when its version
 * differs. NeedCacheUpdate compares version with the server's master version for VersionType,
 * loading the cache first if nothing is loaded yet.
 */
using System.Collections;
using System;
using GameLogic;
using UnityEngine;

namespace Models
{

/// <summary>
/// キャッシュデータに変更があった場合、それを読み込んで復元する
/// </summary>
[Serializable]
public abstract class WebModelBaseCached<T> : WebModelBase where T : class
{
    /// <summary> 各タイプのマスターバージョン </summary>
    protected abstract MasterVersionContainer.VersionTypes VersionType { get; }

    /// <summary> オブジェクトをロードして取り込む </summary>
    protected abstract void OnLoadDataFromCache(T cachedObj);

    /// <summary> キャッシュへのファイル名 </summary>
    protected abstract string FileName { get; }

    /// <summary> キャッシュするデータへの URL </summary>
    protected abstract string FileURL { get; }

#region|MEMBERS|
    /// <summary>
    /// Set while the error dialog is up. The download coroutine polls it each frame until the
    /// dialog's OK handler clears it.
    /// </summary>
    private bool isDialogOpen = false;
#endregion|MEMBERS|

#region|PROPERTIES|
    public bool IsDownloading { get; private set; }
    public bool IsLoaded { get; private set; }

    /// <summary>
    /// キャッシュをダウンロード完了したmasterバージョンを書き込む
    /// 最新のバージョンかチェックを行うときは、
    /// MonoSingleton<UserDataModel>.GetInstance.MasterVersionContainer.GetVersionData(VersionType)
    /// と比較すること
    /// </summary>
    public int version { get; set; }
#endregion|PROPERTIES|

    /// <summary>
    /// サーバーからダウンロードしたデータをロードし外部にキャッシュ
    /// </summary>
    /// <param name="table"></param>
    public void LoadDataAndCache(Hashtable table)
    {
        // version changes here only if the table has a key that LoadData matches to it.
        LoadData(table);
        //  モデルをシリアライズしてオフラインキャッシュに
        Serializer.Save<T>(FileName, this as T);

        IsLoaded = true;
    }

    /// <summary>
    /// キャッシュから読み込む
    /// </summary>
    public void LoadDataFromCache()
    {
        var loadCollection = Serializer.Load<T>(FileName) as WebModelBaseCached<T>;
        if (loadCollection == null)
        {
            //  バージョンの差異を確認と古いデータの取り込みは行わない
            //  ファイルストリーミングで取ってくることになる。
            return;
        }
        // Example: a fresh model has version 0 and the cached file has version 5, so the cached
        // data is imported and version becomes 5. Equal versions skip the import but still mark
        // the model as loaded.
        if (this.version != loadCollection.version)
        {
            //  登録テーブル内容の取り込み
            version = loadCollection.version;
            OnLoadDataFromCache(loadCollection as T);
        }

        IsLoaded = true;
    }

    /// <summary>
    /// 取り込んだ masterマスターバージョンによってキャッシュを更新させるかどうかを判定する。
    /// データは更新されない。
    /// </summary>
    public bool NeedCacheUpdate()
    {
        var masterVersionModel = MonoSingleton<UserDataModel>.GetInstance.MasterVersionContainer.GetVersionData(VersionType);

        // This can load the cache as a side effect, which may change version before the comparison
        // below.
        if (!IsLoaded)
        {
            //  未ロードの場合はキャッシュのロードを試みる
            LoadDataFromCache();
        }

        if (masterVersionModel == null)
        {
            //  サーバーから取ってきたバージョンデータがない -> 新規ダウンロード
            return true;
        }

        if (this.version != masterVersionModel.version)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// サーバーからリストをダウンロードする
    /// </summary>
    public Coroutine DownloadData()
    {
        // Returns null instead of starting a second download while one is running.
        return (IsDownloading) ? null : MonoSingleton<NetApiManager>.GetInstance.StartCoroutine(this.DownloadData_IE());
    }
        
    IEnumerator DownloadData_IE(){

        this.IsDownloading = true;
	
        WWW request = new WWW(FileURL);
        yield return request;
        
        if (string.IsNullOrEmpty(request.error)) {
            //  URL へのフェッチ成功
            string json = request.text;
            Hashtable jsonTable = (Hashtable)HTTP.JsonSerializer.Decode<Hashtable>(json);

            //  外部のキャッシュデータの更新
            LoadDataAndCache(jsonTable);
        }
        else
        {
            //  フェッチ失敗
            isDialogOpen = true;
            // The OK handler closes the dialog, ends the wait below and loads ResetScene.
            DialogManager.OpenDialog_OK(Localization.Get("CacheDL_Error"), OnTap_OkReset);
            while (isDialogOpen)
            {
                yield return 0;
            }
        }

        IsDownloading = false;
    }

    private void OnTap_OkReset()
    {
        DialogManager.CloseDialog_OK();
        isDialogOpen = false;
        WorldLoader.LoadLevel("ResetScene");
    }
}

}
