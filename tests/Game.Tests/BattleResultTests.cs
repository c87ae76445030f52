using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using States = BattlePhaseManager.States;

/// <summary>J25 the battle result: quest/end, the result screen and its pop-ups, the friend request, Next back through the boot.</summary>
public class BattleResultTests : GameTest
{
    /// <summary>From the portal (Training Grounds) or its stage menu, where a battle's end comes back to: the stage → the guest (null: solo)
    /// → confirm and Yes, then the battle until it reaches that state.</summary>
    static void Battle(string stage, string guest, States end, bool fromPortal = true)
    {
        var categories = Find<QuestCategoryController>();
        // Coming back from the stage menu, which is already open, skips the category list.
        if (fromPortal) RunUntil(() => categories.IsInitialized);
        if (fromPortal) categories.GetComponentsInChildren<QuestCategoryEntry>().First(e => e.Entry != null && e.Entry.name == "Training Grounds").OnTap();
        // The stage is picked by the name of its Normal-difficulty stage.
        Tap(Current<QuestStageMenu>(), s => s.GetFilteredStageForDifficulty(Models.QuestStageModel.DifficultyTypes.Normal).name == stage);
        var guests = Current<QuestGuestMenu>();
        RunUntil(() => guests.IsRefreshed);
        if (guest == null) guests.OnTap_Solo();
        else Tap(guests, f => f.nickname == guest);
        Current<TeamEditMenu>().OnTap_Confirm();
        RunUntil(() => DialogManager.GetInstance.YESNOController.IsOpen);
        DialogManager.GetInstance.YESNOController.OnTap_YES();
        // HasInstance is checked first, so GetInstance is never asked for before the battle scene
        // makes one.
        RunUntil(() => ActiveScene == "BattleScene" && BattlePhaseManager.HasInstance() && BattlePhaseManager.GetInstance.CurrentState == end, 3000);
    }

    /// <summary>A touch on the screen for a frame.</summary>
    static void Touch()
    {
        Input.SetMouseButton(0, true);
        EngineLoop.Run(1);
        Input.SetMouseButton(0, false);
        EngineLoop.Run(1);
    }

    /// <summary>Touches until what waits for one is done (a new character's get animation).</summary>
    static void TouchUntil(Func<bool> done)
    {
        // Gives up after 300 touches, and the assert then fails the test instead of letting it
        // loop.
        for (int i = 0; i < 300 && !done(); i++) Touch();
        Assert.True(done());
    }

    /// <summary>The team's reward pop-ups closed, then Next (tapped till it is taken): the result is merged and the game boots again to the portal.</summary>
    static void Next(BattleResultUIController ui)
    {
        var popUp = ui.TeamResultController.TeamRewardPopUp;
        // Each pass does one thing. It closes the reward pop-up once its OK can be pressed, else
        // it taps Next once the team result is no longer busy. This repeats until the boot has
        // reached MainScene.
        RunUntil(() =>
        {
            if (popUp.IsOpen && popUp.OKButton.interactable) popUp.OnTap_OK();
            else if (!ui.TeamResultController.IsInProcess) ui.OnTap_Next();
            return ActiveScene == "MainScene";
        }, 1500);
        EngineLoop.Run(30);
    }

    JsonNode ServerUser(string nickname) { return Server.State["users"].AsArray().First(u => (string)u["nickname"] == nickname); }

    [Fact]
    public void J25_TrialOfWaves_Won_CoinsExpDropsNewCharacterTeamReward_FriendRequestToStranger_NextToPortal()
    {
        ReachPortal();
        Battle("Trial of Waves", "Kai", States.DisplayResult);
        Touch();

        // quest/end: the drops' coins and the exp counted up, the stage's 400 coins counted into the status bar
        var ui = Find<BattleResultController>().resultController;
        RunUntil(() => ui.StageRewardController.IsOpen, 1500);
        // Worked numbers: 40 coins from drops and 60 exp. The status bar's 50440 is the starting
        // 50000 plus 400 + 40.
        Assert.Equal("40", ui.CoinText.text);
        Assert.Equal("60", ui.ExpText.text);
        Assert.Equal("50440", UserInfosUIController.GetInstance.Coins.text);
        Assert.Equal("260/500", UserInfosUIController.GetInstance.UserExpUI.GetComponentInChildren<UnityEngine.UI.Text>().text);
        // Once the battle has ended, the server no longer keeps an active battle.
        Assert.Null(Server.State["active_battle"]);

        // the first clear's new character: its get animation waits for a touch, then it is no longer new
        var isaya = ui.StageRewardController.ItemRewardHolder.GetComponentInChildren<DropCapsuleController>().Entry.EntryData;
        Assert.Equal("C00710", isaya.character_id);
        RunUntil(() => ui.CharaGetAnimController.IsPlayingAnim);
        TouchUntil(() => ui.StageRewardController.IsOpen && ui.StageRewardController.OKButton.interactable);
        Assert.False(isaya.IsDropNew);
        ui.StageRewardController.OnTap_OK();

        // the team: luck 5 + Kai's 2 opens the first of three rewards; Kai is no friend: the request button
        var team = ui.TeamResultController;
        RunUntil(() => team.TeamRewardPopUp.IsOpen);
        // Team luck is 7, that is 5 plus Kai's 2.
        Assert.Equal("7", team.TeamLuckText.text);
        Assert.Equal("10", team.GuestPointReward.text);
        Assert.Equal("0", team.FriendPointReward.text);
        Assert.True(team.TeamRewardEntries[0].OpenContainer.activeSelf);
        Assert.True(team.TeamRewardEntries[1].LockContainer.activeSelf);
        Assert.True(team.FriendButton.gameObject.activeSelf);
        team.OnTap_FriendButton();
        DialogManager.GetInstance.FriendRequestController.OnTap_YES();
        RunUntil(() => DialogManager.GetInstance.OKController.IsOpen);
        DialogManager.GetInstance.OKController.OnTap_Button();
        RunUntil(() => team.FriendRequestedContainer.activeSelf && !team.FriendButton.gameObject.activeSelf);
        // The server records the request on Kai's entry.
        Assert.Equal(11, (int)ServerUser("Kai")["status"]);

        // Next: the boot again, the status bar with the rewards (400 + 40 coins, 5 gems, Kai's 10 points), Isaya in the box
        Next(ui);
        Assert.Equal("50440", UserInfosUIController.GetInstance.Coins.text);
        Assert.Equal("805", UserInfosUIController.GetInstance.Currency.text);
        Assert.Equal("1010", UserInfosUIController.GetInstance.Points.text);
        Assert.Contains(UserDataModel.GetInstance.userCharacters.Characters, c => c.character_id == "C00710");
    }

