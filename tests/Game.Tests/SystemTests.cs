/*
 * Drives the game through whole scenes with a shared harness: `Load` starts a scene,
 * `EngineLoop.Run` advances a fixed number of frames, `RunUntil` advances until a condition holds,
 * and `Server` is a fake back end whose state each test sets before loading. The tests cover scene
 * loading behind loading locks and the reset path, the maintenance screen for normal and admin
 * users, the OK, YES/NO and loading dialogs, and error codes. They also cover error logs reaching
 * the server, and BGM, SE and voice volumes, including settings that persist into a fresh world.
 * Order matters inside each test, since every assertion reads the state left by the frames run
 * before it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SystemTests : GameTest
{
    // ---- J4: scene changes, reset, maintenance ----

    [Fact]
    public void J4_LoadLevelWaitsForLocksAndGoesThroughLoadingScene_ResetRestartsAtSceneZero()
    {
        Load("TopScene");
        var top = Find<TopSceneController>();
        var loader = WorldLoader.GetInstance;
        RunUntil(() => loader.IsReady);

        // While `top` holds a loading lock, the requested load must not leave the scene; 30 frames
        // later the scene is unchanged and the lock count is still 1.
        loader.AddLoadingLock(top);
        WorldLoader.LoadLevel("TopScene", true);
        EngineLoop.Run(30);
        Assert.Equal("TopScene", ActiveScene);
        Assert.Equal(1, loader.LoadingLockCount);

        // Releasing the only lock lets the pending load go ahead, routed through `LoadingScene`
        // with `NextScene` naming the target and the loading dialog open.
        loader.ReleaseLoadingLock(top);
        RunUntil(() => ActiveScene == "LoadingScene");
        Assert.Equal("TopScene", WorldLoader.NextScene);
        Assert.True(DialogManager.GetInstance.LoadingController.IsOpen);
        RunUntil(() => ActiveScene == "TopScene" && loader.IsReady);
        // On arrival every loading-dialog lock has been released, so the dialog can close and the
        // screen transition ends fully faded out (alpha 0).
        Assert.Equal(0, DialogManager.GetInstance.LoadingController.LockCount);
        RunUntil(() => !DialogManager.GetInstance.LoadingController.IsOpen, 60);
        Assert.False(ScreenTransition.GetInstance.IsInTransition);
        Assert.Equal(0f, ScreenTransition.GetInstance.ScreenContainerUI.alpha);

        var kept = new GameObject("kept across loads");
        Object.DontDestroyOnLoad(kept);
        // A reset passes through `ResetScene`, then `OpeningScene`, and destroys even objects
        // marked `DontDestroyOnLoad`; Unity's overloaded `==` reports a destroyed object as null.
        GenericApiErrorHelper.ResetGame();
        RunUntil(() => ActiveScene == "ResetScene");
        RunUntil(() => ActiveScene == "OpeningScene");
        Assert.True(kept == null);
        RunUntil(() => ActiveScene == "TopScene");
    }

    [Fact]
    public void J4_MaintenanceScreenShowsPeriodAndMessage_LeavesWhenMaintenanceEnds()
    {
        Server.Maintenance = true;
        Server.MaintenanceMessage = "Back soon";
        // The server times include seconds, but the label asserted below shows only month, day,
        // hour and minute for both ends of the period.
        Server.MaintenanceStart = "2026-12-10 10:00:00";
        Server.MaintenanceEnd = "2026-12-10 12:30:00";
        Server.MaintenanceTermDisplay = 1;
        Load("TopScene");
        Find<TopSceneController>().OnTap_Start();
        RunUntil(() => ActiveScene == "MaintenanceScene");
        EngineLoop.Run(10);

        var screen = Find<MaintenanceSceneController>();
        Assert.Equal("Back soon", screen.MessageLabel.text);
        Assert.Equal("-- 12月10日10時00分〜12月10日12時30分 --", screen.TimeLabel.text);

        // 2100 frames in maintenance, long enough by the inline note for a server ping; the screen
        // must stay while `Maintenance` is still true.
        EngineLoop.Run(30 * 70);   // still in maintenance after a ping
        Assert.Equal("MaintenanceScene", ActiveScene);

        Server.Maintenance = false;
        // Once the flag is cleared, the next ping leaves through `ResetScene`, so the wait allows
        // up to 3900 frames.
        RunUntil(() => ActiveScene == "ResetScene", 30 * 130);
        RunUntil(() => ActiveScene == "TopScene");
    }

    [Fact]
    public void J4_AdminPassesTheMaintenanceScreen()
    {
        Server.Maintenance = true;
        // With `is_admin` set, the maintenance info records the flag and the admin is sent on to
        // `ResetScene` within 60 frames instead of staying.
        Server.State["account"]["is_admin"] = true;
        Load("TopScene");
        Find<TopSceneController>().OnTap_Start();
        RunUntil(() => ActiveScene == "MaintenanceScene");
        Assert.True(UserDataModel.GetInstance.CurrentMaintenanceInfo.is_admin);
        RunUntil(() => ActiveScene == "ResetScene", 60);
    }

    // ---- J5: dialogs and errors ----

    [Fact]
    public void J5_OkYesNoAndLoadingDialogs_ErrorCodeShowsItsMessageAndResets_ErrorsReachTheServerLog()
    {
        Load("TopScene");
        var dialogs = DialogManager.GetInstance;
        bool ok = false, yes = false, no = false;

        DialogManager.OpenDialog_OK("Saved.", () => { ok = true; DialogManager.CloseDialog_OK(); });
        Assert.True(dialogs.OKController.IsOpen);
        Assert.Equal("Saved.", dialogs.OKController.Content.text);
        Assert.Equal("OK", dialogs.OKController.ButtonText.text);
        dialogs.OKController.OnTap_Button();
        RunUntil(() => !dialogs.OKController.IsOpen, 60);
        Assert.True(ok);

        DialogManager.OpenDialog_YESNO("Really?", () => yes = true, () => { no = true; DialogManager.CloseDialog_YESNO(); });
        Assert.Equal("Yes", dialogs.YESNOController.YESButtonText.text);
        Assert.Equal("No", dialogs.YESNOController.NOButtonText.text);
        dialogs.YESNOController.OnTap_NO();
        RunUntil(() => !dialogs.YESNOController.IsOpen, 60);
        Assert.True(no);
        Assert.False(yes);

        // The loading dialog counts opens: after two opens and one close it is still open 60
        // frames later, and only the second close hides it.
        DialogManager.OpenDialog_Loading();
        DialogManager.OpenDialog_Loading();
        DialogManager.CloseDialog_Loading();
        EngineLoop.Run(60);
        Assert.True(dialogs.LoadingController.IsOpen);
        DialogManager.CloseDialog_Loading();
        RunUntil(() => !dialogs.LoadingController.IsOpen, 60);

        // A fatal code shows its own message in the OK dialog, and tapping OK resets the game back
        // to `TopScene`.
        GenericApiErrorHelper.CheckError(101006);
        Assert.Equal("The account data could not be read. The game will restart.", dialogs.OKController.Content.text);
        dialogs.OKController.OnTap_Button();
        RunUntil(() => ActiveScene == "ResetScene");
        RunUntil(() => ActiveScene == "TopScene");

        var handler = SimpleSingleton<ExceptionHandler>.GetInstance;
        // An error logged through Unity's `Debug.LogError` must arrive at the fake server as an
        // entry tagged `Error` whose info contains the text.
        Debug.LogError("the gauge broke");
        RunUntil(() => Server.ErrorLogs.Count > 0);
        var entry = Server.ErrorLogs[0];
        Assert.Equal("Error", (string)entry["tag"]);
        Assert.Contains("the gauge broke", (string)entry["info"]);
        RunUntil(() => !DialogManager.GetInstance.LoadingController.IsOpen, 60);
    }

    [Fact]
    public void J5_RecoverableErrorOnlyClosesItsDialog()
    {
        Load("TopScene");
        // Unlike the fatal code above, this code's OK only closes the dialog; 30 frames later the
        // scene is still `TopScene`.
        GenericApiErrorHelper.CheckError(104001);
        var ok = DialogManager.GetInstance.OKController;
        Assert.Equal("You don't have enough gems.", ok.Content.text);
        ok.OnTap_Button();
        RunUntil(() => !ok.IsOpen, 60);
        EngineLoop.Run(30);
        Assert.Equal("TopScene", ActiveScene);
    }

    [Fact]
    public void J5_BadRequestAnswerShowsItsMessageAndResets()
    {
        Load("TopScene");
        var helper = SimpleSingleton<GenericApiErrorHelper>.GetInstance;
        // A path the fake server does not serve is answered as a bad request, which shows the
        // invalid-request message and then resets.
        NetApiManager.GetInstance.StartApi("no/such/api", null);
        var ok = DialogManager.GetInstance.OKController;
        RunUntil(() => ok.IsOpen);
        Assert.Equal("The request was invalid. The game will restart.", ok.Content.text);
        ok.OnTap_Button();
        RunUntil(() => ActiveScene == "ResetScene");
    }

    // ---- J6: sound and settings ----

    /// <summary>The SE/voice pool's source playing the clip loaded from that path (a clip is named after its file).</summary>
    static AudioSource Playing(string path)
    {
        // Takes the text after the last slash, for example "Sounds/SE/1" gives "1"; a path with no
        // slash yields the whole string, since `LastIndexOf` returns -1.
        string clip = path.Substring(path.LastIndexOf('/') + 1);
        // Excludes sources on the manager's own object, which holds the BGM source; returns null
        // when no playing source has the clip.
        return SoundManager.GetInstance.GetComponentsInChildren<AudioSource>(true).FirstOrDefault(s => s.isPlaying && s.clip != null && s.clip.name == clip && s.gameObject != SoundManager.GetInstance.gameObject);
    }

    [Fact]
    public void J6_BgmSeAndVoicePlay_SettingsAreSavedAndReadAtTheNextStart()
    {
        Load("TopScene");
        var sound = SoundManager.GetInstance;
        var bgm = sound.GetComponent<AudioSource>();
        Assert.True(bgm.isPlaying);
        Assert.Equal(0.4f, bgm.volume);

        var button = new GameObject("button");
        button.AddComponent<UnityEngine.UI.Button>();
        // Clicking a button that is interactable plays SE "1" at the default SE volume of 0.6.
        button.AddComponent<ButtonSoundController>().OnPointerClick(null);
        var se = Playing("Sounds/SE/1");
        Assert.NotNull(se);
        Assert.Equal(0.6f, se.volume);

        Helper.VoiceHelper.PlayVoice(2, 101);
        var voice = Playing(Constants.GetCharacterVoice_Path(101, 2));
        Assert.NotNull(voice);
        Assert.Equal(1f, voice.volume);

        DialogManager.OpenDialog_Setting();
        var settings = DialogManager.GetInstance.SettingController;
        Assert.True(settings.IsOpen);
        Assert.Equal(0.4f, settings.BGMSlider.value);
        settings.BGMSlider.value = 0.8f;
        // The slider callback applies the new value to the playing BGM at once, not only when the
        // dialog closes.
        settings.OnSlider_BGM();
        Assert.Equal(0.8f, bgm.volume);
        // After this tap, `SEMute` reads true at the next start, and SE then plays at volume 0.
        settings.OnTap_SEOn();
        settings.VoiceSlider.value = 0.3f;
        settings.OnSlider_Voice();
        settings.OnTap_Exit();
        RunUntil(() => !settings.IsOpen, 60);

        // the next start: a new world reading the same data folder
        EngineLoop.Reset();
        // The new world reads the data folder the previous run saved into, so the BGM, SE and
        // voice settings chosen above must be loaded from disk.
        Application.SetDataPath(Application.persistentDataPath);
        Load("TopScene");
        sound = SoundManager.GetInstance;
        Assert.Equal(0.8f, sound.BGMVolume);
        Assert.Equal(0.8f, sound.GetComponent<AudioSource>().volume);
        Assert.True(sound.SEMute);
        Assert.Equal(0.3f, sound.VoiceVolume);

        button = new GameObject("button");
        button.AddComponent<UnityEngine.UI.Button>();
        button.AddComponent<ButtonSoundController>().OnPointerClick(null);
        // A muted SE still starts playing, but at volume 0.
        Assert.Equal(0f, Playing("Sounds/SE/1").volume);
    }

    [Fact]
    public void J6_DisabledButtonMakesNoSound_BgmFadesOut_NewTrackOutlivesTheFade_MuteHoldsInCrossFade()
    {
        Load("TopScene");
        var button = new GameObject("button");
        // A non-interactable button plays no click sound at all.
        button.AddComponent<UnityEngine.UI.Button>().interactable = false;
        button.AddComponent<ButtonSoundController>().OnPointerClick(null);
        Assert.Null(Playing("Sounds/SE/1"));

        SoundManager.FadeOutBGM(1f);
        RunUntil(() => !SoundManager.GetInstance.GetComponent<AudioSource>().isPlaying, 60);

        // a track started while a fade runs keeps playing at its volume; a cross-fade while the BGM is muted stays silent
        var bgm = SoundManager.GetInstance.GetComponent<AudioSource>();
        // Starting track "2" five frames into a fade must cancel that fade: 60 frames later the
        // track still plays at the default 0.4.
        SoundManager.PlayBGM("1");
        SoundManager.FadeOutBGM(1f);
        EngineLoop.Run(5);
        SoundManager.PlayBGM("2");
        EngineLoop.Run(60);
        Assert.True(bgm.isPlaying);
        Assert.Equal(0.4f, bgm.volume);
        SoundManager.GetInstance.BGMMute = true;
        // With BGM muted, the cross-fade plays the new track but keeps its volume at 0.
        SoundManager.FadeOutFadeInBGM("1", true, 0.3f);
        EngineLoop.Run(60);
        Assert.True(bgm.isPlaying);
        Assert.Equal(0f, bgm.volume);
    }
}
