using System;
using System.Linq;
using System.Text.Json.Nodes;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    [Fact]
    public void Explore()
    {
        ((JsonObject)Server.State["user"])["tutorial"] = 4;
        ObscuredPrefs.SetString("uuid", "seed-uuid-0001");
        ObscuredPrefs.SetString("password", "seed-password-0001");
        Load("TopScene");
        Find<TopSceneController>().OnTap_Start();
        RunUntil(() => ActiveScene == "MainScene", 2000);
        var ptm = PortalTutorialManager.GetInstance;
        var combine = (SubTutorialController_Combine)ptm.CombineSubTutorial;
        var f = typeof(SubTutorialController_Combine).GetField("CurrStep", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        for (int i = 0; i < 40; i++)
        {
            EngineLoop.Run(15);
            var ui = TutorialUIController.GetInstance;
            Console.WriteLine(i + " tut " + UserDataModel.GetInstance.UserInfo.tutorial + " combine " + f.GetValue(combine) + " expl " + ui.IsInExplanation + " focus " + MenuManager.GetInstance.CurrentFocusTarget);
            if (ui.IsInExplanation) ui.OnTap_DialogButton();
        }
    }
}
