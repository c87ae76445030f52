using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Models;
using UnityEngine;
using Xunit;

/// <summary>J15 friends: helper, search and request, requests answered, list and removal.</summary>
public class FriendTests : GameTest
{
    JsonObject ServerUser(long id)
    {
        // First throws if no user has that id, which fails the test at once.
        return ((JsonArray)Server.State["users"]).OfType<JsonObject>().First(u => (long)u["user_id"] == id);
    }

    /// <summary>
    /// Parses the node's JSON text, so the status must be stored as a bare number; a quoted string
    /// would not parse.
    /// </summary>
    long ServerStatus(long id) { return long.Parse(ServerUser(id)["status"].ToJsonString()); }

    static DialogManager Dialogs { get { return DialogManager.GetInstance; } }

    static FriendMenu OpenFriendMenu()
    {
        // Opening from a fresh portal each time gives every test the same starting menu.
        var portal = ReachPortal();
        portal.OnTap_Friend();
        EngineLoop.Run(30);
        return (FriendMenu)portal.FriendMenu;
    }

    /// <summary>Types the ID as the player would and validates it.</summary>
    static void Search(FriendSearchMenu menu, string id)
    {
        menu.InputField[0].text = id;
        // EndInputField runs before validation so the typed text is reformatted first; the
        // twelve-digit test reads that reformatted text back from InputField[0].
        menu.EndInputField();
        menu.OnTap_Validate();
        EngineLoop.Run(30);
    }

    static ADataEntry<FriendModel> Entry(ADataMenu<FriendModel> menu, string nickname)
    {
        // Only active entries count, so pooled entries hidden after a reload are skipped; a
        // nickname with no shown entry throws.
        return menu.Entries.First(e => e.gameObject.activeSelf && e.EntryData.nickname == nickname);
    }

    [Fact]
    public void J15_Friends_HelperSet_SearchAndRequest_AcceptRefuseRefuseAll_Remove()
    {
        var friendMenu = OpenFriendMenu();

        // helper: another character from the list, kept by the server and shown
        friendMenu.OnTap_ChangeAvatar();
        EngineLoop.Run(30);
        // Choosing a character that is neither the current helper nor a material guarantees the
        // tap is a real change the server must store.
        var character = friendMenu.CharacterListMenu.Entries.First(e => e.EntryData.id != UserDataModel.GetInstance.UserInfo.helper && !e.EntryData.IsMaterial);
        character.OnTap();
        // The server stores the helper as a number, so its JSON text is compared with the id's
        // string form.
        RunUntil(() => Server.State["user"]["helper"].ToJsonString() == character.EntryData.id.ToString());
        EngineLoop.Run(10);
        Assert.Equal(character.EntryData.name, friendMenu.BaseParamEntry.Name.text);

        // search the stranger and send a request
        friendMenu.OnTap_SearchFriend();
        EngineLoop.Run(30);
        Search(friendMenu.FriendSearchMenu, "555566667777");
        Assert.True(Dialogs.FriendRequestController.IsOpen);
        Dialogs.FriendRequestController.OnTap_YES();
        RunUntil(() => Dialogs.OKController.IsOpen);
        Assert.Equal(11, ServerStatus(2006));
        Dialogs.OKController.OnTap_Button();
        friendMenu.FriendSearchMenu.OnTap_Back();
        EngineLoop.Run(30);

        // requests: accept Ivy, refuse Jon, refuse all (Mia); the list reloads from friend/get
        friendMenu.OnTap_FriendRequestList();
        EngineLoop.Run(60);
        var requests = friendMenu.FriendRequestListMenu;
        Entry(requests, "Ivy").OnTap();
        Dialogs.DialogFriendApproveOrRefuseController.OnTap_YES();
        EngineLoop.Run(60);
        Entry(requests, "Jon").OnTap();
        Dialogs.DialogFriendApproveOrRefuseController.OnTap_NO();
        EngineLoop.Run(60);
        // After Ivy is accepted and Jon refused, only Mia should still be shown, which RefuseAll
        // then clears.
        Assert.Equal(new[] { "Mia" }, requests.Entries.Where(e => e.gameObject.activeSelf).Select(e => e.EntryData.nickname));
        requests.OnTap_RefuseAll();
        Dialogs.YESNOController.OnTap_YES();
        EngineLoop.Run(60);
        // Checks three users' status values after the accept, the refuse and the refuse-all; the
        // same order of taps is needed for these values.
        Assert.Equal(new long[] { 1, 0, 0 }, new[] { ServerStatus(2004), ServerStatus(2005), ServerStatus(2008) });
        Assert.DoesNotContain(requests.Entries, e => e.gameObject.activeSelf);
        requests.OnTap_Exit();
        EngineLoop.Run(30);

        // friend list: Fiona's detail, remove her
        friendMenu.OnTap_FriendList();
        EngineLoop.Run(60);
        var list = friendMenu.FriendListMenu;
        // The counter reads friends over the cap; removing Fiona must bring it from 3/20 to 2/20
        // without reopening the list.
        Assert.Equal("3/20", list.NumberText.text);
        Entry(list, "Fiona").OnTap();
        EngineLoop.Run(30);
        Assert.Equal("100000000001", list.FriendDetailMenu.FriendID.text);
        list.FriendDetailMenu.OnTap_Remove();
        Dialogs.YESNOController.OnTap_YES();
        RunUntil(() => Dialogs.OKController.IsOpen);
        Assert.Equal(0, ServerStatus(2001));
        Assert.Equal("2/20", list.NumberText.text);
    }

