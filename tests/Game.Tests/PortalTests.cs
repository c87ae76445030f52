using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>J7 home: the portal.</summary>
public class PortalTests : GameTest
{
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
        Assert.Equal((ServerItem("I9000001") + ServerItem("I9000002")).ToString(), bar.Currency.text);
        Assert.Equal(ServerItem("I9000004").ToString(), bar.Points.text);
        Assert.Same(Find<StaminaUIController>(), bar.StaminaUI);
        Assert.Equal((long)user["action_point"] + "/" + (long)user["max_action_point"], bar.StaminaUI.StaminaCount.text);

        // badges: free draws from the gacha points (1000 / 100 a draw), the friend requests received (status 21)
        Assert.True(portal.GachaNumber.gameObject.activeSelf);
        Assert.Equal("10", portal.GachaNumber.NumberText.text);
        int requests = ((JsonArray)Server.State["users"]).Count(u => (long)u["status"] == 21);
        Assert.True(portal.FriendRequestNumber.gameObject.activeSelf);
        Assert.Equal(requests.ToString(), portal.FriendRequestNumber.NumberText.text);

        // stamina recovers over time: one point when the timer runs out
        RunUntil(() => bar.StaminaUI.StaminaCount.text == ((long)user["action_point"] + 1) + "/" + (long)user["max_action_point"], 30 * 200);

        portal.OnTap_ToTop();
        RunUntil(() => ActiveScene == "TopScene");
        Assert.Null(Find<PortalController>());
    }
}
