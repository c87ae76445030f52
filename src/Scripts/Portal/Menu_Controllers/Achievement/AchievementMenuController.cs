/*
 * Lists the user's missions as reusable AchievementEntry rows, filtered by sort mode or by a
 * completed-only view, and claims rewards through the mission/gain API. Claiming opens a loading
 * dialog and polls a flag each frame. OnApiResult, subscribed while the menu is active, clears
 * that flag after merging the reward into user data and refreshing the list. Refresh_IE reuses or
 * generates entries, rebinds their tap events and sets their visibility, yielding every 25 rows.
 * The number bubble counts missions in the Clear state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Models;

public class AchievementMenuController : ADataMenu<MissionModel>
{
    public enum SortModes
    {
        All,
        NotAchieved,
        Cleared,
    }

    #region Inspector Bindings
    public AchievementEntry EntryPrefab;
    public PortalController PortalController;
    public PortalCharacterController CharacterController;
    public ScrollRect ScrollRect;
    public AchievementDescriptionController DescrController;
    public Text GotoText;
    public GameObject FilterContainer;
    public GameObject NoEntryContainer;

    public NumberBubbleController NumberBubbleController;
    #endregion

    #region Attributes
    /// <summary>
    /// When true, only missions in the GotReward state are shown, and the sort filter is hidden and
    /// ignored.
    /// </summary>
    private bool displayCompleted = false;

    private SortModes CurrSortMode = SortModes.All;

    private bool isEnabled = false;

    /// <summary>
    /// Set by WaitForAPiResult_IE and cleared by OnApiResult for mission/gain, whether the call
    /// succeeded or failed.
    /// </summary>
    private bool ISWaitingForAPI = false;
    #endregion

    public override ADataEntry<MissionModel> Prefab
    {
        get
        {
            return this.EntryPrefab;
        }
        set
        {
            // The cast throws InvalidCastException for any entry that is not an AchievementEntry.
            this.EntryPrefab = (AchievementEntry)value;
        }
    }

    #region MonoBehaviour
    protected override void Awake()
    {
        base.Awake ();

        DescrController.gameObject.SetActive (false);
    }
    #endregion // MonoBehaviour

    #region IDataMenu
    protected override IEnumerator ExecuteLoad_IE()
    {
        // The bubble is set first, and the base load runs to completion before the list is filled.
        refreshBubbleNumber ();
        yield return StartCoroutine (base.ExecuteLoad_IE ());
        yield return StartCoroutine (Refresh_IE ());
    }
    #endregion // IDataMenu

    #region Filter Buttons
    private void SetSortMode(SortModes newSortMode)
    {
        // Selecting the mode already active does nothing. A change scrolls back to the top before
        // rebuilding.
        if (newSortMode != CurrSortMode)
        {
            CurrSortMode = newSortMode;
            ScrollRect.StopMovement ();
            ScrollRect.verticalNormalizedPosition = 1f;
            Refresh ();
        }
    }

    public void OnTapSort_ALL(bool enable)
    {
        // Toggle handlers receive false when their toggle turns off; only the toggle being turned
        // on changes the mode.
        if (enable)
        {
            SetSortMode (SortModes.All);
        }
    }

    public void OnTapSort_NotAchieved(bool enable)
    {
        if (enable)
        {
            SetSortMode (SortModes.NotAchieved);
        }
    }

    public void OnTapSort_Cleared(bool enable)
    {
        if (enable)
        {
            SetSortMode (SortModes.Cleared);
        }
    }
    #endregion 

    public void OnTap_SwitchDisplay()
    {
        displayCompleted = !displayCompleted;

        // The button label names the view the next tap switches to, not the current one.
        if (displayCompleted)
        {
            GotoText.text = Localization.Get ("Mission_Button_SwitchTo_Current");
        }
        else
        {
            GotoText.text = Localization.Get ("Mission_Button_SwitchTo_Completed");
        }

        FilterContainer.gameObject.SetActive (!displayCompleted);

        Refresh ();
    }

    #region DataEntryController
    protected override void OnDestroy()
    {
        base.OnDestroy ();

        this.PortalController.SoftDestroy ();		
        this.NumberBubbleController.SoftDestroy ();
        EntryPrefab = null;
    }

    public override void OnActivate()
    {
        base.OnActivate ();

        CanvasGroup.alpha = 1f;

        // API results are subscribed once per activation; OnDeactivate undoes this through
        // OnDisable.
        if (!isEnabled)
        {
            OnCustomEnable ();
            isEnabled = true;
        }
    }

    public override void OnDeactivate()
    {
        CanvasGroup.alpha = 0f;
        // Sorting order is lowered to -10 as well as alpha cleared. The scroll position is reset
        // so the next activation starts at the top.
        Canvas.sortingOrder = (-10);

        if (isEnabled)
        {
            OnDisable ();
            isEnabled = false;
        }

        if (ScrollRect != null)
        {
            ScrollRect.verticalNormalizedPosition = 1.0f;
        }

    }

    private void OnCustomEnable() // Fix issue : Because deactivate will call icoroutine will make the sequence incorrect
    {
        if (!isEnabled)
        {
            isEnabled = true;
            MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;
            CharacterController.SetVisible (false);
        }
    }

    private void OnDisable()
    {
        if (isEnabled)
        {
            isEnabled = false;
            // OnDisable is also run by Unity when this object is disabled. The HasInstance check
            // skips the unsubscribe when no NetApiManager exists.
            if (ASingleton<NetApiManager>.HasInstance ())
            {
                MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
            }
        }
    }

    public override void OnTransitionLeaveStart()
    {
        base.OnTransitionLeaveStart ();

        // OnCustomEnable hid the portal character; it is shown again as the menu starts to leave,
        // with the description closed.
        DescrController.Close (true);

        CharacterController.SetVisible (true);
    }

    public override void OnGainFocus()
    {
        base.OnGainFocus ();

        this.PortalController.transform.localScale = Vector3.one;
        CanvasGroup.alpha = 1f;
    }

    public override void OnLoseFocus()
    {
        base.OnLoseFocus ();

        // The canvas is hidden only after the screen fade delay. OnGainFocus restores alpha and
        // the portal scale.
        StartCoroutine (SetInvisible ());
    }

    IEnumerator SetInvisible ()
    {
        // do some delay until this canvas is hidden behind
        yield return new WaitForSeconds (ScreenFadeTransition.DelayTime);

        CanvasGroup.alpha = 0f;
    }
    #endregion // UIEntryMenu

    #region Mission Buttons
    public void OnTap_Back()
    {
        this.PortalController.OpenPortal (false);
    }
    #endregion

    #region Button Events
    public void OnTap_ReceivePresent(ADataEntry<MissionModel> mission)
    {
        ReceiveRewards (mission.EntryData);
    }

    public void OnTap_MissionDescription(ADataEntry<MissionModel> mission)
    {
        DescrController.Open (mission.EntryData);
    }
    #endregion

    #region API

    public void ReceiveRewards(MissionModel presentModel)
    {
        TryReceiveRewards (presentModel.id);
    }

    private void TryReceiveRewards(int missionID)
    {
        StartCoroutine (WaitForAPiResult_IE (missionID));
    }

    IEnumerator WaitForAPiResult_IE(int missionID)
    {
        DialogManager.OpenDialog_Loading ();

        ISWaitingForAPI = true;
        Hashtable data = new Hashtable ();
        data.Add ("mission_id", missionID);
        MonoSingleton<NetApiManager>.GetInstance.StartApi ("mission/gain", data, true);

        // Each pass waits one frame. The loop ends only when OnApiResult receives a mission/gain
        // result.
        while (ISWaitingForAPI)
        {
            yield return 0;
        }

        DialogManager.CloseDialog_Loading ();
    }

    private void OnTap_ErrorOK()
    {
        DialogManager.CloseDialog_OK ();
    }

    private void OnApiResult(string url, int result, object data, Hashtable table)
    {
        if (url == "mission/gain")
        {
            // A non-zero result goes to the shared error handler and leaves user data untouched.
            if (result != 0)
            {
                GenericApiErrorHelper.CheckError (result);
            }
            else
            {
                Hashtable json = (Hashtable)data;
                MissionGainModel model = new MissionGainModel ();
                model.LoadData (json);

                // User data is updated before Refresh, so the rebuilt list and bubble read the new
                // mission states.
                MonoSingleton<UserDataModel>.GetInstance.userMissions.UpdateMissionFromGain (model);
                if (model.reward != null)
                {
                    if (model.reward.item != null)
                    {
                        MonoSingleton<UserDataModel>.GetInstance.userItems.MergeData (model.reward.item);

                    }
                    if (model.reward.character != null)
                    {
                        MonoSingleton<UserDataModel>.GetInstance.userCharacters.AddCharacters (model.reward.character);
                    }
                }
                SimpleSingleton<UserInfosUIController>.GetInstance.Refresh ();

                Refresh ();
                // The description panel closes only after a successful claim; on error it stays
                // open.
                DescrController.Close ();

                DialogManager.OpenDialog_OK (Localization.Get("Present_Recieve_Collect"), () => DialogManager.CloseDialog_OK ());
            }

            ISWaitingForAPI = false;
        }
    }

    #endregion

    private bool shouldDisplayMission(MissionModel missionModel)
    {
        // The completed view shows only GotReward. Otherwise All shows every mission not in
        // GotReward, Cleared shows only Clear, and NotAchieved shows only NotAchieved. Any other
        // mode shows nothing.
        if (displayCompleted)
        {
            return (missionModel.State == MissionModel.States.GotReward);
        }
        else
        {
            switch (CurrSortMode)
            {
                case SortModes.All:
                    return (missionModel.State != MissionModel.States.GotReward);

                case SortModes.Cleared:
                    return (missionModel.State == MissionModel.States.Clear);

                case SortModes.NotAchieved:
                    return (missionModel.State == MissionModel.States.NotAchieved);
            }
            return false;
        }
    }

    IEnumerator Refresh_IE()
    {
        DialogManager.OpenDialog_Loading ();

        int entryIndex = 0;
        int displayCount = 0;

        refreshBubbleNumber ();

        // set visibility before start to refresh
        for (int i = 0; i < Entries.Count; i++)
        {
            // Hiding every row first keeps rows past the current mission count hidden when the
            // list has shrunk.
            Entries [i].gameObject.SetActive (false);
        }

        NoEntryContainer.gameObject.SetActive (true);

        if (MonoSingleton<UserDataModel>.GetInstance.userMissions != null)
        {
            if (MonoSingleton<UserDataModel>.GetInstance.userMissions.mission != null)
            {
                for (entryIndex = 0; entryIndex < MonoSingleton<UserDataModel>.GetInstance.userMissions.mission.Count; entryIndex++)
                {
                    MissionModel presentModel = MonoSingleton<UserDataModel>.GetInstance.userMissions.mission [entryIndex];
                    AchievementEntry entry = null;

                    // Rows are reused by index. A new one is generated only when there are more
                    // missions than rows.
                    if (entryIndex >= Entries.Count)
                    {
                        entry = GenerateEntry () as AchievementEntry;
                    }
                    else
                    {
                        entry = Entries [entryIndex] as AchievementEntry;
                    }

                    // Clearing before subscribing keeps a reused row from firing the handlers more
                    // than once per tap.
                    entry.ClearEvents ();
                    entry.OnTapped_Receive += OnTap_ReceivePresent;
                    entry.OnTapped_Descr += OnTap_MissionDescription;

                    entry.Init (presentModel);

                    bool shouldDisplay = shouldDisplayMission (presentModel);
                    entry.gameObject.SetActive (shouldDisplay);

                    displayCount += (shouldDisplay ? 1 : 0);
                    // The empty-list panel is hidden as soon as one row is visible, before the
                    // loop finishes.
                    if (displayCount > 0)
                    {
                        NoEntryContainer.gameObject.SetActive (false);
                    }

                    // The coroutine yields one frame at indexes 0, 25, 50 and so on, so 60
                    // missions take three frames.
                    if (entryIndex % 25 == 0)
                    {
                        yield return 0;
                    }
                }
            }
        }

        // This sets the final state. It also covers a null mission list, where the panel stays
        // visible.
        NoEntryContainer.gameObject.SetActive (displayCount == 0);
        ScrollRect.verticalNormalizedPosition = 1f;

        DialogManager.CloseDialog_Loading ();
    }

    public override void Refresh()
    {
        StartCoroutine (Refresh_IE ());
    }

    private int GetHarvestableMissionCount()
    {
        int count = 0;
        if (MonoSingleton<UserDataModel>.GetInstance.userMissions.mission != null)
        {
            // Only the Clear state is counted; NotAchieved and GotReward missions are not.
            count = MonoSingleton<UserDataModel>.GetInstance.userMissions.mission.FindAll (x => x.State == MissionModel.States.Clear).Count;
        }

        return count;
    }

    private void refreshBubbleNumber()
    {
        // The bubble is shown only when present data is loaded and at least one mission is in the
        // Clear state.
        if (MonoSingleton<UserDataModel>.GetInstance.userPresents != null && MonoSingleton<UserDataModel>.GetInstance.userPresents.present_list != null)
        {
            int harvestableMission = GetHarvestableMissionCount ();
            NumberBubbleController.SetNumber (harvestableMission);
            NumberBubbleController.SetVisible (harvestableMission > 0);
        }
        else
        {
            NumberBubbleController.SetVisible (false);
        }
    }
}
