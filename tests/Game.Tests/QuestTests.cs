/*
 * Tests team editing and the quest flow from category to battle start, against the server state.
 * Category waits for the category controller to initialize, then picks the main entry or a named
 * area. PickStage walks the stage, guest and team menus through Current and Tap and ends by
 * confirming on the yes/no dialog. The tests then check the battle data the client received, the
 * stamina on both sides, and that a deck edit or an unfinished battle is still there after a new
 * login or scene load.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>J14 team edit, J16 quests up to the battle.</summary>
public class QuestTests : GameTest
{
    /// <summary>
    /// A null area picks the main category entry. A name picks the first child entry whose Entry
    /// has that name, skipping entries with a null Entry; First throws when no entry matches.
    /// </summary>
    static QuestCategoryEntry Category(string area)
    {
        var categories = Find<QuestCategoryController>();
        RunUntil(() => categories.IsInitialized);
        return area == null ? categories.MainCategoryEntry : categories.GetComponentsInChildren<QuestCategoryEntry>().First(e => e.Entry != null && e.Entry.name == area);
    }

    /// <summary>
    /// Waits only for IsOpen before tapping YES.
    /// </summary>
    static void Yes()
    {
        var yes = DialogManager.GetInstance.YESNOController;
        RunUntil(() => yes.IsOpen);
        yes.OnTap_YES();
    }

    /// <summary>Stage → guest (null: solo) → team → confirm; the quest starts.</summary>
    static TeamEditMenu PickStage(string stage, string guest)
    {
        // The stage is matched by the name of its Normal-difficulty stage.
        Tap(Current<QuestStageMenu>(), s => s.GetFilteredStageForDifficulty(Models.QuestStageModel.DifficultyTypes.Normal).name == stage);
        var guests = Current<QuestGuestMenu>();
        RunUntil(() => guests.IsRefreshed);
        // A null guest means the solo choice, with no helper.
        if (guest == null) guests.OnTap_Solo();
        else Tap(guests, f => f.nickname == guest);
        var team = Current<TeamEditMenu>();
        team.OnTap_Confirm();
        Yes();
        return team;
    }

    /// <summary>
    /// Reads action_point from the server's user object through the server helper I, bypassing the
    /// client model.
    /// </summary>
    long ServerStamina { get { return GameServer.GameServer.I(Server.State["user"], "action_point"); } }

    [Fact]
    public void J14_TeamEdit_ChangesMemberFromCharacterList_SavesDeckOnServer_SurvivesLogin()
    {
        var portal = ReachPortal();
        portal.OnTap_CharacterList();
        Current<CharacterMenu>().OnTap_TeamEdition();
        var team = Current<TeamEditMenu>();
        Assert.Equal(new[] { "Aldo", "Bria", "Cyra", "Dain" }, team.CurrentDeck.MemberEntries.Select(e => e.CharacterName.text));
        var slots = team.FormationController.FormationSlots;
        // Joins the names of a slot's active children, so an empty slot gives "" and formation
        // changes can be waited on as plain strings.
        Func<int, string> inSlot = i => string.Join(",", Enumerable.Range(0, slots[i].childCount).Select(slots[i].GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.name));
        RunUntil(() => inSlot(0) == "C00100(Clone)" && inSlot(8) == "C00400(Clone)");
        team.CurrentDeck.MemberEntries[2].OnTap_FormationInfoButton();   // Cyra leads: the formation turns around her
        // With Cyra leading, the formation is rebuilt: she moves to slot 0, Aldo to slot 2 and
        // Bria to slot 6.
        RunUntil(() => inSlot(0) == "C00300(Clone)" && inSlot(2) == "C00100(Clone)" && inSlot(6) == "C00200(Clone)");

        team.CurrentDeck.MemberEntries[1].OnTap_Member();
        var list = Current<CharacterListMenu>();
        RunUntil(() => !list.IsRefreshing);
        // Aldo is already in the party, so his entry shows the party lock text and cannot be
        // tapped.
        var aldo = list.Entries.OfType<CharacterEntry>().First(e => e.EntryData.id == 101);
        Assert.Equal(Localization.Get("CharacterEntry_Lock_Party"), aldo.LockText.text);
        Assert.False(aldo.Button.interactable);
        // Picking id 110 fills member slot 1 and returns to the same TeamEditMenu instead of
        // opening a new one.
        Tap(list, c => c.id == 110);
        RunUntil(() => team.CurrentDeck.MemberEntries[1].CharacterName.text == "Eris");
        Assert.Same(team, Current<TeamEditMenu>());
        // The server's first deck is saved at once, with 110 in place of the second member.
        Assert.Equal(new long[] { 101, 110, 103, 104 }, ((JsonArray)Server.State["decks"][0]["character"]).Select(x => (long)x));

        // The second deck shows "2", is led by Dall and has no second member.
        team.OnTap_NextDeck();
        Assert.Equal("2", team.DeckNumberText.text);
        Assert.Equal("Dall", team.CurrentDeck.MemberEntries[0].CharacterName.text);
        Assert.False(team.CurrentDeck.MemberEntries[1].MemberElementContainer.activeSelf);

        // After a new login, the client's first deck is rebuilt from the server and still holds
        // 110.
        portal.OnTap_ToTop();
        RunUntil(() => ActiveScene == "TopScene");
        ReachPortal();
        Assert.Equal(new[] { 101, 110, 103, 104 }, UserDataModel.GetInstance.userDecks.Decks[0].character);
    }

    [Fact]
    public void J16_AreaStageGuestTeam_StartsTheServersBattle_StaminaLowered()
    {
        ReachPortal();
        Category(null).OnTap();
        Tap(Current<QuestAreaMenu>(), a => a.name == "Plains");
        var team = PickStage("2-1 Windy Field", "Fiona");
        // The guest chosen as Fiona brings Cyra as the guest character.
        Assert.Equal("Cyra", team.GuestEntry.CharacterName.text);

        var battle = UserDataModel.GetInstance.CurrentBattleData;
        // A nonzero battle_id shows the server started the battle; stamina is checked before the
        // battle scene loads.
        RunUntil(() => battle.battle_id != 0);
        Assert.Equal("15/24", Find<StaminaUIController>().StaminaCount.text);
        RunUntil(() => ActiveScene == "BattleScene");
        Assert.Equal(1021, battle.stage_id);
        Assert.Equal(2001, battle.helper_id);
        Assert.Equal(new[] { "C00100", "C00200", "C00300", "C00400" }, battle.character.Select(c => c.character_id));
        Assert.Equal(2, battle.wave.Count);
        Assert.Equal(15, UserDataModel.GetInstance.UserInfo.action_point);
        Assert.Equal(15, ServerStamina);
    }

    [Fact]
    public void J16_TooLittleStamina_OpensTheRecoveryDialog()
    {
        // Sets the server's stamina to 3 before login, so the client loads that value.
        Server.State["user"]["action_point"] = 3;
        ReachPortal();
        Category(null).OnTap();
        Tap(Current<QuestAreaMenu>(), a => a.name == "Plains");
        PickStage("2-1 Windy Field", null);

        var dialogs = DialogManager.GetInstance;
        RunUntil(() => dialogs.CurrentDialog == dialogs.GemConsumeController && dialogs.GemConsumeController.IsOpen);
        Assert.Equal(Localization.Get("GemConsume_Title_NotEnoughStamina"), dialogs.GemConsumeController.TitleText.text);
        // After thirty frames the game is still in the main scene, with no battle started and the
        // server's stamina still 3.
        EngineLoop.Run(30);
        Assert.Equal("MainScene", ActiveScene);
        Assert.Equal(0, UserDataModel.GetInstance.CurrentBattleData.battle_id);
        Assert.Equal(3, ServerStamina);
    }

    /// <summary>A campaign shows and lowers the stamina cost until its end (server time); the unfinished battle reopens its stage.</summary>
    [Fact]
    public void J16_CampaignsEndAtTheirTime_UnfinishedBattleReopensTheStageInItsMenu()
    {
        // Area 1's campaign halves the cost (value 50) but ended one minute before server time, so
        // the Plains area and its stages must show no campaign and charge the full cost later.
        Server.State["quest"]["normal"]["area"][1]["campaign"] = new JsonObject { ["conf_type"] = 1, ["value"] = 50, ["end_at"] = GameServer.GameServer.Fmt(Server.Now.AddMinutes(-1)) };
        ReachPortal();
        Category("Coin Festival").OnTap();
        var stages = Current<QuestStageMenu>();
        Assert.True(((QuestStageEntry)stages.Entries[0]).Campaign.gameObject.activeSelf);
        PickStage("Festival Stage", null);
        RunUntil(() => ActiveScene == "BattleScene");
        // Each stage here costs 5 from the server's stamina: 15 after this battle and 10 after the
        // Plains battle below.
        Assert.Equal(15, ServerStamina);   // 10, halved
        Assert.Equal(15, UserDataModel.GetInstance.UserInfo.action_point);

        // Reloading the main scene while the battle is unfinished makes the portal ask; Yes
        // reopens that stage's guest menu.
        Load("MainScene");
        Current<PortalMenu>();
        Yes();
        Current<QuestGuestMenu>().OnTap_Exit();
        // Exiting the guest menu shows the stage menu the battle came from, with FromId 100.
        Assert.Equal(100, Current<QuestStageMenu>().FromId);
        Assert.Same(Find<PortalController>().SpecialStageMenu, Current<QuestStageMenu>());   // a custom area's stage reopens in the special stage menu

        Find<PortalController>().OnTap_Portal();
        Current<PortalMenu>();
        Category(null).OnTap();
        var areas = Current<QuestAreaMenu>();
        Tap(areas, a => a.name == "Plains");
        Assert.False(((QuestAreaEntry)areas.Entries.First(e => e.EntryData != null && e.EntryData.name == "Plains")).Campaign.gameObject.activeSelf);
        Assert.False(((QuestStageEntry)Current<QuestStageMenu>().Entries.First(e => e.gameObject.activeSelf)).Campaign.gameObject.activeSelf);
        PickStage("2-1 Windy Field", null);
        RunUntil(() => ActiveScene == "BattleScene");
        Assert.Equal(10, ServerStamina);   // 5, the full cost
    }

    [Fact]
    public void J16_ColosseumStage_ShowsOpponents_ChallengeGoesToTheBattle()
    {
        ReachPortal();
        Category("Colosseum").OnTap();
        // The always-true predicate taps the first stage the menu offers.
        Tap(Current<QuestStageMenu>(), s => true);
        var colosseum = Current<ColosseumMenu>();
        Assert.Equal("Arena Match", colosseum.StageNameText.text);
        Assert.StartsWith("Fiona Lv.30", colosseum.OpponentsText.text);
        colosseum.OnTap_Challenge();
        var guests = Current<QuestGuestMenu>();
        RunUntil(() => guests.IsRefreshed);
        guests.OnTap_Solo();
        Current<TeamEditMenu>().OnTap_Confirm();
        Yes();
        RunUntil(() => ActiveScene == "BattleScene");
        // Both the PvP container's stage and the battle's stage_id are 2001.
        Assert.Equal(2001, UserDataModel.GetInstance.PvpContainer.stageModel.id);
        Assert.Equal(2001, UserDataModel.GetInstance.CurrentBattleData.stage_id);
    }
}
