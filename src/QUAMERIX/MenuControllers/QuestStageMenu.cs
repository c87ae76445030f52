/*
 * Lists the stages of one quest area, switches between Normal, Hard and Expert difficulty, and
 * drives the chain from a tapped stage to a battle. A SetCurrentData overload stores the stage
 * list, scenario list, title and campaign. Refresh then builds or reuses one entry per stage,
 * hides the rest, shows the difficulty tabs that are open and scrolls to the first highlighted
 * entry. A stage tap opens the guest menu, then the team edit menu, then a confirm dialog, and
 * toBattle hands the stage, guest and deck to QuestStartProcess. Area ids of 40000 or more first
 * fetch pvp info and open the colosseum menu.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Helper;
using UnityEngine.UI;

public class QuestStageMenu : ADataMenu<Models.QuestStageDifficultyModel>
{
    public QuestStageEntry StageEntryPrefab;
    public ScrollRect ScrollRect;
    public GridLayoutGroup Grid;
    public QuestGuestMenu GuestMenu;
    public TeamEditMenu TeamEditMenu;
    public QuestScenarioMenu ScenarioMenu;
    public ColosseumMenu ColosseumMenu;
    public QuestStartProcess QuestStarterProcess;
    public GameObject DifficultyTabContainer;
    public GameObject TitleName;
    public PortalController PortalController;
    public QuestAreaMenu QuestAreaMenu;
    public Toggle Toggle_Normal;
    public Toggle Toggle_Hard;
    public Toggle Toggle_Expert;
    public GameObject ScenarioButton;
    public GameObject UnRead;

    private Models.QuestStageModel SelectedStage;
    private Models.FriendModel SelectedGuest;
    /// <summary>
    /// Replaced wholesale by SetHighlightStageIds and cleared in OnDisable, so highlights last for
    /// one showing of the menu.
    /// </summary>
    public List<int> HighlightedStageIDs = new List<int>();

    private List<Models.QuestStageDifficultyModel> Stages = new List<Models.QuestStageDifficultyModel>();
    private List<Models.QuestStageADVModel> ADVStages = new List<Models.QuestStageADVModel>();
    /// <summary>
    /// While true, Type reports the highest open difficulty instead of _type, so a difficulty that
    /// opens later is picked up without a new choice.
    /// </summary>
    private bool AutoSelectHighestDifficulty = true;

    public override ADataEntry<Models.QuestStageDifficultyModel> Prefab { get { return this.StageEntryPrefab; } set { this.StageEntryPrefab = null; } }

    [SerializeField]
    private Models.QuestCampaignModel campaignInfo;
    public Models.QuestCampaignModel CampaignInfo { get { return this.campaignInfo; } set { this.campaignInfo = value; } }
    private Models.QuestStageModel.DifficultyTypes _type;
    public Models.QuestStageModel.DifficultyTypes Type
    {
        get
        {
            // Example: with auto-select on and stages open up to Hard, this returns Hard even if
            // _type holds Normal; a _type of None also falls back to the highest.
            if (this.AutoSelectHighestDifficulty || this._type == Models.QuestStageModel.DifficultyTypes.None)
                return GetHighestDifficulty();

            return this._type;
        }
        set
        {
            // Choosing the highest open difficulty, or anything above it, clamps to it and turns
            // auto-select on; a lower choice is pinned. With Hard as the highest, setting Expert
            // stores Hard with auto-select on, and setting Normal stores Normal with auto-select
            // off.
            if (value >= this.GetHighestDifficulty())
            {
                value = this.GetHighestDifficulty();
                this.AutoSelectHighestDifficulty = true;
            }
            else
                this.AutoSelectHighestDifficulty = false;

            this._type = value;

            // Keeps the tab toggles in step with the stored difficulty: the matching one on, the
            // other two off.
            switch (this._type)
            {
                case Models.QuestStageModel.DifficultyTypes.Normal:
                    this.Toggle_Normal.isOn = true;
                    this.Toggle_Hard.isOn = false;
                    this.Toggle_Expert.isOn = false;
                    break;
                case Models.QuestStageModel.DifficultyTypes.Hard:
                    this.Toggle_Normal.isOn = false;
                    this.Toggle_Hard.isOn = true;
                    this.Toggle_Expert.isOn = false;
                    break;
                case Models.QuestStageModel.DifficultyTypes.Expert:
                    this.Toggle_Normal.isOn = false;
                    this.Toggle_Hard.isOn = false;
                    this.Toggle_Expert.isOn = true;
                    break;
            }
        }
    }
    private void OnDisable()
    {
        // Selections and highlights are dropped whenever the menu is disabled, so a reopened menu
        // starts with no chosen stage or guest.
        this.SelectedStage = null;
        this.SelectedGuest = null;
        this.HighlightedStageIDs.Clear();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        this.StageEntryPrefab = null;
        this.campaignInfo = null;
        this.SelectedStage = null;
        this.SelectedGuest = null;
        this.QuestAreaMenu.SoftDestroy();
        this.PortalController.SoftDestroy();
        this.ScenarioMenu.SoftDestroy();
        this.QuestStarterProcess.SoftDestroy();
        this.TeamEditMenu.SoftDestroy();
        this.GuestMenu.SoftDestroy();
        this.ScenarioButton.SoftDestroy();
        this.UnRead.SoftDestroy();
        this.TitleName.SoftDestroy();
    }

    private int fromId;
    public int FromId { get { return this.fromId; } }
    private QuestContainer.QuestTypes fromQuest;
    public QuestContainer.QuestTypes FromQuest { get { return this.fromQuest; } }
    private List<Models.QuestStageADVModel> AllAdv;
    /// <summary>
    /// Collects the scenario entries of every area in QuestAreaMenu into one list, skipping areas
    /// with no data or no scenarios, and reuses the same list object on each call.
    /// </summary>
    private void SetAllAdv()
    {
        if (null == this.AllAdv)
            this.AllAdv = new List<Models.QuestStageADVModel>();
        this.AllAdv.Clear();

        foreach (var entry in this.QuestAreaMenu.Entries)
        {
            if (null == entry.EntryData) continue;
            if (null == entry.EntryData.adv) continue;
            foreach (var adv in entry.EntryData.adv)
            {
                this.AllAdv.Add(adv);
            }
        }

        // Subtraction comparer: ids 5 and 12 give -7, so id 5 sorts first and the list ends in
        // ascending id order.
        this.AllAdv.Sort((x, y) => x.id - y.id);
    }

    public void SetHighlightStageIds(List<int> stageIDs)
    {
        this.HighlightedStageIDs.Clear();
        this.HighlightedStageIDs.AddRange(stageIDs);
    }
    public void SetCurrentData(QuestContainer.QuestTypes questType, Models.QuestAreaModel chapter)
    {
        this.fromId = chapter.id;
        List<Models.QuestStageADVModel> advs = null;
        // Only Normal quests get a scenario list; for other types advs stays null, which later
        // hides the scenario button. The difficulty is left at its default, None, so the highest
        // open difficulty is chosen.
        if (QuestContainer.QuestTypes.Normal == questType)
        {
            this.SetAllAdv();
            advs = this.AllAdv;
        }
        this.SetCurrentData(questType, chapter.stage, advs, chapter.place, chapter.campaign);
    }
    public void SetCurrentData(QuestContainer.QuestTypes questType, ADataEntry<Models.QuestAreaModel> chapter, Models.QuestStageModel.DifficultyTypes type)
    {
        // Same as the area-model overload, but it reads the area from an entry and passes an
        // explicit difficulty on.
        this.fromId = chapter.EntryData.id;
        List<Models.QuestStageADVModel> advs = null;
        if (QuestContainer.QuestTypes.Normal == questType)
        {
            this.SetAllAdv();
            advs = this.AllAdv;
        }
        this.SetCurrentData(questType, chapter.EntryData.stage, advs, chapter.EntryData.place, chapter.EntryData.campaign, type);
    }
    public void SetCurrentData(QuestContainer.QuestTypes questType, ADataEntry<Models.QuestAreaModel> chapter)
    {
        // Keeps the player's pinned difficulty; with auto-select on it passes None, so the main
        // overload picks the highest open difficulty of the new stages.
        this.SetCurrentData(questType, chapter, this.AutoSelectHighestDifficulty ? Models.QuestStageModel.DifficultyTypes.None : this._type);
    }
    public void SetCurrentData(QuestContainer.QuestTypes questType, List<Models.QuestStageDifficultyModel> stages, List<Models.QuestStageADVModel> advStages, string stageName = null, Models.QuestCampaignModel campaignInfo = null, Models.QuestStageModel.DifficultyTypes type = Models.QuestStageModel.DifficultyTypes.None)
    {
        // Stages must be set before Type below, because the Type setter computes the highest
        // difficulty from this list.
        this.Stages = stages;
        this.ADVStages = advStages;
        this.fromQuest = questType;

        // Tabs start visible for Normal quests only; Refresh hides them again when nothing above
        // Normal is open.
        if (null != this.DifficultyTabContainer)
            this.DifficultyTabContainer.SetActive(QuestContainer.QuestTypes.Normal == questType);

        if (string.IsNullOrEmpty(stageName))
        {
            if (null != this.TitleName)
                this.TitleName.SetActive(false);
        }
        else
        {
            this.TitleName.SetActive(true);
            // The title text is read from a child named TitleText.
            this.TitleName.transform.FindChild("TitleText").GetComponent<Text>().text = stageName;
        }
        this.CampaignInfo = campaignInfo;
        // None means no explicit choice: the setter then clamps to the highest open difficulty and
        // turns auto-select on.
        if (type == Models.QuestStageModel.DifficultyTypes.None)
            this.Type = this.GetHighestDifficulty();
        else
            this.Type = type;

        int unread = 0;
        // The badge counts scenarios that are both open and new. A null scenario list hides the
        // scenario button and leaves the count at zero, and a zero count hides the badge.
        if (null != this.ADVStages)
        {
            unread = this.ADVStages.FindAll(x => { return x.IsOpen && x.IsNew; }).Count;
            if (ScenarioButton != null) ScenarioButton.SetActive(true);
        }
        else
        {
            if (ScenarioButton != null)ScenarioButton.SetActive(false);
        }

        if (unread > 0)
        {
            if (this.UnRead != null)
            {
                this.UnRead.SetActive(true);
                this.UnRead.transform.FindChild("Text").GetComponent<Text>().text = unread.ToString();
            }
        }
        else
        {
            if (this.UnRead != null)
            {
                this.UnRead.SetActive(false);
            }
        }
    }

    public string GetSelectStageName()
    {
        // Returns null rather than an empty string when no stage is selected or its name is empty.
        if (this.SelectedStage != null && string.IsNullOrEmpty(this.SelectedStage.name) == false)
        {
            return this.SelectedStage.name;
        }
        return null;
    }

    /// <summary>
    /// Takes the maximum of each stage's highest open difficulty, starting from Normal, so an empty
    /// list still gives Normal; stages whose highest are Normal, Hard and Normal give Hard.
    /// </summary>
    private Models.QuestStageModel.DifficultyTypes GetHighestDifficulty()
    {
        Models.QuestStageModel.DifficultyTypes highestType = Models.QuestStageModel.DifficultyTypes.Normal;
        for (int i = 0; i < this.Stages.Count; i++)
        {
            Models.QuestStageModel.DifficultyTypes currentStageType = this.Stages[i].GetHighestOpenDifficulty();
            if (currentStageType > highestType)
            {
                highestType = currentStageType;
            }
        }

        return highestType;
    }

    public override void Refresh()
    {
        // Computed before sorting and building, from the same Stages list the entries come from.
        Models.QuestStageModel.DifficultyTypes highestDifficulty = GetHighestDifficulty();

        int highlightedIndex = -1;
        int i = 0;
       

        if (null != this.Stages)
        {
            // With QuestAreaMenu set, stages sort by descending sort value: sort 3 and 1 give 1 -
            // 3 = -2, so the sort-3 stage comes first.
            if (null != this.QuestAreaMenu)
                this.Stages.Sort((x, y) => y.sort - x.sort);

            for (i = 0; i < this.Stages.Count; i++)
            {
                ADataEntry<Models.QuestStageDifficultyModel> entry = null;
                // Existing entries are reused by index; a new one is generated only when there are
                // more stages than entries.
                if (i >= this.Entries.Count)
                    entry = this.GenerateEntry();
                else
                    entry = this.Entries[i];

                QuestStageEntry stageEntry = entry as QuestStageEntry;
                stageEntry.CampaignInfo = this.campaignInfo;
                // Each entry gets the menu's current difficulty, which may be the auto-selected
                // highest.
                stageEntry.Type = this.Type;
                stageEntry.QuestStageMenu = this;
                // Old handlers are cleared before OnTap_Stage is added, so a reused entry never
                // calls it twice.
                entry.ClearEvents();
                entry.OnTapped += this.OnTap_Stage;
                entry.Init(this.Stages[i]);

                // Only the first highlighted index is kept for scrolling.
                if (stageEntry.IsHighlighted && highlightedIndex < 0)
                {
                    highlightedIndex = i;
                }
                // Entries for stages that are not open stay in the pool but are hidden.
                entry.gameObject.SetActive(entry.EntryData.IsOpen);

                // Without QuestAreaMenu, each entry in turn moves to the top, so the list shows in
                // reverse order of Stages.
                if (null == this.QuestAreaMenu)
                {
                    entry.transform.SetSiblingIndex(0);
                }
            }
        }

        // i carries on from the stage loop, or stays zero if Stages is null, so this hides pooled
        // entries left over from an earlier, longer list.
        for (; i < this.Entries.Count; i++)
        {
            this.Entries[i].gameObject.SetActive(false);
        }

        GridLayoutGroup gridLayoutGroup = EntryHolder.gameObject.GetComponent<GridLayoutGroup>();
        if (gridLayoutGroup != null)
        {
            // Disabling and re-enabling the grid makes it lay out the entries again after they
            // were shown, hidden or reordered.
            gridLayoutGroup.enabled = false;
            gridLayoutGroup.enabled = true;
        }

        // Tabs appear only when something above Normal is open, and each higher tab shows once
        // that difficulty is reached; a highest of Hard shows Normal and Hard but not Expert.
        if (highestDifficulty > Models.QuestStageModel.DifficultyTypes.Normal)
        {
            this.DifficultyTabContainer.gameObject.SetActive(true);

            Toggle_Normal.gameObject.SetActive(true);
            Toggle_Hard.gameObject.SetActive(highestDifficulty >= Models.QuestStageModel.DifficultyTypes.Hard);
            Toggle_Expert.gameObject.SetActive(highestDifficulty >= Models.QuestStageModel.DifficultyTypes.Expert);
        }
        else
        {
            this.DifficultyTabContainer.gameObject.SetActive(false);
        }

        ScrollToHighlight(highlightedIndex);
    }

    private void ScrollToHighlight(int highlightedIndex)
    {
        // -1 means no highlight and leaves the scroll as it is.
        if (highlightedIndex >= 0)
        {
            int visibleEntryCount = Entries.FindAll(x => x.gameObject.activeSelf).Count;
            float entryHeight = Grid.cellSize.y + Grid.spacing.y;
            float contentHeight = entryHeight * visibleEntryCount;

            if (contentHeight > 0)
            {
                // Converts the entry's offset into ScrollRect's normalized value, where 1 is the
                // top. With cells 100 high and spacing 20, each entry is 120 and 10 visible
                // entries give 1200. Index 6 is past half (5), so scrollPos = 6*120 + 120 = 840
                // and the position is 1 - 840/1200 = 0.3. Index 2 gives 1 - 240/1200 = 0.8.
                float scrollPos = highlightedIndex * entryHeight + (highlightedIndex >= (visibleEntryCount / 2f) ? entryHeight : 0);
                ScrollRect.verticalNormalizedPosition = 1 - (scrollPos / contentHeight);
            }
        }
    }

    public void SetStage(Models.QuestStageDifficultyModel stageMode)
    {
        // Picks the stage variant for the current difficulty and attaches the menu's campaign,
        // which QuestStartProcess uses to scale the action cost.
        this.SelectedStage = stageMode.GetFilteredStageForDifficulty(this.Type);
        if (CampaignInfo != null)
            this.SelectedStage.campaign = this.CampaignInfo;
        // The guest menu's tap continues the chain in OnTap_Guest.
        this.GuestMenu.OnTapped_Guest += OnTap_Guest;
        SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.GuestMenu, TransitionContainer.Transitions.Alpha);
    }

    public void OnTap_Stage(ADataEntry<Models.QuestStageDifficultyModel> entry)
    {
        // Area ids from 40000 up take the pvp path: the stage is still selected, but pvp info is
        // fetched and the colosseum menu opens before any guest choice. FromId is read through the
        // QuestStageMenu that Refresh set on the entry.
        if ((entry as QuestStageEntry).QuestStageMenu.FromId >= 40000)
        {
            this.SelectedStage = entry.EntryData.GetFilteredStageForDifficulty(this.Type);
            if (CampaignInfo != null)
                this.SelectedStage.campaign = this.CampaignInfo;
            StartCoroutine(WaitForAPiResult_IE(entry.EntryData));
        }
        else
        {
            this.SetStage(entry.EntryData);
        }

    }

    public void OnTap_Guest(ADataEntry<Models.FriendModel> entry)
    {
        // A null entry means no guest; either way the team edit menu gets the choice, and its
        // confirm leads to OnConfirm_Deck.
        if (null != entry)
        {
            this.SelectedGuest = entry.EntryData;
        }
        else
        {
            this.SelectedGuest = null;
        }
        this.TeamEditMenu.SetGuest(this.SelectedGuest);
        this.TeamEditMenu.OnTapped_Confirm += OnConfirm_Deck;
        SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.TeamEditMenu, TransitionContainer.Transitions.Alpha);
    }

    public void SwitchDifficulty(Models.QuestStageModel.DifficultyTypes type)
    {
        // Goes through the clamping setter, then rebuilds the entries so each shows the new
        // difficulty.
        this.Type = type;
        this.Refresh();
    }
    public void OnTap_Normal(bool enabled)
    {
        // Toggle callbacks fire both when a toggle turns on and when it turns off; only turning on
        // switches, so the previous tab's off event does nothing.
        if (enabled)
            this.SwitchDifficulty(Models.QuestStageModel.DifficultyTypes.Normal);
    }
    public void OnTap_Hard(bool enabled)
    {
        if (enabled)
            this.SwitchDifficulty(Models.QuestStageModel.DifficultyTypes.Hard);
    }
    public void OnTap_Expert(bool enabled)
    {
        if (enabled)
            this.SwitchDifficulty(Models.QuestStageModel.DifficultyTypes.Expert);
    }

    public void OnTap_Exit()
    {
        SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(this.DefaultTransition);
        // The portal fades back in only when closing this menu leaves no menu open.
        if (SimpleSingleton<MenuManager>.GetInstance.CurrentDepth == 0)
        {
            this.PortalController.OpenPortalWithFade();
        }
    }

    public override void OnActivate()
    {
        base.OnActivate();
        this.PortalController.transform.localScale = Vector3.zero;
        // A screen-fade opening hides the main character and shows the area background. It is
        // found among QuestAreaMenu entries for Normal quests or among the user's custom areas for
        // Custom ones; other types pass null.
        if (TransitionContainer.Transitions.ScreenFade == this.DefaultTransition)
        {
            this.PortalController.MainCharacter.SetActive(false);
            string bgName = null;
            if (this.FromQuest == QuestContainer.QuestTypes.Normal)
            {
                var targetArea = this.QuestAreaMenu.Entries.Find(x => null != x.EntryData && x.EntryData.id == this.FromId);
                if (null != targetArea)
                {
                    bgName = targetArea.EntryData.bg_id;
                }
            }
            else if (this.FromQuest == QuestContainer.QuestTypes.Custom)
            {
                var customArea = MonoSingleton<UserDataModel>.GetInstance.questContainer.CustomAreas.Find(x => x.id == this.FromId);
                if (null != customArea)
                {
                    bgName = customArea.bg_id;
                }
            }
            this.PortalController.AreaBgActive(bgName);
        }
        else
            this.PortalController.MainCharacter.SetActive(true);
    }

    public override void OnDeactivate()
    {
        base.OnDeactivate();
        // Brings back the main character and removes the area background that OnActivate may have
        // shown.
        this.PortalController.MainCharacter.SetActive(true);
        this.PortalController.AreaBgInActive();
    }

    /// <summary>
    /// The deck index is kept between the confirm dialog and toBattle.
    /// </summary>
    private int selectedDeck;
    private void OnConfirm_Deck(int selectedDeck)
    {
        var deck = MonoSingleton<UserDataModel>.GetInstance.userDecks.GetDeckAtIndex(selectedDeck);
        // An invalid deck stops here with an error dialog; only a valid deck reaches the yes/no
        // battle confirm.
        if (!deck.IsValid())
        {
            DialogManager.OpenDialog_OK(Localization.Get("Mission_Error_EmptyDeck"), DialogManager.CloseDialog_OK);
            return;
        }
        this.selectedDeck = selectedDeck;
        DialogManager.OpenDialog_YESNO(Localization.Get("Battle_Confirm"), this.toBattle, DialogManager.CloseDialog_YESNO);
    }

    private void toBattle()
    {
        DialogManager.CloseDialog_YESNO();
        // Saves the difficulty and auto-select flag into the current battle data and records the
        // portal's readable-scenario count. It then hands the stage, guest and deck to
        // QuestStartProcess, which ignores the call while a start request is pending.
        PlayerDeckModel deck = MonoSingleton<UserDataModel>.GetInstance.userDecks.GetDeckAtIndex(this.selectedDeck);
        MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.LastDifficultyType = this.Type;
        MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.AutoSelectHighestDifficulty = this.AutoSelectHighestDifficulty;
        MonoSingleton<NewSenarioCount>.GetInstance.SenarioCount = this.PortalController.CountReadableSenario();
        this.QuestStarterProcess.LaunchProcess(this.SelectedStage, this.SelectedGuest, deck);
    }

    public void OnTap_Scenario()
    {
        this.ScenarioMenu.SetCurrentData(this.ADVStages);
        SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.ScenarioMenu, TransitionContainer.Transitions.Alpha);
    }

    public void OpenScenarioFromADV()
    {
        this.ScenarioMenu.SetCurrentData(this.ADVStages);
        // Opens with the Dummy transition and forces the scenario menu active;
        // ForceScenarioMenuOpen, starting one frame later, reactivates it each frame until it
        // stays active.
        SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.ScenarioMenu, TransitionContainer.Transitions.Dummy);
        this.ScenarioMenu.gameObject.SetActive(true);
        StartCoroutine(ForceScenarioMenuOpen());
    }

    IEnumerator ForceScenarioMenuOpen()
    {
        yield return null;
        while(!ScenarioMenu.gameObject.activeSelf)
        {
            ScenarioMenu.gameObject.SetActive(true);
            yield return null;
        }
    }

    public void OnTapped_Challenge()
    {
        // Reached from the colosseum menu; it continues the guest, team and confirm chain with the
        // stage chosen in OnTap_Stage.
        this.GuestMenu.OnTapped_Guest += OnTap_Guest;
        SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.GuestMenu, TransitionContainer.Transitions.Alpha);
    }

    private bool ISWaitingForAPI;
    /// <summary>
    /// Shows a loading dialog and sends quest/pvp_info with the stage id, yielding each frame until
    /// OnApiResult clears ISWaitingForAPI; the colosseum menu then opens whatever the result.
    /// </summary>
    private IEnumerator WaitForAPiResult_IE(Models.QuestStageDifficultyModel stage)
    {
        DialogManager.OpenDialog_Loading();
        // Subscribed before StartApi so a quick reply is not missed, and unsubscribed only after
        // the wait.
        MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;
        float time1 = Time.realtimeSinceStartup;
        // The pvp request always uses the Normal variant, whatever difficulty is selected.
        MonoSingleton<UserDataModel>.GetInstance.PvpContainer.stageModel = stage.GetFilteredStageForDifficulty(Models.QuestStageModel.DifficultyTypes.Normal);
        int stageID = MonoSingleton<UserDataModel>.GetInstance.PvpContainer.stageModel.id;
        this.ISWaitingForAPI = true;
        Hashtable data = new Hashtable();
        data.Add("stage_id", stageID);
        MonoSingleton<NetApiManager>.GetInstance.StartApi("quest/pvp_info", data, true);
        while (this.ISWaitingForAPI)
        {
            yield return 0;
        }
        float time2 = Time.realtimeSinceStartup;
        DialogManager.CloseDialog_Loading();
        SimpleSingleton<MenuManager>.GetInstance.OpenMenu(this.ColosseumMenu, TransitionContainer.Transitions.Alpha);
        this.ColosseumMenu.OnTapped_Challenge += OnTapped_Challenge;
        MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
    }

    private void OnApiResult(string url, int result, object data, Hashtable table)
    {
        if ("quest/pvp_info" == url)
        {
            // A nonzero result goes to the shared error helper; zero means data is an ArrayList
            // that is loaded into the pvp container.
            if (0 != result)
            {
                GenericApiErrorHelper.CheckError(result);
            }
            else
            {
                ArrayList al = (ArrayList)data;
                MonoSingleton<UserDataModel>.GetInstance.PvpContainer.LoadAPIData(al);
            }
        }
        // Any reply ends the wait, including replies for other urls.
        this.ISWaitingForAPI = false;
    }
}
