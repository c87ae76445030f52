/*
 * Drives the J27 debug menu through GameHost text commands and checks what it draws by looking for
 * exact strings in GUIScreen.Drawn. Each test first reaches the portal with the seed account,
 * sends hold commands to open or close the menu, then gui commands to press its buttons. Where a
 * button needs a server round trip, RunUntil waits for the client's user data before the server
 * state is compared.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J27 debug menu: opened by a long press in its corner, its watchers drawn with GUILayout, the admin tool's debug/* calls.</summary>
public class DebugMenuTests : GameTest
{
    static bool Drawn(string text)
    {
        // Matches whole strings only, so titles with trailing text such as "Loaded textures : "
        // must be passed exactly as drawn.
        return GUIScreen.Drawn.Any(c => c.text == text);
    }

    [Fact]
    public void J27_LongPressOpensDebugMenu_NextCyclesWatchers_AdminToolSetsLevelAndStamina()
    {
        ReachPortal();
        GameHost.Execute("hold 10 630 20");
        Assert.True(DebugMenu.Instance.IsDisplayed);
        Assert.True(Drawn("General Infos") && Drawn("Current scene : MainScene") && Drawn("Build Type : Dev"));

        // Each NEXT moves one page on from General Infos, so the array must follow the menu's own
        // page order; the title doubles as the assertion message, which names the page that
        // failed.
        foreach (var title in new[] { "Loaded textures : ", "ASSET BUNDLES : ", "Debug values Watcher", "Landano Infos", "Console", "API NETWORK : ", "ADMIN TOOL : " })
        {
            GameHost.Execute("gui NEXT");
            Assert.True(Drawn(title), title);
        }

        var user = Server.State["user"];
        long level = (long)user["level"];
        GameHost.Execute("gui +#2");
        GameHost.Execute("gui SET#2");
        RunUntil(() => UserDataModel.GetInstance.UserInfo.level == level + 1);
        Assert.Equal(level + 1, (long)user["level"]);

        // the stamina shown when the tool opened (the seed's 20), one less
        GameHost.Execute("gui -");
        GameHost.Execute("gui SET");
        RunUntil(() => UserDataModel.GetInstance.UserInfo.action_point == 19);
        Assert.Equal(19, (long)user["action_point"]);
    }

    [Fact]
    public void J27_OnlyALongPressInTheCornerSwitchesTheMenu()
    {
        ReachPortal();
        // This hold is at the same place as the opening one but with a smaller last value, and the
        // next one has the same last value at another place; neither opens the menu. The final
        // pair shows that a second matching hold closes it again.
        GameHost.Execute("hold 10 630 10");
        Assert.False(DebugMenu.Instance.IsDisplayed);
        GameHost.Execute("hold 600 300 20");
        Assert.False(DebugMenu.Instance.IsDisplayed);
        Assert.False(Drawn("NEXT"));
        GameHost.Execute("hold 10 630 20");
        Assert.True(DebugMenu.Instance.IsDisplayed);
        GameHost.Execute("hold 10 630 20");
        Assert.False(DebugMenu.Instance.IsDisplayed);
    }
}
