using System.Linq;
using System.Text.Json.Nodes;
using Models;
using UnityEngine;
using Xunit;

/// <summary>J9 gacha: browse, draw, result, rates.</summary>
public class GachaTests : GameTest
{
    long ServerItem(string id)
    {
        // Throws if the item id is absent; the num field is read as a long.
        return (long)((JsonArray)Server.State["items"]).First(i => (string)i["item_id"] == id)["num"];
    }

    long[] ServerCharacterIds()
    {
        // Snapshot of every character id the server holds, so new ones can be told apart after a
        // draw.
        return ((JsonArray)Server.State["characters"]).Select(c => (long)c["id"]).ToArray();
    }

    static GachaMenu OpenGachaMenu()
    {
        var portal = ReachPortal();
        portal.OnTap_Gacha();
        EngineLoop.Run(30);
        return (GachaMenu)portal.GachaMenu;
    }

    /// <summary>Confirms the draw, touches the screen when the machine or a new character waits for it, until the result is shown.</summary>
    static PlayerCharacterModel[] Draw(GachaMenu menu)
    {
        // The draw only starts once the confirm dialog opened by the price button is accepted.
        Find<DialogYESNOController>().OnTap_YES();
        var result = menu.GachaResultMenu;
        var machine = result.GachaAnimController;
        // Stops when the result menu is current, done processing and the machine idle, or after
        // 3000 frames; the assert below then fails if the result never settled.
        for (int frame = 0; frame < 3000 && !(MenuManager.GetInstance.CurrentMenu == result && !result.IsProcessing && !machine.IsPlayingAnim); frame++)
        {
            // Presses only on every tenth frame, so each press is followed by release frames and
            // counts as a fresh tap; it presses while the gem is not yet tapped or a character-get
            // animation plays.
            Input.SetMouseButton(0, frame % 10 == 0 && (!machine.TappedGem || result.CharaGetAnimController.IsPlayingAnim));
            EngineLoop.Frame();
        }
        // Released here so a held button does not carry into later frames or tests.
        Input.SetMouseButton(0, false);
        Assert.True(MenuManager.GetInstance.CurrentMenu == result && !result.IsProcessing);
        // Each capsule under the result holder carries one drawn character's data, in the holder's
        // order.
        return result.Holder.GetComponentsInChildren<DropCapsuleController>().Select(c => c.Entry.EntryData).ToArray();
    }

    [Fact]
    public void J9_RareDraw_ShowsTheServersCharacters_ChargesGems_TooFewGemsSaysSo()
    {
        var menu = OpenGachaMenu();
        var rare = (GachaEntry)menu.Entries[0];
        Assert.Equal("Rare Gacha", rare.GachaNameText.text);
        Assert.Equal("11 draw(s)\n500 Gem", rare.PriceEntryElements[1].PriceEntryText.text);
        var banner = rare.transform.Find("Frame").GetComponent<BannerController>();
        Assert.Equal("Rare gacha", banner.TargetText.text);
        Assert.NotNull(banner.TargetImage.texture);

        // the rates come from the cached master data, computed by the server from the pool
        rare.RateButton.onClick.Invoke();
        var ok = DialogManager.GetInstance.OKController;
        // These rate lines come from cached master data, so they show without any draw.
        Assert.Equal("Offer rates\nRarity 3: 60%\nRarity 4: 30%\nRarity 5: 10%\n", ok.Content.text);
        ok.OnTap_Button();

        var before = ServerCharacterIds();
        rare.OnTap_PriceEntry_1();
        Assert.Equal("Draw 11 time(s) for 500 Gem?", Find<DialogYESNOController>().Content.text);
        var drawn = Draw(menu);

        // New characters are those whose id was not in the snapshot, kept in the server's order
        // for comparison with the drawn order.
        var server = ((JsonArray)Server.State["characters"]).Where(c => !before.Contains((long)c["id"])).ToArray();
        Assert.Equal(11, drawn.Length);
        Assert.Equal(server.Select(c => (long)c["id"]), drawn.Select(d => (long)d.id));
        Assert.Equal(server.Select(c => (string)c["character_id"]), drawn.Select(d => d.character_id));
        Assert.All(drawn, d => Assert.NotNull(UserDataModel.GetInstance.userCharacters.GetCharacterForID(d.id)));
        // The two item counts summed must equal the 300 the currency label shows after the 500-gem
        // draw.
        Assert.Equal(300, ServerItem("I9000001") + ServerItem("I9000002"));
        Assert.Equal("300", Find<UserInfosUIController>().Currency.text);

        // 500 gems more than the 300 left: the server refuses, the game says so and nothing changes
        menu.GachaResultMenu.OnTap_Exit();
        EngineLoop.Run(30);
        rare.OnTap_PriceEntry_1();
        Find<DialogYESNOController>().OnTap_YES();
        RunUntil(() => DialogManager.GetInstance.CurrentDialog == ok);
        Assert.Equal("You don't have enough gems.", ok.Content.text);
        // A refused draw must leave the server with only the 11 characters from the first draw and
        // the same 300 gems.
        Assert.Equal(before.Length + 11, ServerCharacterIds().Length);
        Assert.Equal(300, ServerItem("I9000001") + ServerItem("I9000002"));
    }

