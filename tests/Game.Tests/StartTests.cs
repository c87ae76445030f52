/*
 * Loading scene 0 plays the logo movie and reaches the title, which shows the version, hides the
 * user id and plays BGM clip "1"; the support menu opens from the title, and Start moves on to
 * LoadApiScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void J1_OpeningLeadsToTitle_WhichStartsBootAndOpensSupportMenu()
    {
        SceneManager.LoadScene(0);
        RunUntil(() => ActiveScene == "TopScene");
        EngineLoop.Run(10);

        Assert.Equal("Videos/LogoIntro.mp4", Handheld.lastMoviePath);
        var top = Find<TopSceneController>();
        Assert.Equal("1.4.11", top.VersionText.text);
        Assert.False(top.UserIDHolder.activeSelf);
        var bgm = SoundManager.GetInstance.GetComponent<AudioSource>();
        Assert.True(bgm.isPlaying);
        Assert.Equal("1", bgm.clip.name);

        top.OnTap_Menu();
        RunUntil(() => SimpleSingleton<MenuManager>.GetInstance.CurrentMenu is TopSupportMenu);

        top.OnTap_Start();
        RunUntil(() => ActiveScene == "LoadApiScene");
    }
}
