using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using BattleSteps = BattleTutorialController.BattleTutorialSteps;

/// <summary>J23 the tutorial: story, first battle, story, then the portal's combine, battle select, gacha and conclusion, each step saved.</summary>
public class TutorialTests : GameTest
{
    long ServerStep { get { lock (Server.SyncRoot) return L(Server.State["user"]["tutorial"]); } }

    /// <summary>
    /// Parsing the node's JSON text reads an integer the same way whatever the node holds; a
    /// non-integer value throws.
    /// </summary>
    static long L(JsonNode n) { return long.Parse(n.ToJsonString()); }

    static void Touch()
    {
        Input.SetMouseButton(0, true);
        EngineLoop.Run(1);
        Input.SetMouseButton(0, false);
    }

    /// <summary>What the screen asks for, then a few frames: a story's Next, the tutorial's dialog, the target the tutorial brought before its input
    /// cache (pressed as the event system presses it: the button, then the tutorial's click handler; in battle a unit's skill, a formation),
    /// the result's pop-up and Next; else a touch (the battle's end, the gacha machine, a new character).</summary>
    static void Step()
    {
        var next = GameObject.Find("Next");
        var ui = ASingleton<TutorialUIController>.HasInstance() ? TutorialUIController.GetInstance : null;
        var result = Find<BattleResultUIController>();
        // The tutorial lifts its target onto a canvas sorted at its own order plus the offset, so
        // the first button found there is the one it wants pressed.
        var target = ui == null || !ui.TapIcon.gameObject.activeSelf ? null : Object.FindObjectsOfType<Canvas>().Where(c => c.overrideSorting
            && c.sortingOrder == ui.TutorialCanvas.sortingOrder + TutorialUIController.TargetSortingOrderOffset).SelectMany(c => c.GetComponentsInChildren<Button>()).FirstOrDefault();
        // The order matters: a story's Next and the dialog take precedence over any target, and a
        // plain touch comes only when nothing else applies.
        if (next != null) next.GetComponent<Button>().onClick.Invoke();
        else if (ui != null && ui.IsInExplanation) ui.OnTap_DialogButton();
        else if (target != null) ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        else if (result != null && result.TeamResultController.TeamRewardPopUp.IsOpen) result.TeamResultController.TeamRewardPopUp.OnTap_OK();
        else if (result != null && result.IsInAnim && !result.TeamResultController.IsInProcess) result.OnTap_Next();
        else Touch();
        EngineLoop.Run(10);
    }

    [Fact]
    public void J23_NewPlayer_WalksEveryStep_SavedOneByOne_ThenBootsStraightToThePortal()
    {
        lock (Server.SyncRoot) Server.State["user"]["tutorial"] = 0L;
        ObscuredPrefs.SetString("uuid", "seed-uuid-0001");
        ObscuredPrefs.SetString("password", "seed-password-0001");
        Load("TopScene");
        Find<TopSceneController>().OnTap_Start();
        RunUntil(() => ActiveScene == "AdvScene", 1500);

        var steps = new List<long>();
        var battleSteps = new HashSet<BattleSteps>();
        // Capped at 1500 passes so that a stuck tutorial fails the assertions below instead of
        // hanging.
        for (int i = 0; i < 1500 && !(ServerStep == 999 && !PortalTutorialManager.GetInstance.enabled); i++)
        {
            // LastOrDefault gives 0 on an empty list and the first step is also 0, so the Count
            // check is what records that first 0; after it, each server step is added once, when
            // it changes.
            if (steps.LastOrDefault() != ServerStep || steps.Count == 0) steps.Add(ServerStep);
            // A set records only which battle steps appeared, not their order or count.
            if (ActiveScene == "BattleScene") battleSteps.Add(BattleTutorialManager.GetInstance.BattleTutorial.CurrStep);
            Step();
        }

        // story, battle, story (3 skipped), combine, battle select, battle, gacha, conclusion, finished
        Assert.Equal(new long[] { 0, 1, 2, 4, 5, 6, 7, 8, 999 }, steps);
        // Superset, since steps beyond these may also appear.
        Assert.Superset(new HashSet<BattleSteps> { BattleSteps.Intro_Explanation, BattleSteps.Skill_Explanation, BattleSteps.Skill_Tap, BattleSteps.HealExplanation,
            BattleSteps.Formation_Explanation, BattleSteps.Formation_Tap, BattleSteps.END }, battleSteps);
        Assert.Equal("MainScene", ActiveScene);
        Assert.True(TutorialManager.GetInstance.IsFinished);
        lock (Server.SyncRoot)
        {
            var characters = Server.State["characters"].AsArray();
            Assert.NotEqual(103, L(Server.State["decks"][0]["character"][2]));                           // the third member changed
            Assert.Contains(characters, c => (string)c["character_id"] == "C00720");                        // the starter gacha's Noel
            Assert.Equal(250, L(Server.State["items"].AsArray().First(x => (string)x["item_id"] == "I9000001")["num"]));
        }

        // the next start logs in and goes straight to the portal
        var scenes = new List<string>();
        // Subscribed only now, so the list holds just the second start's scene loads.
        SceneManager.sceneLoaded += (scene, mode) => scenes.Add(scene.name);
        Load("TopScene");
        Find<TopSceneController>().OnTap_Start();
        RunUntil(() => ActiveScene == "MainScene", 1500);
        Assert.DoesNotContain("TutorialScene", scenes);
        Assert.DoesNotContain(UserDataModel.GetInstance.GachaInfo.gachaList, g => g.gacha_id == 4);   // the starter gacha was the tutorial's
    }

    [Fact]
    public void J23_Rules_TheMapStepHasNoStepOfItsOwn_ABootAtTheSecondBattleStartsItWithoutPrompts()
    {
        var manager = TutorialManager.GetInstance;
        // Step 3 has no step of its own, so 2 and 4 are each other's neighbours.
        Assert.Equal(4, manager.GetNextTutorialStep(2));
        Assert.Equal(2, manager.GetPrevTutorialStep(4));
        Assert.Equal(9, manager.GetNextTutorialStep(8));

        // a player who left during the battle select's battle boots into the tutorial area's second stage again, with no prompts
        lock (Server.SyncRoot) Server.State["user"]["tutorial"] = 6L;
        ObscuredPrefs.SetString("uuid", "seed-uuid-0001");
        ObscuredPrefs.SetString("password", "seed-password-0001");
        Load("TopScene");
        Find<TopSceneController>().OnTap_Start();
        RunUntil(() => ActiveScene == "BattleScene", 1500);
        lock (Server.SyncRoot) Assert.Equal(1012, L(Server.State["active_battle"]["stage_id"]));
        // Enough frames for any prompt to show before checking that none did.
        EngineLoop.Run(200);
        Assert.Equal(BattleSteps.None, BattleTutorialManager.GetInstance.BattleTutorial.CurrStep);
        Assert.False(TutorialUIController.GetInstance.IsInExplanation);
    }
}
