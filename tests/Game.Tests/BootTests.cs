/*
 * Exercises the boot from the title through LoadApiScene, the account dialogs and the asset bundle
 * download, on to the tutorial or the main scene. Each test first prepares the device or the test
 * server's state (saved credentials in ObscuredPrefs, a custom bundle URL, version fields), then
 * starts the boot and asserts on the scene reached, the dialog shown, the filled models and the
 * server account. WaitDialog is the common wait: it hands back an account dialog only once it is
 * current and fully open, so taps land on a dialog that takes them. Data and OkDialog read their
 * singletons afresh on each access.
 */
using System.IO;
using System.Text.Json.Nodes;
using CodeStage.AntiCheat.ObscuredTypes;
using GameLogic;
using Models;
using UnityEngine;
using Xunit;

/// <summary>J2 boot and login, J3 asset bundle download.</summary>
public class BootTests : GameTest
{
    static UserDataModel Data { get { return MonoSingleton<UserDataModel>.GetInstance; } }
    static DialogOKController OkDialog { get { return DialogManager.GetInstance.OKController; } }

    /// <summary>Waits until the boot's account dialog T is open (its open tween done), and returns it.</summary>
    static T WaitDialog<T>() where T : ADialog
    {
        var manager = Find<UserDialogManager>();
        // All four conditions are needed: the type check alone would let the test tap a dialog
        // whose open tween is still running or which is already closing.
        RunUntil(() => manager.CurrentDialog is T && manager.CurrentDialog.IsOpen && !manager.CurrentDialog.IsClosing && manager.CurrentDialog.gameObject.activeSelf);
        return (T)manager.CurrentDialog;
    }

    /// <summary>The title's start button, as the player taps it: on to LoadApiScene.</summary>
    static void StartBoot()
    {
        // StartBoot always begins at TopScene, so a test can call it again after EngineLoop.Reset
        // to boot a second time.
        Load("TopScene");
        Find<TopSceneController>().OnTap_Start();
        RunUntil(() => ActiveScene == "LoadApiScene");
    }

    /// <summary>A new player's first steps: LoadApiScene, the terms agreed, then the account choice.</summary>
    static UserTopDialog AgreeToTerms()
    {
        StartBoot();
        WaitDialog<UserAgreementDialog>().OnTap_OK();
        return WaitDialog<UserTopDialog>();
    }

    /// <summary>What a returning player's device holds: the seed account saved as the game saves it.</summary>
    static void SaveAccount(string uuid, string password)
    {
        // Writes the keys the boot reads back; with none saved the boot treats the player as new
        // and shows the terms first.
        ObscuredPrefs.SetString("uuid", uuid);
        ObscuredPrefs.SetString("password", password);
    }

    JsonObject ServerAccount { get { return (JsonObject)Server.State["account"]; } }

    [Fact]
    public void J2_NewPlayer_AgreesToTerms_CreatesAccount_LoadsData_ReachesTutorial()
    {
        StartBoot();
        var terms = WaitDialog<UserAgreementDialog>();
        var web = SimpleSingleton<WebViewController>.GetInstance;
        // The terms page is shown in the web view beside the agreement dialog and is hidden again
        // once the name dialog opens.
        Assert.True(web.IsDisplayed);
        Assert.True(web.WebViews.ContainsKey(GameURL.GameURL_TOS));
        terms.OnTap_OK();
        WaitDialog<UserTopDialog>().OnTap_New();
        var newDialog = WaitDialog<UserNewDialog>();
        Assert.False(web.IsDisplayed);
        newDialog.inputField.text = "Alice";
        newDialog.OnTap_OK();

        // Creating the account moves on to the bundle download scene; the checks below run there,
        // before the tutorial starts.
        RunUntil(() => ActiveScene == "AssetBundleDownloadScene");
        // the account the server made is saved, the session held, the 16 loads in the models
        Assert.Equal(ServerAccount["uuid"].ToString(), ObscuredPrefs.GetString("uuid"));
        Assert.Equal(ServerAccount["session"].ToString(), Data.userAccount.session);
        Assert.Equal("Alice", Data.UserInfo.nickname);
        Assert.Equal(0, Data.UserInfo.tutorial);
        Assert.Equal(((JsonArray)Server.State["characters"]).Count, Data.userCharacters.Characters.Count);
        Assert.Equal(10, Data.SystemInfo.GetIntValue(SystemDataModel.SystemDataType.SELL_CHARACTER_MAXCOUNT));
        Assert.Equal("Stamina", Data.MasterTipListModel.info[0].tips[0].title);
        // The tips table is also written to a cache file, which the returning-player test relies
        // on.
        Assert.True(File.Exists(Serializer.GetPath("tip_cache.mst")));

        RunUntil(() => ActiveScene == "TutorialScene");
    }

