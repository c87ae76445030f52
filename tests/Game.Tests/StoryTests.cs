/*
 * Tests story playback in the ADV scene, reached either through a new player's boot or from a
 * quest area's scenario menu. Field reads a private instance field of the scene controller by name
 * through reflection, giving the tests the text view, name area, next button and character slots.
 * Each story is tapped or skipped through, then the requests sent and the server state are
 * checked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J17 story: the ADV scene plays the commands the server sent.</summary>
public class StoryTests : GameTest
{
    /// <summary>A new player's boot, as BootTests taps it, up to the tutorial's first story.</summary>
    static void NewPlayerToStory()
    {
        Load("TopScene");
        Find<TopSceneController>().OnTap_Start();
        RunUntil(() => ActiveScene == "LoadApiScene");
        var manager = Find<UserDialogManager>();
        // Matches the current dialog by type and requires it fully open and not closing, so a tap
        // never lands on a dialog that is still changing.
        Func<Type, bool> open = t => t.IsInstanceOfType(manager.CurrentDialog) && manager.CurrentDialog.IsOpen && !manager.CurrentDialog.IsClosing;
        RunUntil(() => open(typeof(UserAgreementDialog)));
        ((UserAgreementDialog)manager.CurrentDialog).OnTap_OK();
        RunUntil(() => open(typeof(UserTopDialog)));
        ((UserTopDialog)manager.CurrentDialog).OnTap_New();
        RunUntil(() => open(typeof(UserNewDialog)));
        var dialog = (UserNewDialog)manager.CurrentDialog;
        dialog.inputField.text = "Alice";
        dialog.OnTap_OK();
        // Allows up to 1500 frames, since account creation and loading come before the story
        // starts.
        RunUntil(() => ActiveScene == "AdvScene", 1500);
    }

    /// <summary>What the missing Adventure prefab would show: the controller's own hold on it.</summary>
    static T Field<T>(object o, string name) where T : class
    {
        // The as cast gives null for a value of the wrong type; an unknown field name makes
        // GetField return null, and GetValue then throws NullReferenceException.
        return o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o) as T;
    }

    [Fact]
    public void J17_TutorialStory_PlaysTextNamesBgAndBgm_TapsThrough_ThenOnToFirstBattle()
    {
        NewPlayerToStory();
        var adv = Find<AdvSceneController>();
        // Waits for stageCmd to be set, which happens before the other fields are read.
        RunUntil(() => Field<object>(adv, "stageCmd") != null);
        var text = Field<GameObject>(adv, "textView").GetComponent<Text>();
        var next = Field<Button>(adv, "next");
        var name = Field<GameObject>(adv, "nameArea").transform.Find("Text").GetComponent<Text>();
        // Slots are Pos1 to Pos5 under go, so slots[0] is Pos1.
        var slots = Enumerable.Range(1, 5).Select(i => Field<GameObject>(adv, "go").transform.Find("Pos" + i).gameObject).ToArray();
        Assert.All(slots, slot => Assert.False(slot.activeSelf));
        var seen = new List<string>();
        // Each of the four lines waits for next, records name, text and the slots fully on stage,
        // then taps next and runs two frames.
        for (int i = 0; i < 4; i++)
        {
            RunUntil(() => next.gameObject.activeSelf);
            if (seen.Count == 0)
            {
                Assert.Equal("1", SoundManager.GetInstance.GetComponent<AudioSource>().clip.name);
                Assert.Equal("B0001", Field<GameObject>(adv, "primaryBg").GetComponent<Image>().sprite.name);
                Assert.Contains("C00700", slots[0].GetComponent<RawImage>().texture.name);
            }
            // the characters on stage: their slots, faded in
            var onStage = string.Join(",", Enumerable.Range(1, 5).Where(p => slots[p - 1].activeSelf && slots[p - 1].GetComponent<RawImage>().color.a == 1f));
            seen.Add(name.text + ": " + text.text + " [" + onStage + "]");
            next.onClick.Invoke();
            EngineLoop.Run(2);
        }
        Assert.Equal(new[] { "Dall: Wake up. The village needs you. [1]", "Dall: Can you stand? [1]", "???: ...Where am I? [1]", "Isaya: Take this sword.\nIt is yours now. [1,3]" }, seen);
        // both leave: faded out after the wait
        RunUntil(() => !slots[0].activeSelf && !slots[2].activeSelf);

        // quest/end_adv marks the story read, tutorial/set saves the next step, and the tutorial goes on to its first battle
        RunUntil(() => ActiveScene == "BattleScene");
        Assert.Equal(TutorialManager.TutorialSteps.Battle_01, SimpleSingleton<TutorialManager>.GetInstance.CurrentStep);
        // The server stores the tutorial step as its integer value.
        Assert.Equal((int)TutorialManager.TutorialSteps.Battle_01, (long)Server.State["user"]["tutorial"]);
        Assert.True((bool)Server.State["quest"]["normal"]["area"][0]["adv"][0]["already_read"]);
    }

    [Fact]
    public void J17_ScenarioFromQuestArea_Skipped_EndsAsSkipped_ClearsItsMission_BackToScenarioMenu()
    {
        var portal = ReachPortal();
        portal.Open_QuestAreaMenu();
        RunUntil(() => !MenuManager.GetInstance.IsInTransition);
        ((QuestAreaMenu)portal.ChapterMenu).Entries.First(e => e.EntryData != null && e.EntryData.id == 2).OnTap();
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == portal.QuestStageMenu);
        ((QuestStageMenu)portal.QuestStageMenu).OnTap_Scenario();
        var scenarios = (QuestScenarioMenu)portal.QuestScenariaMenu;
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == scenarios);
        Assert.Equal(new[] { "The Beginning", "The Journey", "A Stranger" }, scenarios.Entries.Select(e => ((QuestScenarioEntry)e).StageName.text));

        var ended = new List<Hashtable>();
        // Records the request of each quest/end_adv call; the handler stays attached for the rest
        // of the run.
        NetApiManager.GetInstance.ApiResultEvent += (url, result, data, request) => { if (url == "quest/end_adv") ended.Add(request); };
        scenarios.Entries[2].OnTap();
        RunUntil(() => ActiveScene == "AdvScene");
        var adv = Find<AdvSceneController>();
        // Waits until the text view exists and shows the story's first line before reading the
        // speaker's name.
        RunUntil(() => Field<GameObject>(adv, "textView") != null && Field<GameObject>(adv, "textView").GetComponent<Text>().text == "Who goes there?");
        Assert.Equal("Aldo", Field<GameObject>(adv, "nameArea").transform.Find("Text").GetComponent<Text>().text);
        Field<GameObject>(adv, "go").transform.Find("Skip").GetComponent<Button>().onClick.Invoke();

        // quest/end_adv tells a skip (2); the server marks the story read and clears the mission that names it
        RunUntil(() => ActiveScene == "MainScene");
        // Assert.Single fails unless exactly one quest/end_adv was sent, then its result must be
        // 2.
        Assert.Equal(2, (int)Assert.Single(ended)["result"]);
        Assert.True((bool)Server.State["quest"]["normal"]["area"][1]["adv"][0]["already_read"]);
        Assert.Equal(1, (int)Server.State["missions"][4]["status"]);

        // AdvReturner reopens the area, its stages and the scenario menu
        portal = Find<PortalController>();
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == portal.QuestScenariaMenu);
        // The menu stack must hold exactly the area, stage and scenario menus, in that order.
        Assert.Equal(new AMenu[] { portal.ChapterMenu, portal.QuestStageMenu, portal.QuestScenariaMenu }, MenuManager.GetInstance.MenuStack);
    }
}