    [Fact]
    public void Search_TakesTwelveDigits_UnknownIdAndSecondRequestAnswered()
    {
        var friendMenu = OpenFriendMenu();
        friendMenu.OnTap_SearchFriend();
        EngineLoop.Run(30);
        var search = friendMenu.FriendSearchMenu;
        // The player's own twelve-digit ID is shown in groups of three separated by commas; Copy
        // below puts the plain digits on the clipboard.
        Assert.Equal("123,456,789,012", search.UserID.text);

        // too long: cut to twelve digits, separators dropped
        Search(search, "555,566,667,7779");
        // Thirteen digits were typed; the first twelve are kept and regrouped, so 555566667777 is
        // searched and the request dialog opens.
        Assert.Equal("555,566,667,777", search.InputField[0].text);
        Assert.True(Dialogs.FriendRequestController.IsOpen);
        Dialogs.FriendRequestController.OnTap_NO();

        // too short: refused before any search
        Search(search, "55556666777");
        Assert.Equal(Localization.Get("Friend_No_Fill_InputField"), Dialogs.OKController.Content.text);
        Assert.False(Dialogs.FriendRequestController.IsOpen);
        Dialogs.OKController.OnTap_Button();

        // unknown ID
        Search(search, "999999999999");
        Assert.Equal(Localization.Get("Friend_Not_Found"), Dialogs.OKController.Content.text);
        Dialogs.OKController.OnTap_Button();

        // a player already asked: the server's answer is told
        Search(search, "100000000003");
        Dialogs.FriendRequestController.OnTap_YES();
        RunUntil(() => Dialogs.OKController.IsOpen);
        Assert.Equal(Localization.Get("ERROR_MSG_110004"), Dialogs.OKController.Content.text);
        Assert.Equal(11, ServerStatus(2003));

        search.OnTap_Copy();
        Assert.Equal("123456789012", ClipboardWriter.Text);
    }

    [Fact]
    public void FriendCap_AcceptAndRequestRefusedWhenTheListIsFull()
    {
        // Setting the cap before the menu opens makes both accepting Ivy and sending a new request
        // hit the limit, each answered with ERROR_MSG_110002.
        Server.State["user"]["max_friend_count"] = 2;
        var friendMenu = OpenFriendMenu();
        friendMenu.OnTap_FriendRequestList();
        EngineLoop.Run(60);
        Entry(friendMenu.FriendRequestListMenu, "Ivy").OnTap();
        Dialogs.DialogFriendApproveOrRefuseController.OnTap_YES();
        RunUntil(() => Dialogs.OKController.IsOpen);
        Assert.Equal(Localization.Get("ERROR_MSG_110002"), Dialogs.OKController.Content.text);
        Assert.Equal(21, ServerStatus(2004));
        Dialogs.OKController.OnTap_Button();
        friendMenu.FriendRequestListMenu.OnTap_Exit();
        EngineLoop.Run(30);

        friendMenu.OnTap_SearchFriend();
        EngineLoop.Run(30);
        Search(friendMenu.FriendSearchMenu, "555566667777");
        Dialogs.FriendRequestController.OnTap_YES();
        RunUntil(() => Dialogs.OKController.IsOpen);
        Assert.Equal(Localization.Get("ERROR_MSG_110002"), Dialogs.OKController.Content.text);
        Assert.Equal(0, ServerStatus(2006));
    }

    [Fact]
    public void LastPlayText_FromTheWholeTimeSinceTheLastLogin()
    {
        // Offsets are paired by index with users 2001 to 2005; for example the second is 1 day 2
        // hours, 26 hours in all, and its entry is expected to read In_24Hours, not a day-based
        // text.
        var ago = new[] { TimeSpan.FromDays(10), new TimeSpan(1, 2, 0, 0), TimeSpan.FromHours(3), TimeSpan.FromMinutes(30), TimeSpan.FromMinutes(5) };
        for (int i = 0; i < ago.Length; i++)
        {
            var user = ServerUser(2001 + i);
            user["status"] = 1;
            // The server reads last_login in this invariant-culture format, relative to its own
            // Server.Now.
            user["last_login"] = (Server.Now - ago[i]).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
        var friendMenu = OpenFriendMenu();
        friendMenu.OnTap_FriendList();
        EngineLoop.Run(60);
        // The names are expected in the same order as the offsets above, so each text lines up
        // with the matching localization key.
        var texts = new[] { "Fiona", "Gale", "Hugo", "Ivy", "Jon" }.Select(n => ((FriendEntry)Entry(friendMenu.FriendListMenu, n)).LastPlayTime.text);
        Assert.Equal(new[] { "In_Month", "In_24Hours", "In_6Hours", "In_1Hour", "In_15Minuites" }.Select(k => Localization.Get("Friend_Last_Play_" + k)), texts);
    }
}
