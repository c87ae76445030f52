/*
 * Tests the main scene's portal against the server state kept in Server.State. Each test reaches
 * the portal with the shared GameTest helpers, then compares what the status bar, badges, tab
 * menus and login bonus show with the JSON the server holds. ServerItem reads an item count
 * straight from that JSON, so the bar is checked against the server rather than the client model.
 * Menu transitions, dialogs and scene loads finish only over later frames, so each tap is followed
 * by RunUntil or EngineLoop.Run before anything is asserted.
 */
using System.Linq;
using Models;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>J7 home: the portal.</summary>
public class PortalTests : GameTest
{
    /// <summary>
    /// Returns num of the first server item whose item_id matches; First throws when no item has
    /// that id, so a wrong id fails here rather than at a later comparison.
    /// </summary>
    long ServerItem(string id)
    {
        return (long)((JsonArray)Server.State["items"]).First(i => (string)i["item_id"] == id)["num"];
    }

    [Fact]
    public void J7_MainScene_StatusBarShowsServerUser_ToTopGoesBackToTitle()
    {
        var portal = ReachPortal();
        Assert.True(portal.IsVisible);
        Assert.IsType<PortalMenu>(MenuManager.GetInstance.MenuStack.Last());

        var bar = Find<UserInfosUIController>();
        var user = Server.State["user"];
        Assert.Equal((string)user["nickname"], bar.NickName.text);
        Assert.Equal(((long)user["level"]).ToString(), bar.Level.text);
        Assert.Equal(ServerItem("I9000003").ToString(), bar.Coins.text);
        // The currency shown is the sum of two server items, so the bar must add I9000001 and
        // I9000002 before showing them.
        Assert.Equal((ServerItem("I9000001") + ServerItem("I9000002")).ToString(), bar.Currency.text);
        Assert.Equal(ServerItem("I9000004").ToString(), bar.Points.text);
        Assert.Same(Find<StaminaUIController>(), bar.StaminaUI);
        Assert.Equal((long)user["action_point"] + "/" + (long)user["max_action_point"], bar.StaminaUI.StaminaCount.text);

        // badges: free draws from the gacha points (1000 / 100 a draw), the friend requests received (status 21)
        Assert.True(portal.GachaNumber.gameObject.activeSelf);
        Assert.Equal("10", portal.GachaNumber.NumberText.text);
        // Counts the server users whose status is 21, so the badge is compared with whatever
        // requests the server state holds rather than a fixed number.
        int requests = ((JsonArray)Server.State["users"]).Count(u => (long)u["status"] == 21);
        Assert.True(portal.FriendRequestNumber.gameObject.activeSelf);
        Assert.Equal(requests.ToString(), portal.FriendRequestNumber.NumberText.text);

        // the present and mission badges: the presents held (the day's login bonus among them), the missions cleared and not claimed
        var data = MonoSingleton<UserDataModel>.GetInstance;
        Assert.Equal(data.userPresents.present_list.Count.ToString(), ((PresentPageController)portal.PresentMenu).NumberBubbleController.NumberText.text);
        // The mission badge counts cleared missions whose reward is still unclaimed; the server
        // state starts with one.
        Assert.Equal("1", ((AchievementMenuController)portal.MissionMenu).NumberBubbleController.NumberText.text);

        // the first deck's leader stands on the portal
        Assert.Equal(System.IO.Path.GetFileName(Constants.GetCharacterBust_Path(data.userDecks.Decks[0].GetCharacterAtIndex(0))), Find<PortalCharacterController>().CharacterImage.sprite.name);

        // a tab opens its menu with a transition; a tap during the transition is ignored; the portal tab goes back
        var menus = MenuManager.GetInstance;
        // Shop is tapped while the gacha transition is still running; the asserts below prove that
        // tap was dropped, since the gacha menu ends current and the shop menu stays inactive.
        portal.OnTap_Gacha();
        portal.OnTap_Shop();
        Assert.True(menus.IsInTransition);
        RunUntil(() => !menus.IsInTransition);
        Assert.Same(portal.GachaMenu, menus.CurrentMenu);
        // An alpha of 1 shows the fade-in finished, not just that the menu became current.
        Assert.Equal(1f, portal.GachaMenu.GetComponent<CanvasGroup>().alpha);
        Assert.False(portal.ShopMenu.gameObject.activeSelf);
        portal.OnTap_Other();
        RunUntil(() => !menus.IsInTransition);
        Assert.Same(portal.OtherMenu, menus.CurrentMenu);
        ((OtherMenu)portal.OtherMenu).OnTap_Exit();
        RunUntil(() => !menus.IsInTransition);
        Assert.Same(portal.GachaMenu, menus.CurrentMenu);
        portal.OnTap_Portal();
        RunUntil(() => !menus.IsInTransition);
        Assert.Same(portal.PortalMenu, menus.CurrentMenu);
        Assert.False(portal.GachaMenu.gameObject.activeSelf);

        // stamina recovers over time: one point when the timer runs out
        RunUntil(() => bar.StaminaUI.StaminaCount.text == ((long)user["action_point"] + 1) + "/" + (long)user["max_action_point"], 30 * 200);

        // Loading the top scene unloads the main scene, so no PortalController can be found
        // afterwards.
        portal.OnTap_ToTop();
        RunUntil(() => ActiveScene == "TopScene");
        Assert.Null(Find<PortalController>());
    }

    [Fact]
    public void J8_LoginBonusOfTheDayShowsOnce_NewsOpensOnceADay()
    {
        var portal = ReachPortal();
        var bonus = Find<LoginBonusUIController>();
        Assert.True(bonus.IsVisible);
        // The bonus text names the day's reward, and the next assert finds those 2000 of I9000003
        // already among the client's presents.
        Assert.Equal("Weekly Bonus day 4: Coin x2000\nYour login bonus was sent to the present box.", bonus.RewardText.text);
        Assert.Contains(MonoSingleton<UserDataModel>.GetInstance.userPresents.present_list, p => p.object_id == "I9000003" && p.num == 2000);
        var web = SimpleSingleton<WebViewController>.GetInstance;
        Assert.True(web.IsDisplayed);
        Assert.True(web.WebViews.ContainsKey(GameURL.GameURL_NOTICE));
        // Both the bonus and the news view are closed before the test waits for the bonus object
        // to deactivate.
        bonus.OnTap_OK();
        web.OnTap_Close();
        RunUntil(() => !bonus.gameObject.activeSelf);

        // the same day again: no bonus, no news
        portal.OnTap_ToTop();
        RunUntil(() => ActiveScene == "TopScene");
        Find<TopSceneController>().OnTap_Start();
        RunUntil(() => ActiveScene == "MainScene");
        // Thirty frames pass after the main scene loads, so a bonus or news view that opens late
        // would have appeared before its absence is asserted.
        EngineLoop.Run(30);
        Assert.Null(Find<LoginBonusUIController>());
        Assert.False(web.IsDisplayed);
    }

    [Fact]
    public void LeaderVoice_PicksAmongTheDecksLeaders()
    {
        ReachPortal();
        // Calls the leader picker twenty times and keeps the distinct ids in order; the result
        // must be exactly 101 and 106, so across these calls both deck leaders come up and no
        // other character does.
        var picked = Enumerable.Range(0, 20).Select(i => Helper.VoiceHelper.FindLeaderCharacter().id).Distinct().OrderBy(id => id);
        Assert.Equal(new[] { 101, 106 }, picked);
    }
}
