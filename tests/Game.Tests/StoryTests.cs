using System;
using System.Collections.Generic;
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
        Func<Type, bool> open = t => t.IsInstanceOfType(manager.CurrentDialog) && manager.CurrentDialog.IsOpen && !manager.CurrentDialog.IsClosing;
        RunUntil(() => open(typeof(UserAgreementDialog)));
        ((UserAgreementDialog)manager.CurrentDialog).OnTap_OK();
        RunUntil(() => open(typeof(UserTopDialog)));
        ((UserTopDialog)manager.CurrentDialog).OnTap_New();
        RunUntil(() => open(typeof(UserNewDialog)));
        var dialog = (UserNewDialog)manager.CurrentDialog;
        dialog.inputField.text = "Alice";
        dialog.OnTap_OK();
        RunUntil(() => ActiveScene == "AdvScene", 1500);
    }

    /// <summary>What the missing Adventure prefab would show: the controller's own hold on it.</summary>
    static T Field<T>(object o, string name) where T : class
    {
        return o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o) as T;
    }

    [Fact]
    public void J17_TutorialStory_PlaysTextNamesBgAndBgm_TapsThrough_ThenOnToFirstBattle()
    {
        NewPlayerToStory();
        var adv = Find<AdvSceneController>();
        RunUntil(() => Field<object>(adv, "stageCmd") != null);
        var text = Field<GameObject>(adv, "textView").GetComponent<Text>();
        var next = Field<Button>(adv, "next");
        var name = Field<GameObject>(adv, "nameArea").transform.Find("Text").GetComponent<Text>();
        var seen = new List<string>();
        for (int i = 0; i < 20 && ActiveScene == "AdvScene"; i++)
        {
            RunUntil(() => ActiveScene != "AdvScene" || next && next.gameObject.activeSelf);
            if (ActiveScene != "AdvScene") break;
            if (seen.Count == 0)
            {
                Assert.Equal("1", SoundManager.GetInstance.GetComponent<AudioSource>().clip.name);
                Assert.Equal("B0001", Field<GameObject>(adv, "primaryBg").GetComponent<Image>().sprite.name);
            }
            seen.Add(name.text + ": " + text.text);
            next.onClick.Invoke();
            EngineLoop.Run(2);
        }
        Assert.Equal(new[] { "Dall: Wake up. The village needs you.", "Dall: Can you stand?", "???: ...Where am I?", "Isaya: Take this sword.\nIt is yours now." }, seen);

        // quest/end_adv marks the story read, tutorial/set saves the next step, and the tutorial goes on to its first battle
        RunUntil(() => ActiveScene == "BattleScene");
        Assert.Equal(TutorialManager.TutorialSteps.Battle_01, SimpleSingleton<TutorialManager>.GetInstance.CurrentStep);
        Assert.Equal((int)TutorialManager.TutorialSteps.Battle_01, (long)Server.State["user"]["tutorial"]);
        Assert.True((bool)Server.State["quest"]["normal"]["area"][0]["adv"][0]["already_read"]);
    }
}
