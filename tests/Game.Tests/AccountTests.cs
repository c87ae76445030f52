/*
 * Drives the account and help menus through the UI as a player would, then checks both what the
 * screens show and what the test server's state holds afterwards. One test starts from the portal
 * and issues a migration code, renames the player, opens each help page in the web view and reads
 * the gem split. The other starts on the title, applies a migration code to a fresh install, then
 * uses the support page and data repair. TapOK is the shared step that confirms which message a
 * flow produced before dismissing it.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>J22 account and help: migration code, rename, support, help pages.</summary>
public class AccountTests : GameTest
{
    static DialogManager Dialogs { get { return DialogManager.GetInstance; } }

    /// <summary>
    /// Waits until the OK dialog is open and shows the localized text for key, taps its button,
    /// then gives the close 40 frames; comparing the text is what checks which message the flow
    /// produced.
    /// </summary>
    static void TapOK(string key)
    {
        RunUntil(() => Dialogs.OKController.IsOpen && Dialogs.OKController.Content.text == Localization.Get(key), 300);
        Dialogs.OKController.OnTap_Button();
        EngineLoop.Run(40);
    }

    [Fact]
    public void J22_MigrationCodeIssued_RenameInStatusBar_HelpPagesInWebView_GemsSplit()
    {
        var portal = ReachPortal();
        portal.OnTap_Menu();
        EngineLoop.Run(30);
        var help = Find<HelpMenuController>();
        help.OnTap_Support();
        EngineLoop.Run(30);
        Find<SupportMenu>().OnTap_Change();
        EngineLoop.Run(30);
        Find<MigrationMenu>().OnTap_Publish();
        EngineLoop.Run(30);
        Find<PublishMenu>().OnTap_Publish();
        var codeMenu = Find<MigrationCodeMenu>();
        // The code arrives asynchronously, so the test waits for a non-empty field before
        // comparing it with the code the server stored.
        RunUntil(() => !string.IsNullOrEmpty(codeMenu.MigrationCode.text));
        EngineLoop.Run(10);
        Assert.Equal((string)Server.State["account"]["migration_code"], codeMenu.MigrationCode.text);
        // MIGRATE001 is the code the other test applies to move the seed account in; a freshly
        // issued code must differ from it.
        Assert.NotEqual("MIGRATE001", codeMenu.MigrationCode.text);
        // Alpha 1 means the menu has finished fading in, not only that it was opened.
        Assert.Equal(1f, codeMenu.GetComponent<CanvasGroup>().alpha);
        codeMenu.OnTap_Mail();
        // Mailing only opens a URL, whose query must end with the body set to the shown code.
        Assert.EndsWith("&body=" + codeMenu.MigrationCode.text, Application.LastOpenedURL);
        codeMenu.OnTap_Exit();
        EngineLoop.Run(30);

        portal.OnTap_Other();
        EngineLoop.Run(30);
        Find<OtherMenu>().OnTap_Rename();
        var rename = Dialogs.UserRenameController;
        // An empty name must be refused with the creation-empty message before a valid name is
        // accepted.
        rename.inputField.text = "";
        rename.OnTap_OK();
        TapOK("UserAccount_UserCreation_Empty");
        rename.inputField.text = "Bob";
        rename.OnTap_OK();
        TapOK("UserAccount_UserRename_Done");
        Assert.Equal("Bob", Find<UserInfosUIController>().NickName.text);
        Assert.Equal("Bob", (string)Server.State["user"]["nickname"]);
        Find<OtherMenu>().OnTap_Exit();
        EngineLoop.Run(30);

        // pages and taps pair by index, so both arrays must keep the same length and order; each
        // tap opens the web view keyed by the server URL plus page/ and the page name.
        var pages = new[] { "tos", "privacy", "credit", "help", "copyright", "fund", "sct" };
        var taps = new Action[] { help.OnTap_TOS, help.OnTap_Privacy, help.OnTap_Credit, help.OnTap_Help, help.OnTap_Copyright, help.OnTap_Fund, help.OnTap_SCT };
        var web = WebViewController.GetInstance;
        for (int i = 0; i < pages.Length; i++)
        {
            taps[i]();
            var view = web.WebViews[Server.Url + "page/" + pages[i]];
            RunUntil(() => view.IsShowing, 120);
            Assert.Contains("<h1>" + pages[i] + "</h1>", view.LoadedHTML);
            web.OnTap_Close();
        }
        // The title left after the loop is that of the last page opened, SCT.
        Assert.Equal(Localization.Get("Help_WebviewTitle_SCT"), web.Title.text);

        help.OnTap_buy();
        EngineLoop.Run(30);
        var gems = Find<InfoGemMenu>();
        Assert.Equal("500", gems.FreeGem.text);
        Assert.Equal("300", gems.ChargeGem.text);
    }

    [Fact]
    public void J22_FreshInstallAppliesCode_EmptyOrUnknownCodeRefused_SupportPagesAndRepair()
    {
        Load("TopScene");
        Find<TopSceneController>().OnTap_Menu();
        EngineLoop.Run(30);
        Find<TopSupportMenu>().OnTap_Change();
        EngineLoop.Run(30);
        var menu = Find<UserMigrationMenu>();
        menu.OnTap_Execute();
        TapOK("Migration_Code_Empty");
        menu.MigrationCode.text = "WRONG";
        menu.OnTap_Execute();
        TapOK("Migration_Execute_Error");
        // Both refusals leave the player on the title scene.
        Assert.Equal("TopScene", ActiveScene);

        menu.MigrationCode.text = "MIGRATE001";
        menu.OnTap_Execute();
        TapOK("Migration_Execute_Success");
        RunUntil(() => ActiveScene == "MainScene", 1500);
        // The applied code's account becomes the device's own: its uuid is saved in the obscured
        // prefs.
        Assert.Equal((string)Server.State["account"]["uuid"], ObscuredPrefs.GetString("uuid"));
        EngineLoop.Run(30);

        var portal = Find<PortalController>();
        portal.OnTap_Menu();
        EngineLoop.Run(30);
        Find<HelpMenuController>().OnTap_Support();
        EngineLoop.Run(30);
        var support = Find<SupportMenu>();
        support.OnTap_Question();
        // The question button only opens the server's support page URL.
        Assert.Equal(Server.Url + "page/support", Application.LastOpenedURL);
        support.OnTap_Repair();
        EngineLoop.Run(5);
        // Repair asks for confirmation; after its done message the game goes back to the title.
        Dialogs.DataRepairController.OnTap_YES();
        TapOK("Repair_Process_Done");
        RunUntil(() => ActiveScene == "TopScene");
    }
}