    [Fact]
    public void J3_AssetBundleDownload_FetchesListedBundles_ThenMainSceneWhenTutorialDone()
    {
        // With a saved account no dialog appears, so the boot goes on to the download without any
        // tap.
        SaveAccount("seed-uuid-0001", "seed-password-0001");
        StartBoot();
        RunUntil(() => ActiveScene == "AssetBundleDownloadScene", 600);
        var scene = Find<AssetBundleDownloadSceneController>();

        RunUntil(() => ActiveScene == "MainScene");
        // Once the main scene is reached the progress text must read 100%, and each listed bundle
        // must be loaded and present as a file in the bundle folder.
        Assert.Equal("100%", scene.BundleIndexText.text);
        foreach (var name in new[] { "common", "characters" })
        {
            Assert.True(AssetBundleManager.IsBundleLoaded(name));
            Assert.True(File.Exists(Path.Combine(AssetBundleDownloader.GetBundleFolder(), name)));
        }
        Assert.True(MonoSingleton<ApplicationController>.GetInstance.SuccessfullyLoadedBundles);
    }

    [Fact]
    public void J3_FailedDownload_ShowsErrorDialog_ThenResets()
    {
        // Points the bundle URL at port 1 on the loopback address, so the download fails.
        PlayerPrefs.SetString(AssetBundleSettings.AssetBundleURLCustomPrefKey, "http://127.0.0.1:1/asset_bundle/");
        Load("AssetBundleDownloadScene");
        RunUntil(() => OkDialog.IsOpen);
        Assert.Equal(Localization.Get("AssetBundle_GenericError"), OkDialog.Content.text);
        // The error dialog holds the scene: 30 frames later it has not moved on, and only the tap
        // sends it to ResetScene.
        EngineLoop.Run(30);
        Assert.Equal("AssetBundleDownloadScene", ActiveScene);

        OkDialog.OnTap_Button();
        RunUntil(() => ActiveScene == "ResetScene");
    }

    [Fact]
    public void EmptyName_IsRefusedByTheDialog()
    {
        AgreeToTerms().OnTap_New();
        var newDialog = WaitDialog<UserNewDialog>();
        newDialog.OnTap_OK();
        EngineLoop.Run(30);

        Assert.True(OkDialog.IsOpen);
        Assert.Equal(Localization.Get("UserAccount_UserCreation_Empty"), OkDialog.Content.text);
        // The refused name creates no account: the server still holds the seed uuid and nothing is
        // saved on the device.
        Assert.Equal("seed-uuid-0001", ServerAccount["uuid"].ToString());
        Assert.Equal("", ObscuredPrefs.GetString("uuid", ""));
        // The name dialog stays current, so the player can type again.
        Assert.Same(newDialog, Find<UserDialogManager>().CurrentDialog);
    }

