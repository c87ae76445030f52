/*
 * Tests presents and missions opened from the portal, comparing the client's UserDataModel with
 * the server JSON after each claim. OpenMenu taps a portal tab and waits until that menu is
 * current and its transition is over. TakeOkDialog waits for the OK dialog to be fully open, reads
 * its text, taps it and waits for it to close, so each claim's message is both checked and
 * dismissed before the next step. Presented sums the server's present amounts for one object id,
 * so an expected total holds however many presents carry that item.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Models;
using Xunit;

/// <summary>J18 presents and J19 missions, from the portal.</summary>
public class PresentMissionTests : GameTest
{
    /// <summary>
    /// Reads the user data singleton afresh on each use.
    /// </summary>
    static UserDataModel User { get { return UserDataModel.GetInstance; } }

    /// <summary>
    /// Needs both conditions: CurrentMenu can already be the target while its fade still runs, and
    /// taps made during a transition are ignored. The final cast throws InvalidCastException if the
    /// menu is not a T.
    /// </summary>
    static T OpenMenu<T>(System.Action tap, AMenu menu) where T : AMenu
    {
        tap();
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == menu && !MenuManager.GetInstance.IsInTransition);
        return (T)menu;
    }

    /// <summary>Waits for the OK dialog, returns its text and closes it.</summary>
    static string TakeOkDialog()
    {
        var dialog = DialogManager.GetInstance.OKController;
        // Also waiting for IsClosing to be false keeps the text from being read off a dialog still
        // closing from an earlier message.
        RunUntil(() => dialog.IsOpen && !dialog.IsClosing);
        var text = dialog.Content.text;
        dialog.OnTap_Button();
        RunUntil(() => !dialog.IsOpen);
        return text;
    }

    long Presented(string objectId)
    {
        // Returns 0 when no present carries that object id, since Sum over an empty sequence is 0.
        return ((JsonArray)Server.State["presents"]).Where(p => (string)p["object_id"] == objectId).Sum(p => (long)p["num"]);
    }

    [Fact]
    public void J18_Presents_ReceiveOneFromItsDetail_ThenAll_CreditsItemsAndCharacters()
    {
        var portal = ReachPortal();
        var menu = OpenMenu<PresentPageController>(portal.OnTap_Present, portal.PresentMenu);
        Assert.Equal(1f, menu.GetComponent<UnityEngine.CanvasGroup>().alpha);
        // The counter shows the server's present count over 100, for example "5 / 100" for five
        // presents.
        int count = ((JsonArray)Server.State["presents"]).Count;
        Assert.Equal(count + " / 100", menu.Number.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Welcome gift", ((PresentEntry)menu.Entries[0]).PresentName.text);
        // Counts are taken before any claim, so the later asserts check the change each claim
        // made.
        int gems = User.userItems.GetItemCount("I9000002"), coins = User.userItems.GetItemCount("I9000003"), characters = User.userCharacters.Characters.Count;
        // This sum includes the first present, which is taken on its own before Receive All, so
        // the coin total asserted at the end holds only while that first present carries no
        // I9000003.
        long coinsPresented = Presented("I9000003");

        // one: its detail, then take it
        menu.Entries[0].OnTap();
        RunUntil(() => MenuManager.GetInstance.CurrentMenu == menu.PresentDetailController && !MenuManager.GetInstance.IsInTransition);
        Assert.Equal("Thanks for playing!", menu.PresentDetailController.Description.text);
        menu.PresentDetailController.OnTap_Take();
        Assert.Equal("The present was received.", TakeOkDialog());
        // The first present adds 50 of I9000002, and the list shrinks by one with the next present
        // moving to the top.
        Assert.Equal(gems + 50, User.userItems.GetItemCount("I9000002"));
        Assert.Equal(count - 1, User.userPresents.present_list.Count);
        Assert.Equal("Campaign reward", ((PresentEntry)menu.Entries[0]).PresentName.text);

        // all: asked first, then the list the server sends back is empty
        menu.OnTap_ReceiveALL();
        // Receive All first asks on the yes/no dialog; the OK message appears only after YES.
        var confirm = DialogManager.GetInstance.YESNOController;
        RunUntil(() => confirm.IsOpen && !confirm.IsClosing);
        confirm.OnTap_YES();
        Assert.Equal("All presents were received.", TakeOkDialog());
        Assert.Empty(User.userPresents.present_list);
        // The server's list is emptied as well as the client's, so nothing remains to be received
        // later.
        Assert.Empty((JsonArray)Server.State["presents"]);
        Assert.Equal(coins + coinsPresented, User.userItems.GetItemCount("I9000003"));
        // The all-presents claim adds exactly one character, appended last as C00200.
        Assert.Equal(characters + 1, User.userCharacters.Characters.Count);
        Assert.Equal("C00200", User.userCharacters.Characters.Last().character_id);
        // With no presents left, the take-all button is disabled and every entry is hidden.
        Assert.False(menu.TakeAllButton.interactable);
        Assert.All(menu.Entries, e => Assert.False(e.gameObject.activeSelf));
    }

    [Fact]
    public void J18_Present_CharacterBoxFull_StaysWithAnError()
    {
        // Sets I9000005 to the number of characters the server holds before the portal loads, so
        // the character box is exactly full when the character present is tapped.
        var box = ((JsonArray)Server.State["items"]).First(i => (string)i["item_id"] == "I9000005");
        box["num"] = ((JsonArray)Server.State["characters"]).Count;
        var portal = ReachPortal();
        var menu = OpenMenu<PresentPageController>(portal.OnTap_Present, portal.PresentMenu);
        int characters = User.userCharacters.Characters.Count;
        var ally = (PresentEntry)menu.Entries.First(e => e.EntryData.title == "New ally");
        ally.OnTap_Receive();
        Assert.Equal("Your character box is full. Some presents could not be received.", TakeOkDialog());
        // A refused present changes nothing: the character count stays the same and the present
        // stays in the list.
        Assert.Equal(characters, User.userCharacters.Characters.Count);
        Assert.Contains(User.userPresents.present_list, p => p.title == "New ally");
    }

    [Fact]
    public void J19_Missions_ListWithPeriod_Filter_ClaimCleared_ChallengeJumpsToStory()
    {
        var portal = ReachPortal();
        var menu = OpenMenu<AchievementMenuController>(portal.OnTap_Mission, portal.MissionMenu);
        // Returns the titles of the active entries in list order; entries fill in over frames, so
        // the asserts wait on its length before comparing.
        System.Func<string[]> shown = () => menu.Entries.Where(e => e.gameObject.activeSelf).Select(e => ((AchievementEntry)e).Title.text).ToArray();
        RunUntil(() => shown().Length > 0);
        Assert.Equal(new[] { "First Steps", "Rookie", "Plains Explorer", "A Stranger" }, shown());
        Assert.Equal("1/1~12/31", ((AchievementEntry)menu.Entries[0]).TimeLimit.text);

        // With the Cleared filter on, only the missions that are cleared and not yet claimed stay
        // active.
        menu.OnTapSort_Cleared(true);
        RunUntil(() => shown().Length == 1);
        Assert.Equal(new[] { "Rookie" }, shown());

        // claim: the reward credited (gems and a Strength Stone), the mission got its reward
        int gems = User.userItems.GetItemCount("I9000002"), characters = User.userCharacters.Characters.Count;
        // Entries keeps its positions whatever the filter hides, so index 1 is still Rookie, the
        // second mission in the unfiltered list.
        var rookie = (AchievementEntry)menu.Entries[1];
        rookie.OnTap_Descr();
        Assert.True(menu.DescrController.GetRewardButton.gameObject.activeSelf);
        menu.DescrController.OnTap_GetReward();
        Assert.Equal("The present was received.", TakeOkDialog());
        // The claim is recorded on both sides: the client entry is GotReward and the server
        // mission's status becomes 2.
        Assert.Equal(MissionModel.States.GotReward, rookie.EntryData.State);
        Assert.Equal(2, (int)Server.State["missions"][1]["status"]);
        Assert.Equal(gems + 20, User.userItems.GetItemCount("I9000002"));
        // Besides the 20 of I9000002, the reward also raises the character count by one.
        Assert.Equal(characters + 1, User.userCharacters.Characters.Count);
        // Once claimed, Rookie no longer counts as cleared and unclaimed, so the Cleared filter
        // shows nothing.
        RunUntil(() => shown().Length == 0);

        // a second claim is refused with the mission's own code (its OK restarts the game: the dialog is closed instead)
        rookie.OnTap_Descr();
        menu.DescrController.OnTap_GetReward();
        var refused = DialogManager.GetInstance.OKController;
        RunUntil(() => refused.IsOpen && !refused.IsClosing);
        Assert.Equal("The reward was already received.", refused.Content.text);
        DialogManager.CloseDialog_OK();
        menu.DescrController.OnTap_Close();
        RunUntil(() => !menu.DescrController.IsOpen);

        // Switching the display shows a different list of two missions, which includes the mission
        // just claimed.
        menu.OnTap_SwitchDisplay();
        RunUntil(() => shown().Length == 2);
        Assert.Equal(new[] { "Rookie", "Collector" }, shown());

        // challenge: the story mission opens the story it names
        menu.OnTap_SwitchDisplay();
        // Switching back and choosing ALL shows three missions now; Entries[4] below is addressed
        // by its position in the full entry list.
        menu.OnTapSort_ALL(true);
        RunUntil(() => shown().Length == 3);
        ((AchievementEntry)menu.Entries[4]).OnTap_Descr();
        Assert.True(menu.DescrController.ChallengeButton.gameObject.activeSelf);
        menu.DescrController.OnTap_Challenge();
        RunUntil(() => ActiveScene == "AdvScene");
        // The challenge opens the ADV scene with request id 3, the story that mission names.
        Assert.Equal(3, User.CurrentADVModel.ADVRequestID);
    }
}
