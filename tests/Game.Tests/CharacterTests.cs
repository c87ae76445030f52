/*
 * Drives the character tab's screens from the portal: the list with its sorting and details
 * dialog, strengthening, evolution and sale. Each test opens the tab through OpenCharacterTab,
 * which also stores the menu in the field later steps read, then selects characters by id through
 * the shared entry container and confirms with the YES dialog. The assertions compare three views
 * of each change: the test server's state, the client's UserDataModel and the text on screen. The
 * worked numbers below start from 50000 coins and eleven characters, ids 101 to 111.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Models;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J10-J13 characters: list, sort and details, strengthen, evolve, sell.</summary>
public class CharacterTests : GameTest
{
    /// <summary>
    /// Set by OpenCharacterTab, which every test calls first, so the field is never read before it
    /// is assigned.
    /// </summary>
    CharacterMenu menu;

    CharacterMenu OpenCharacterTab()
    {
        var portal = ReachPortal();
        portal.OnTap_CharacterList();
        EngineLoop.Run(20);
        return menu = (CharacterMenu)portal.CharacterList;
    }

    static CharacterEntry Entry(int id)
    {
        // Looks the entry up by character id in the shared container; First throws when no entry
        // has that id, so a sold or consumed id cannot be tapped.
        return (CharacterEntry)CharacterEntryContainer.GetInstance.CharacterEntries.First(e => e.EntryData.id == id);
    }

    static void Tap(params int[] ids)
    {
        // Taps all the ids, then gives the screens 20 frames to settle once rather than after each
        // tap.
        foreach (var id in ids) Entry(id).OnTap();
        EngineLoop.Run(20);
    }

    /// <summary>The shown entries of a list, in their order on the screen.</summary>
    static List<PlayerCharacterModel> Shown(CharacterListMenu list)
    {
        // Reads the entries in child order, which is their order on the screen, and skips inactive
        // or non-entry children so hidden entries do not count.
        return Enumerable.Range(0, list.EntryHolder.childCount).Select(i => list.EntryHolder.GetChild(i).GetComponent<CharacterEntry>())
            .Where(e => e != null && e.gameObject.activeSelf).Select(e => e.EntryData).ToList();
    }

    static void SortBy(CharacterListMenu list, SortComparer.SortStyles style)
    {
        // Opens the sort menu, presses the style's button through its onClick as a tap would, then
        // validates; the chosen style and order are kept in PlayerPrefs.
        list.OnTap_Sort();
        EngineLoop.Run(20);
        list.SortMenu.SortButtons.First(b => b.SortStyle == style).GetComponent<Button>().onClick.Invoke();
        list.SortMenu.OnTap_Validation();
        EngineLoop.Run(20);
    }

    static void Yes()
    {
        DialogManager.GetInstance.YESNOController.OnTap_YES();
        EngineLoop.Run(10);
    }

    /// <summary>
    /// Returns null once the server no longer holds that id, which is how consumed or sold
    /// characters are checked.
    /// </summary>
    JsonObject ServerChar(long id) { return ((JsonArray)Server.State["characters"]).OfType<JsonObject>().FirstOrDefault(c => (long)c["id"] == id); }

    /// <summary>
    /// The client's coin count, compared against Server.ItemCount for the server's side.
    /// </summary>
    static int Coins { get { return UserDataModel.GetInstance.userItems.GetCoins(); } }

    [Fact]
    public void J10_List_SortByLevelAndInvert_InvertKeptForAnotherStyle_DetailsShowStatsAndSkill_Favourite()
    {
        OpenCharacterTab().OnTap_CharacterList();
        var list = (CharacterListMenu)menu.CharacterList;
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == list && !MenuManager.GetInstance.IsInTransition);
        Assert.Equal(1f, list.GetComponent<CanvasGroup>().alpha);
        // The count shows owned characters over the cap of 50.
        Assert.Equal(((JsonArray)Server.State["characters"]).Count + " / 50", list.CharCountText.text);
        Assert.Equal(((JsonArray)Server.State["characters"]).Select(c => (int)c["id"]).OrderBy(x => x), Shown(list).Select(c => c.id).OrderBy(x => x));

        SortBy(list, SortComparer.SortStyles.Level);
        Assert.Equal("Level", list.SortStyleText.text);
        Assert.Equal(SortComparer.SortStyles.Level, PlayerPrefsHelper.GetSortType(PlayerPrefsHelper.SortTypes.Characters));
        // Level sorts highest first; inverting turns it to lowest first and saves the order flag.
        Assert.Equal(Shown(list).Select(c => c.level).OrderByDescending(x => x), Shown(list).Select(c => c.level));
        list.OnTap_InvertSort();
        Assert.Equal(Shown(list).Select(c => c.level).OrderBy(x => x), Shown(list).Select(c => c.level));
        Assert.True(PlayerPrefsHelper.GetSortOrder(PlayerPrefsHelper.SortTypes.Characters));
        // another style keeps the inverted order
        SortBy(list, SortComparer.SortStyles.HP);
        // HP rising shows that the inverted flag carried over to the new style.
        Assert.Equal(Shown(list).Select(c => c.hp).OrderBy(x => x), Shown(list).Select(c => c.hp));

        Tap(101);
        var details = DialogManager.GetInstance.CharacterDetailsController;
        Assert.True(details.IsOpen);
        Assert.Equal("Aldo", details.CharacterName.text);
        Assert.Equal(Entry(101).EntryData.hp.ToString(), details.HPText.text);
        Assert.Equal("Flame Slash", details.SkillInfoController.SkillName.text);
        Assert.Equal("1/5", details.SkillInfoController.SkillLevel.text);

        // Marking a favourite asks for confirmation; afterwards both the model's flag and the
        // entry's visual are set.
        details.OnTap_Favorite();
        Yes();
        Assert.True(Entry(101).EntryData.IsFavorite);
        Assert.True(Entry(101).FavoriteVisual.activeSelf);
        details.OnTap_Close();
    }

    [Fact]
    public void SortOrders_HighestFirstOrElementAscending_FavouritesFirst_NewestFirst()
    {
        OpenCharacterTab().OnTap_CharacterList();
        var list = (CharacterListMenu)menu.CharacterList;
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == list);
        PlayerPrefsHelper.AddCharacterToFavorite(Entry(105).EntryData);

        // Negated keys turn the highest-first styles into ascending ones, so one OrderBy check
        // fits every style, while element and type sort ascending on the raw value. Example:
        // attacks 500 then 300 on screen give keys -500 then -300, already ascending.
        var keys = new Dictionary<SortComparer.SortStyles, Func<PlayerCharacterModel, int>>
        {
            { SortComparer.SortStyles.AddedTime, c => -c.id },
            { SortComparer.SortStyles.Attack, c => -c.attack },
            { SortComparer.SortStyles.HP, c => -c.hp },
            { SortComparer.SortStyles.Rarity, c => -c.rarity_id },
            { SortComparer.SortStyles.Cost, c => -c.cost },
            { SortComparer.SortStyles.Attribut, c => c.element_id },
            { SortComparer.SortStyles.Type, c => c.type_id },
        };
        foreach (var key in keys)
        {
            SortBy(list, key.Key);
            Assert.Equal(Shown(list).Select(key.Value).OrderBy(x => x), Shown(list).Select(key.Value));
        }
        SortBy(list, SortComparer.SortStyles.Favorite);
        // Favourite puts 105, marked above, first and orders the rest newest first, that is by
        // descending id.
        Assert.Equal(105, Shown(list)[0].id);
        Assert.Equal(Shown(list).Skip(1).Select(c => c.id).OrderByDescending(x => x), Shown(list).Skip(1).Select(c => c.id));
    }

    [Fact]
    public void J11_Strengthen_BaseAndTwoMaterials_SimulatedThenCombined()
    {
        OpenCharacterTab().OnTap_Strengthening();
        var strengthen = menu.CharacterStrengthen;
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == strengthen.CharacterListMenu);
        Tap(102);
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == strengthen);
        Assert.Equal("Bria", strengthen.BaseEntry.Name.text);
        Assert.False(strengthen.Validate.interactable);

        strengthen.OnTap_Materials();
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == strengthen.MaterialListMenu);
        // Neither the base nor a deck member can be picked as a material.
        Assert.False(Entry(102).Button.interactable);   // the base
        Assert.False(Entry(103).Button.interactable);   // a deck member
        Tap(107, 109);
        // 107 and 109 give 500 exp each, summed to 1000.
        Assert.Equal("1000", strengthen.MaterialListMenu.Exp.text);
        strengthen.MaterialListMenu.OnTap_Validate();
        RunUntil(() => strengthen.PriceText.text == "1000");
        Assert.Equal("11", strengthen.ResultEntry.LvlText.text);   // 200 + 2 x 500 exp: level 11
        // The simulation changes nothing on the server: 102 stays level 5 until the combine is
        // confirmed.
        Assert.Equal(5, (long)ServerChar(102)["level"]);
        Assert.True(strengthen.Validate.interactable);

        int coins = Coins;
        strengthen.OnTap_Validate();
        Yes();
        RunUntil(() => DialogManager.GetInstance.CharacterDetailsController.IsOpen);
        var level = (long)ServerChar(102)["level"];
        // The check allows a level above the simulated 11.
        Assert.True(level >= 11);
        Assert.Null(ServerChar(107));
        Assert.Null(ServerChar(109));
        // 50000 less the 1000 price; both materials are gone on the server and in the model, and
        // the details dialog shows the new level.
        Assert.Equal(49000, Server.ItemCount(GameServer.GameServer.Coin));
        Assert.Equal(coins - 1000, Coins);
        Assert.Equal(level, UserDataModel.GetInstance.userCharacters.GetCharacterForID(102).level);
        Assert.Null(UserDataModel.GetInstance.userCharacters.GetCharacterForID(107));
        Assert.Equal(level.ToString(), DialogManager.GetInstance.CharacterDetailsController.LvlText.text);
        Assert.True(strengthen.AnimController.IsPlayingAnim);
        RunUntil(() => !strengthen.AnimController.IsPlayingAnim);
    }

    [Fact]
    public void Strengthen_RareMaterialAsksAgain_PriceOverTheCoinsCannotBeValidated()
    {
        // Cuts the coins to 1500, so one material's 1200 can be paid but two materials' 2400
        // cannot.
        Server.State["items"].AsArray().First(i => (string)i["item_id"] == GameServer.GameServer.Coin)["num"] = 1500;
        OpenCharacterTab().OnTap_Strengthening();
        var strengthen = menu.CharacterStrengthen;
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == strengthen.CharacterListMenu);
        Tap(106);   // level 12: 1200 coins a material
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == strengthen);
        strengthen.OnTap_Materials();
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == strengthen.MaterialListMenu);
        Tap(111);   // rarity 3
        strengthen.MaterialListMenu.OnTap_Validate();
        RunUntil(() => strengthen.PriceText.text == "1200");

        strengthen.OnTap_Validate();
        Yes();
        var caution = DialogManager.GetInstance.RareCautionController;
        Assert.True(caution.IsOpen);
        // Declining the rare caution cancels the combine: 111 is kept and no coins are spent.
        caution.OnTap_NO();
        EngineLoop.Run(30);
        Assert.NotNull(ServerChar(111));
        Assert.Equal(1500, Server.ItemCount(GameServer.GameServer.Coin));

        strengthen.OnTap_Materials();
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == strengthen.MaterialListMenu);
        Tap(107);
        strengthen.MaterialListMenu.OnTap_Validate();
        RunUntil(() => strengthen.PriceText.text == "2400");
        // At 2400, above the 1500 held, Validate is off and the price takes the unpayable colour.
        Assert.False(strengthen.Validate.interactable);
        Assert.Equal(strengthen.CanNotPayPriceColor, strengthen.PriceText.color);
    }

    [Fact]
    public void J12_Evolve_PathAndCostFromTheServer_ReplacesTheCharacterInDeckAndHelper()
    {
        OpenCharacterTab().OnTap_Evolution();
        var evolution = menu.CharacterEvolution;
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == evolution.CharacterListMenu);
        // 102 has no evolution path, so its entry cannot be chosen.
        Assert.False(Entry(102).Button.interactable);   // no evolution path
        Tap(101);
        // The result and the material come from the server's answer, awaited until the 1000 price
        // shows.
        RunUntil(() => evolution.PriceText.text == "1000");
        Assert.Equal("Aldo the Brave", evolution.ResultEntry.Name.text);
        Assert.Equal(108, evolution.MaterialEntries[0].EntryData.id);
        Assert.True(evolution.Validate.interactable);

        evolution.OnTap_Validate();
        Yes();
        RunUntil(() => DialogManager.GetInstance.CharacterDetailsController.IsOpen);
        var evolved = ((JsonArray)Server.State["characters"]).Single(c => (string)c["character_id"] == "C00101");
        // The evolved character gets a new id, found by its character id C00101.
        int id = (int)(long)evolved["id"];
        Assert.Null(ServerChar(101));
        Assert.Null(ServerChar(108));
        Assert.Equal(49000, Server.ItemCount(GameServer.GameServer.Coin));
        // The new id takes 101's place in the first deck's first slot and as helper, on the server
        // and in the model alike.
        Assert.Equal(id, (long)Server.State["decks"][0]["character"][0]);
        Assert.Equal(id, (long)Server.State["user"]["helper"]);
        var data = UserDataModel.GetInstance;
        Assert.Equal(49000, Coins);
        Assert.Null(data.userCharacters.GetCharacterForID(101));
        Assert.Equal("C00101", data.userCharacters.GetCharacterForID(id).character_id);
        Assert.Equal(id, data.userDecks.Decks[0].character[0]);
        Assert.Equal(id, data.UserInfo.helper);
        Assert.Equal("Aldo the Brave", DialogManager.GetInstance.CharacterDetailsController.CharacterName.text);
        Assert.True(evolution.AnimController.CanPlayNextAnim);
    }

    [Fact]
    public void J13_Sell_TwoWithTheRareCaution_CoinsCredited()
    {
        OpenCharacterTab().OnTap_CharacterSale();
        var sell = (CharacterSellMenu)menu.CharacterSell;
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == sell);
        // Clicking through the host checks that a greyed deck member cannot be selected: the count
        // stays 0.
        GameHost.Execute("click CharacterEntry#7");   // a deck member, greyed: the host's click presses only what a finger can
        Assert.Equal("0", sell.SelectedCardCountText.text);
        Tap(111, 105);
        Assert.Equal("510", sell.SellValueText.text);   // 400 + 10 a level above 1, 80 + 20

        sell.OnTap_Validate();
        EngineLoop.Run(10);
        Assert.Equal("Sell 2 character(s) for 510 coins?", DialogManager.GetInstance.YESNOController.Content.text);
        Yes();
        var caution = DialogManager.GetInstance.RareCautionController;
        Assert.True(caution.IsOpen);
        caution.OnTap_YES();
        // 50000 plus the 510 sale; server, model and status bar agree, and the count drops from 11
        // to 9.
        RunUntil(() => Coins == 50510);
        Assert.Null(ServerChar(105));
        Assert.Null(ServerChar(111));
        Assert.Equal(50510, Server.ItemCount(GameServer.GameServer.Coin));
        Assert.Equal("50510", UserInfosUIController.GetInstance.Coins.text);
        Assert.Equal("9 / 50", sell.CharCountText.text);
        Assert.Equal("0", sell.SelectedCardCountText.text);
    }

    [Fact]
    public void SelectionLimits_SaleAndMaterialCapsFromTheServer_DeckMembersFavouritesAndTheHelperLocked()
    {
        // Caps of 2 for sale and 3 for materials, with 111 made the helper, are set before the tab
        // opens so the client reads them.
        Server.State["config"]["character_sale_max_count"] = 2;
        Server.State["config"]["combine_material_max_count"] = 3;
        Server.State["user"]["helper"] = 111;
        OpenCharacterTab();
        // Making 110 a favourite locks it for sale.
        PlayerPrefsHelper.AddCharacterToFavorite(UserDataModel.GetInstance.userCharacters.GetCharacterForID(110));
        menu.OnTap_CharacterSale();
        var sell = (CharacterSellMenu)menu.CharacterSell;
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == sell);
        // The locked ids include deck members, the favourite 110 and the helper 111.
        Assert.Equal(new[] { 101, 102, 103, 104, 106, 110, 111 }, CharacterEntryContainer.GetInstance.CharacterEntries.Cast<CharacterEntry>().Where(e => !e.Button.interactable).Select(e => e.EntryData.id).OrderBy(x => x));
        Assert.Equal(Localization.Get("CharacterEntry_Lock_Party"), Entry(101).LockText.text);
        // With the cap of 2, the third tap on 109 selects nothing.
        Tap(105, 107, 109);
        Assert.Equal("2", sell.SelectedCardCountText.text);
        Assert.False(Entry(109).SelectedVisual.activeSelf);
        sell.OnTap_Exit();
        EngineLoop.Run(20);

        menu.OnTap_Strengthening();
        var strengthen = menu.CharacterStrengthen;
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == strengthen.CharacterListMenu);
        Tap(102);
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == strengthen);
        strengthen.OnTap_Materials();
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == strengthen.MaterialListMenu);
        // Four taps against the material cap of 3 leave three selected.
        Tap(105, 107, 108, 109);
        Assert.Equal("3", strengthen.MaterialListMenu.SelectedCardCountText.text);
    }
}