    [Fact]
    public void AutoCountGacha_DrawsAsManyAsThePointsPay_NoDrawsNothing()
    {
        ((JsonArray)Server.State["items"]).First(i => (string)i["item_id"] == "I9000004")["num"] = 350;
        // Before opening, the test set the point item to 350: three draws at 100 points cost 300
        // and leave the 50 checked below.
        var menu = OpenGachaMenu();
        var friend = (GachaEntry)menu.Entries[1];
        Assert.Equal("1 draw(s)\n100 Gacha Point", friend.PriceEntryElements[0].PriceEntryText.text);
        Assert.Equal("3 draw(s)\n300 Gacha Point", friend.PriceEntryElements[1].PriceEntryText.text);

        var before = ServerCharacterIds();
        friend.OnTap_PriceEntry_1();
        Find<DialogYESNOController>().OnTap_NO();
        EngineLoop.Run(30);
        Assert.Equal(before, ServerCharacterIds());

        friend.OnTap_PriceEntry_1();
        // Cancelling first proves NO changes nothing on the server; this second tap then draws
        // three.
        Assert.Equal(3, Draw(menu).Length);
        Assert.Equal(50, ServerItem("I9000004"));
        Assert.Equal("50", menu.GachaPoint.text);
        Assert.True(friend.PriceEntryElements[0].PriceEntryButton.gameObject.activeSelf);
        Assert.False(friend.PriceEntryElements[1].PriceEntryButton.gameObject.activeSelf);
    }

    [Fact]
    public void EndedOrMissingGacha_SaysSo_AndReloadsTheGameData()
    {
        var menu = OpenGachaMenu();
        var rare = (GachaEntry)menu.Entries[0];
        var ok = DialogManager.GetInstance.OKController;

        // 109002: the 11-draw is no longer offered; OK reloads, and the menu shows the server's offer
        Server.State["gachas"][1]["price_list"][1]["draw_count"] = 10;
        // The server's offer was changed to 10 draws while the menu still shows 11, so this
        // request no longer matches.
        rare.OnTap_PriceEntry_1();
        Find<DialogYESNOController>().OnTap_YES();
        RunUntil(() => DialogManager.GetInstance.CurrentDialog == ok);
        Assert.Equal("The gacha has ended.", ok.Content.text);
        ok.OnTap_Button();
        // OK sends the game through LoadApiScene back to MainScene, reloading its data; the test
        // waits for both scenes in turn.
        RunUntil(() => ActiveScene == "LoadApiScene");
        RunUntil(() => ActiveScene == "MainScene");
        EngineLoop.Run(30);
        // The portal and menus are fetched again because the ones held before the reload belong to
        // the old scene.
        var portal = Find<PortalController>();
        portal.OnTap_Gacha();
        EngineLoop.Run(30);
        menu = (GachaMenu)portal.GachaMenu;
        Assert.Equal("10 draw(s)\n500 Gem", ((GachaEntry)menu.Entries[0]).PriceEntryElements[1].PriceEntryText.text);

        // 109001: the gacha is gone
        ((JsonArray)Server.State["gachas"]).RemoveAt(0);
        ((GachaEntry)menu.Entries[1]).OnTap_PriceEntry_0();
        // The first server gacha was removed after the menu loaded, so this draw is expected to
        // fail with the not-found message.
        Find<DialogYESNOController>().OnTap_YES();
        ok = DialogManager.GetInstance.OKController;
        RunUntil(() => DialogManager.GetInstance.CurrentDialog == ok);
        Assert.Equal("The gacha could not be found.", ok.Content.text);
    }
}