    /// <summary>A win over a level's edge opens the level up; the area's last stage cleared, its reward; a friend's points split;
    /// a loss grants nothing and goes on the same way.</summary>
    [Fact]
    public void J25_Rules_LevelUp_AreaReward_FriendHelper_LossGrantsNothing()
    {
        // 1450 + this win's 60 exp = 1510, which passes 1500, so the level goes from 5 to 6.
        Server.State["user"]["exp"] = 1450;   // level 5 ends at 1500
        // The later loss must leave this count at 1.
        Server.State["quest"]["custom"][2]["stage"][1]["normal"]["clear_cnt"] = 1;
        ReachPortal();
        Battle("Trial of Waves", "Fiona", States.DisplayResult);
        Touch();
        var ui = Find<BattleResultController>().resultController;
        RunUntil(() => ui.LevelUpController.IsOpen, 1500);
        Assert.Equal("Lv.5", ui.LevelUpController.Level_Original.text);
        Assert.Equal("Lv.6", ui.LevelUpController.Level_New.text);
        Assert.Equal("Max stamina: 25", ui.LevelUpController.NewMaxStaminaText.text);
        Assert.Equal("6", UserInfosUIController.GetInstance.Level.text);
        ui.LevelUpController.OnTap_OK();
        TouchUntil(() => ui.StageRewardController.IsOpen && ui.StageRewardController.OKButton.interactable); // the new character
        ui.StageRewardController.OnTap_OK();
        RunUntil(() => ui.AreaRewardController.IsOpen && ui.AreaRewardController.OKButton.interactable);
        Assert.Equal("Area Reward", ui.AreaRewardController.TitleWindow.text);
        ui.AreaRewardController.OnTap_OK();
        var team = ui.TeamResultController;
        RunUntil(() => team.TeamRewardPopUp.IsOpen);
        Assert.Equal("10", team.GuestPointReward.text);
        // Fiona is a friend, so friend points are granted too and no request button is shown.
        Assert.Equal("10", team.FriendPointReward.text);
        Assert.False(team.FriendButton.gameObject.activeSelf);
        Next(ui);
        Assert.Equal("6", UserInfosUIController.GetInstance.Level.text);
        Assert.Equal("25/25", Find<StaminaUIController>().StaminaCount.text);
        // Worked number: 1000 plus guest 10 plus friend 10 = 1020.
        Assert.Equal("1020", UserInfosUIController.GetInstance.Points.text);
        Assert.Equal("50940", UserInfosUIController.GetInstance.Coins.text); // 40 + 400 + the second team reward's 500
        Assert.Equal("815", UserInfosUIController.GetInstance.Currency.text); // 5 + the area's 10

        // a loss (no continue), from the stage menu the portal reopened: quest/end result 2, nothing counted, nothing granted; Next all the same
        Battle("Dragon's Abyss", null, States.AskForContinue, false);
        RunUntil(() => DialogManager.GetInstance.GemConsumeController.IsOpen);
        // Declining the continue lets the battle move on to the result.
        DialogManager.GetInstance.GemConsumeController.OnClick_NO();
        RunUntil(() => BattlePhaseManager.GetInstance.CurrentState == States.DisplayResult, 600);
        Touch();
        ui = Find<BattleResultController>().resultController;
        // Both must hold: the result shown and the server's active battle cleared.
        RunUntil(() => ui.gameObject.activeSelf && Server.State["active_battle"] == null);
        Assert.Equal("0", ui.CoinText.text);
        Assert.Equal("0", ui.ExpText.text);
        Assert.Equal(1, (int)Server.State["quest"]["custom"][2]["stage"][1]["normal"]["clear_cnt"]);
        Next(ui);
        Assert.Equal("50940", UserInfosUIController.GetInstance.Coins.text);
        Assert.Equal("6", UserInfosUIController.GetInstance.Level.text);
    }
}