    [Fact]
    public void Migration_UnknownCodeIsRefused_TheRightCodeMovesTheAccountIn()
    {
        AgreeToTerms().OnTap_Inherit();
        var migrate = WaitDialog<UserMigrateDialog>();
        migrate.inputField.text = "WRONGCODE";
        migrate.OnTap_OK();
        RunUntil(() => OkDialog.IsOpen);
        Assert.Equal(Localization.Get("Migration_Execute_Error"), OkDialog.Content.text);
        OkDialog.OnTap_Button();
        // After the error the flow returns to the account choice, from which Inherit is tapped
        // again.
        WaitDialog<UserTopDialog>().OnTap_Inherit();

        migrate = WaitDialog<UserMigrateDialog>();
        migrate.inputField.text = "MIGRATE001";
        var calls = new System.Collections.Generic.List<string>();
        // The listener is added only after the refused code, so the counts below cover the
        // successful attempt alone: one login and one config call.
        NetApiManager.GetInstance.ApiResultEvent += (url, result, data, request) => calls.Add(url);
        migrate.OnTap_OK();
        RunUntil(() => ActiveScene == "MainScene");
        // The migrated account's uuid replaces the device's, and its data (finished tutorial,
        // characters and decks matching the server) is loaded.
        Assert.Equal("seed-uuid-0001", ObscuredPrefs.GetString("uuid"));
        Assert.Equal("Player", Data.UserInfo.nickname);
        Assert.True(Data.UserInfo.IsTutorialFinished());
        Assert.Equal(((JsonArray)Server.State["characters"]).Count, Data.userCharacters.Characters.Count);
        Assert.Equal(((JsonArray)Server.State["decks"]).Count, Data.userDecks.Decks.Count);
        Assert.Single(calls.FindAll(url => url == "auth/login")); // once, though a first code failed
        Assert.Single(calls.FindAll(url => url == "system/config"));
    }

    [Fact]
    public void ReturningPlayer_LogsInWithSavedAccount_MasterDataFromCacheUntilItsVersionChanges()
    {
        SaveAccount("seed-uuid-0001", "seed-password-0001");
        StartBoot();
        RunUntil(() => ActiveScene == "MainScene");
        // The first boot downloads the tips and caches them.
        Assert.Equal("Stamina", Data.MasterTipListModel.info[0].tips[0].title);

        // same version: the next boot reads the saved cache, not the server's changed table
        lock (Server.SyncRoot) Server.State["tips"][0]["tips"][0]["title"] = "Changed";
        EngineLoop.Reset();
        StartBoot();
        RunUntil(() => ActiveScene == "MainScene");
        Assert.Equal(ServerAccount["session"].ToString(), Data.userAccount.session);
        // Still Stamina though the server now says Changed: with the version unchanged the boot
        // reads the cache, while the session above is still a new one from the server.
        Assert.Equal("Stamina", Data.MasterTipListModel.info[0].tips[0].title);

        // a new version: downloaded again
        lock (Server.SyncRoot) Server.State["master_versions"]["master_tips"] = 2;
        // Raising master_tips to 2 makes the boot see a newer version than the cached one, fetch
        // the table again and keep version 2 in the model.
        EngineLoop.Reset();
        StartBoot();
        RunUntil(() => ActiveScene == "MainScene");
        Assert.Equal("Changed", Data.MasterTipListModel.info[0].tips[0].title);
        Assert.Equal(2, Data.MasterTipListModel.version);
    }

    [Fact]
    public void InvalidVersion_SendsBackToTitleWithUpdateDialog()
    {
        // A minimum version of 9.0.0, above the app's own, sends the boot back to the title with
        // the update message.
        lock (Server.SyncRoot) Server.State["version"]["min_version"] = "9.0.0";
        StartBoot();
        RunUntil(() => ActiveScene == "TopScene");
        RunUntil(() => OkDialog.IsOpen);
        Assert.True(Data.CurrentVersionInfo.HasNewVersion);
        Assert.Equal(Localization.Get("VersionCheck_NewVersionAvailable"), OkDialog.Content.text);
    }

    [Fact]
    public void FailedLogin_GoesBackToTitle()
    {
        // The uuid is right but the password does not match the server's, so login fails and the
        // boot returns to the title without a session.
        SaveAccount("seed-uuid-0001", "a-stale-password");
        StartBoot();
        RunUntil(() => ActiveScene == "TopScene");
        Assert.False(Data.userAccount.isLogin());
    }
}
