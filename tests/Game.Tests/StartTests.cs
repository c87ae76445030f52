using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void J1_OpeningLeadsToTitle_WhichStartsBootAndOpensSupportMenu_MenusWorkFromAnEmptyStack()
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

        // no menu open yet: closing the current one does nothing and leaves the menus free
        var menus = SimpleSingleton<MenuManager>.GetInstance;
        menus.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
        RunUntil(() => !menus.IsInTransition);
        top.OnTap_Menu();
        RunUntil(() => menus.CurrentMenu is TopSupportMenu);

        // closed by its exit, the support menu comes back as the replacement on the empty stack
        ((TopSupportMenu)menus.CurrentMenu).OnTap_Exit();
        RunUntil(() => menus.CurrentMenu == null && !menus.IsInTransition);
        menus.ReplaceMenu(top.MenuSupport, TransitionContainer.Transitions.Alpha);
        RunUntil(() => menus.CurrentMenu is TopSupportMenu && !menus.IsInTransition);

        top.OnTap_Start();
        RunUntil(() => ActiveScene == "LoadApiScene");
    }
}
