/*
 * Edits the player's decks. Refresh creates one TeamMemberEntry per deck slot the first time it
 * runs, then fills those entries and the guest entry from the deck at CurrentDeck.Index and passes
 * the deck, the formation leader and the guest to the formation controller. Tapping a member
 * subscribes to CharacterListMenu's events and opens that menu. The chosen character, or a
 * removal, goes through SetMember, which posts deck/set with a loading dialog open and waits on
 * NetApiManager's result event. On success the server's deck replaces the stored one, OnSave_Deck
 * is raised and the screen refreshes; the previous and next buttons wrap the deck index, and
 * confirm hands that index to OnTapped_Confirm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Team edit menu: shows one of the user's decks (previous/next), its members (TeamMemberEntry) and formation
/// (TeamFormationController), the guest chosen before, lets the player change a member from the character list,
/// saves the changed deck on the server (deck/set) and hands the deck index to whoever listens to OnTapped_Confirm.
/// </summary>
public class TeamEditMenu : MenuEntry
{
    /// <summary> The deck on screen: its index in the user's decks and one member entry per deck slot. </summary>
    public class DeckPage
    {
        /// <summary>
        /// Position in userDecks; Refresh resets it to 0 when it is not below the deck count.
        /// </summary>
        public int Index;
        public List<TeamMemberEntry> MemberEntries = new List<TeamMemberEntry>();

        public PlayerDeckModel Model
        {
            // Looked up on every read rather than cached, so it follows whatever userDecks holds
            // at that moment, including a deck replaced by deck/set.
            get { return MonoSingleton<UserDataModel>.GetInstance.userDecks.GetDeckAtIndex(Index); }
        }
    }

    [SerializeField]
    public TeamMemberEntry MemberEntryPrefab;
    [SerializeField]
    public Transform MemberHolder;
    [SerializeField]
    public TeamMemberEntry GuestEntry;
    [SerializeField]
    public TeamFormationController FormationController;
    [SerializeField]
    public CharacterListMenu CharacterListMenu;
    [SerializeField]
    public Text DeckNumberText;

    private Models.FriendModel Guest;
    /// <summary>
    /// The character whose formation is shown. It is cleared when the guest or the deck changes,
    /// and Refresh replaces it with FindDefaultLeader's pick when it is null or is neither in the
    /// deck nor the guest's character.
    /// </summary>
    private Models.PlayerCharacterModel FormationLeader;
    /// <summary>
    /// Slot whose member the character list will replace, or -1 for none; OnTap_MemberEntry sets it
    /// and SetMember resets it once the request is built.
    /// </summary>
    private int EditedSlot = -1;
    /// <summary>
    /// True from sending deck/set until its answer arrives; it blocks further SetMember calls and
    /// tells OnDestroy that OnApiResult is still subscribed.
    /// </summary>
    private bool IsWaitingForAPI;

    private readonly DeckPage currentDeck = new DeckPage();
    public DeckPage CurrentDeck { get { return currentDeck; } }

    /// <summary> Raised when a deck's members were changed. </summary>
    public event Action OnSave_Deck;
    /// <summary> Raised by the confirm button with the index of the deck on screen. </summary>
    public event Action<int> OnTapped_Confirm;

    //-----------------------------------------------------------------------
    void OnDestroy()
    {
        // Unsubscribes only while a request is in flight, because OnApiResult removes itself once
        // any deck/set answer arrives; HasInstance checks first that the manager still exists.
        if (IsWaitingForAPI && NetApiManager.HasInstance())
        {
            MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
        }
        OnSave_Deck = null;
        OnTapped_Confirm = null;
        Guest = null;
        FormationLeader = null;

        CurrentDeck.MemberEntries.Clear();
        MemberEntryPrefab.SoftDestroy();
        GuestEntry.SoftDestroy();
        FormationController.SoftDestroy();
        CharacterListMenu.SoftDestroy();
    }

    public override void OnActivate()
    {
        base.OnActivate();
        Refresh();
    }

    public override void OnDeactivate()
    {
        base.OnDeactivate();
        // the opener subscribes again each time it opens this menu
        OnTapped_Confirm = null;
        FormationController.Clear();
    }

    //-----------------------------------------------------------------------
    /// <summary> Guest (helper) who joins the team, null to go solo. </summary>
    public void SetGuest(Models.FriendModel guest)
    {
        Guest = guest;
        // A new guest can change who leads, so Refresh chooses the leader again.
        FormationLeader = null;
        // While the menu is inactive, the next OnActivate refreshes instead.
        if (gameObject.activeInHierarchy)
        {
            Refresh();
        }
    }

    private int MemberCount
    {
        // The slot count comes from the server's system data rather than from the deck, so the
        // entries match it even when a deck holds fewer IDs.
        get { return UserDataModel.GetInstance.SystemInfo.GetIntValue(SystemDataModel.SystemDataType.CHARACTER_COUNT_IN_DECK); }
    }

    private void CreateEntries()
    {
        // Only adds, never removes, so later Refresh calls reuse the same entries; each entry's
        // index is its list position when it was created.
        while (CurrentDeck.MemberEntries.Count < MemberCount)
        {
            GameObject entryObj = Instantiate(MemberEntryPrefab.gameObject);
            entryObj.transform.SetParent(MemberHolder != null ? MemberHolder : transform, false);
            TeamMemberEntry entry = entryObj.GetComponent<TeamMemberEntry>();
            entry.SetIndex(CurrentDeck.MemberEntries.Count);
            entry.OnTapped += OnTap_MemberEntry;
            entry.OnTapped_FormationButton += OnTap_FormationButton;
            // Instantiated copies keep the prefab's active state, so each one is switched on
            // explicitly.
            entryObj.SetActive(true);
            CurrentDeck.MemberEntries.Add(entry);
        }
    }

    /// <summary> Shows the current deck's members, the guest and the formation. </summary>
    public void Refresh()
    {
        CreateEntries();

        int deckCount = MonoSingleton<UserDataModel>.GetInstance.userDecks.Decks.Count;
        // An index left past the end, for example after the deck list got shorter, falls back to
        // the first deck.
        if (CurrentDeck.Index >= deckCount)
        {
            CurrentDeck.Index = 0;
        }
        PlayerDeckModel deck = CurrentDeck.Model;

        for (int i = 0; i < CurrentDeck.MemberEntries.Count; i++)
        {
            // With no deck, every slot is still cleared with null.
            CurrentDeck.MemberEntries[i].Init(deck != null ? deck.GetCharacterAtIndex(i) : null);
        }

        // The guest sits in the slot after the last member: index 5 when MemberCount is 5.
        GuestEntry.SetIndex(MemberCount);
        // Removing before adding keeps exactly one subscription however often Refresh runs; member
        // entries subscribe only once, when they are created.
        GuestEntry.OnTapped_FormationButton -= OnTap_FormationButton;
        GuestEntry.OnTapped_FormationButton += OnTap_FormationButton;
        GuestEntry.Init(Guest != null ? Guest.character : null);

        if (DeckNumberText != null)
        {
            // Shown 1-based, so index 0 reads "1".
            DeckNumberText.text = (CurrentDeck.Index + 1).ToString();
        }

        if (deck == null)
        {
            // With no deck there is no formation to show, so the leader logic below is skipped.
            FormationController.Clear();
            return;
        }

        // A chosen leader is kept only while it is still in this deck or is the guest's character;
        // after that member is removed through deck/set, it is dropped and a default is picked.
        if (FormationLeader != null && !deck.character.Contains(FormationLeader.id)
            && (Guest == null || FormationLeader != Guest.character))
        {
            FormationLeader = null;
        }
        if (FormationLeader == null)
        {
            FormationLeader = FindDefaultLeader(deck);
        }
        FormationController.Init(deck, FormationLeader, Guest);
    }

    /// <summary> As in battle: the first member with a formation leads, else the guest's character. </summary>
    private Models.PlayerCharacterModel FindDefaultLeader(PlayerDeckModel deck)
    {
        // Walks the deck in slot order, so the earliest member with a formation_id above 0 wins;
        // empty slots are skipped.
        for (int i = 0; i < deck.character.Count; i++)
        {
            Models.PlayerCharacterModel member = deck.GetCharacterAtIndex(i);
            if (member != null && member.formation_id > 0)
            {
                return member;
            }
        }
        // The guest is tried only after every deck member, and null comes back when nobody has a
        // formation.
        if (Guest != null && Guest.character != null && Guest.character.formation_id > 0)
        {
            return Guest.character;
        }
        return null;
    }

    //-----------------------------------------------------------------------
    // deck members

    private void OnTap_MemberEntry(TeamMemberEntry entry)
    {
        // IndexOf gives -1 for an entry that is not in the list, which aborts the edit.
        EditedSlot = CurrentDeck.MemberEntries.IndexOf(entry);
        if (EditedSlot < 0 || CurrentDeck.Model == null)
        {
            return;
        }

        // These handlers are removed again in OnExit_CharacterList, so repeated openings don't
        // stack them.
        CharacterListMenu.OnInitEntry += OnInit_MemberEntries;
        CharacterListMenu.OnTappedEntry += OnTapped_CharacterEntry;
        CharacterListMenu.OnTappedRemove += OnTapped_Remove;
        CharacterListMenu.OnExitMenu += OnExit_CharacterList;
        // Remove is offered only for a slot that holds a character.
        CharacterListMenu.SetRemoveButtonActive(entry.CharacterModel != null);
        SimpleSingleton<MenuManager>.GetInstance.OpenMenu(CharacterListMenu, TransitionContainer.Transitions.Alpha);
    }

    private void OnExit_CharacterList()
    {
        CharacterListMenu.OnInitEntry -= OnInit_MemberEntries;
        CharacterListMenu.OnTappedEntry -= OnTapped_CharacterEntry;
        CharacterListMenu.OnTappedRemove -= OnTapped_Remove;
        CharacterListMenu.OnExitMenu -= OnExit_CharacterList;
    }

    private void OnInit_MemberEntries(CharacterEntry entry)
    {
        if (entry.EntryData == null)
        {
            return;
        }
        PlayerDeckModel deck = CurrentDeck.Model;
        // Material characters get the generic lock; because of the else, only non-material
        // characters already in the deck show as in-party.
        if (entry.EntryData.IsMaterial)
        {
            entry.SetLocked(CharacterEntry.LockStyles.Generic);
        }
        else if (deck != null && deck.character.Contains(entry.EntryData.id))
        {
            entry.SetLocked(CharacterEntry.LockStyles.InParty);
        }
    }

    private void OnTapped_CharacterEntry(ADataEntry<Models.PlayerCharacterModel> entry)
    {
        // Relies on EditedSlot set by OnTap_MemberEntry; SetMember ignores a negative slot.
        SetMember(EditedSlot, entry.EntryData.id);
        SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
    }

    private void OnTapped_Remove()
    {
        // 0 is sent as the empty slot.
        SetMember(EditedSlot, 0);
        SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
    }

    /// <summary> Sends the current deck with the character (0: none) in the slot to the server; its answer replaces the deck. </summary>
    private void SetMember(int slot, int characterID)
    {
        PlayerDeckModel deck = CurrentDeck.Model;
        // Drops the change while an earlier deck/set is unanswered, so only one request runs at a
        // time.
        if (deck == null || slot < 0 || IsWaitingForAPI)
        {
            return;
        }
        ArrayList characters = new ArrayList();
        // Copies the deck's IDs, puts characterID at the slot and pads with 0 when the slot is
        // past the end: deck [11,12,13], slot 4 and id 20 give [11,12,13,0,20]. The stored deck
        // changes only when the server answers.
        for (int i = 0; i < Math.Max(deck.character.Count, slot + 1); i++)
        {
            characters.Add(i == slot ? characterID : (i < deck.character.Count ? deck.character[i] : 0));
        }
        EditedSlot = -1;

        Hashtable data = new Hashtable();
        data.Add("id", deck.id);
        data.Add("character", characters);
        // Raised before subscribing and starting the call, so the flag is already set before any
        // result can be handled.
        IsWaitingForAPI = true;
        DialogManager.OpenDialog_Loading();
        MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;
        MonoSingleton<NetApiManager>.GetInstance.StartApi("deck/set", data, true);
    }

    /// <summary> deck/set answers the saved deck: it replaces the user's deck, then OnSave_Deck is raised. </summary>
    private void OnApiResult(string url, int result, object data, Hashtable table)
    {
        // The event carries every API answer; answers to other URLs are ignored and the handler
        // stays subscribed.
        if (url != "deck/set")
        {
            return;
        }
        // Unsubscribes and clears the flag on success and on error alike, so a failed save doesn't
        // block the next one.
        MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
        IsWaitingForAPI = false;
        DialogManager.CloseDialog_Loading();
        if (result != 0)
        {
            // On error, the stored deck and the screen stay as they were.
            GenericApiErrorHelper.CheckError(result);
            return;
        }
        // Because CurrentDeck.Model reads this store again, the Refresh below shows the saved
        // members.
        MonoSingleton<UserDataModel>.GetInstance.userDecks.ReplaceDeckData((Hashtable)data);
        if (OnSave_Deck != null)
        {
            OnSave_Deck();
        }
        Refresh();
    }

    private void OnTap_FormationButton(TeamMemberEntry entry)
    {
        if (entry.CharacterModel == null)
        {
            return;
        }
        // Makes that member, or the guest, the formation leader; empty slots are ignored.
        FormationLeader = entry.CharacterModel;
        Refresh();
    }

    //-----------------------------------------------------------------------
    // buttons

    public void OnTap_PreviousDeck()
    {
        int deckCount = MonoSingleton<UserDataModel>.GetInstance.userDecks.Decks.Count;
        if (deckCount == 0)
        {
            return;
        }
        // Adding deckCount before subtracting keeps the result non-negative: with 3 decks, index 0
        // becomes (0+3-1)%3 = 2.
        CurrentDeck.Index = (CurrentDeck.Index + deckCount - 1) % deckCount;
        // Each newly shown deck gets its default leader.
        FormationLeader = null;
        Refresh();
    }

    public void OnTap_NextDeck()
    {
        int deckCount = MonoSingleton<UserDataModel>.GetInstance.userDecks.Decks.Count;
        if (deckCount == 0)
        {
            return;
        }
        // With 3 decks, index 2 wraps to 0.
        CurrentDeck.Index = (CurrentDeck.Index + 1) % deckCount;
        FormationLeader = null;
        Refresh();
    }

    public void OnTap_Confirm()
    {
        // OnDeactivate clears the subscribers, so this reaches only those added since the menu was
        // last opened.
        if (OnTapped_Confirm != null)
        {
            OnTapped_Confirm(CurrentDeck.Index);
        }
    }

    public void OnTap_Exit()
    {
        SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
    }
}
