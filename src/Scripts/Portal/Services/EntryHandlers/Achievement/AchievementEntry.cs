/*
 * Renders one mission row: title, optional date window, progress text, reward slots and one of
 * three state visuals. OnInit turns every visual group off, then turns on the group matching the
 * mission state. Tap buttons raise events that the menu rebinds on each refresh after ClearEvents.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Models;

public class AchievementEntry : ADataEntry<MissionModel>
{
    public Text Title;
    public Text TimeLimit;
    public Text AdvanceText;
    public GameObject TimeLimitContainer;

    public List<ItemEntry> RewardEntries = new List<ItemEntry> ();

    /// <summary>
    /// Holds one state's visual set. Any slot may be left empty in the inspector, because
    /// setVisualActive skips null slots.
    /// </summary>
    [Serializable]
    public struct VisualElements
    {
        public GameObject Frame;
        public GameObject Status;
        public GameObject Arrow;
        public GameObject Cache;
    }

    public VisualElements Visual_NotAchieved = new VisualElements ();
    public VisualElements Visual_Cleared = new VisualElements ();
    public VisualElements Visual_Completed = new VisualElements ();

    public event Action<AchievementEntry> OnTapped_Receive;
    public event Action<AchievementEntry> OnTapped_Descr;


    public override void ClearEvents()
    {
        base.ClearEvents ();

        // Dropping subscribers lets the menu reuse this row without stacking handlers.
        OnTapped_Receive = null;
        OnTapped_Descr = null;
    }

    private void setVisualActive(ref VisualElements visual, bool active)
    {
        if (visual.Frame != null)
        {
            visual.Frame.SetActive (active);
        }

        if (visual.Status != null)
        {
            visual.Status.SetActive (active);
        }

        if (visual.Arrow != null)
        {
            visual.Arrow.SetActive (active);
        }

        if (visual.Cache != null)
        {
            visual.Cache.SetActive (active);
        }
    }

    private void setAllVisualsActive(bool active)
    {
        setVisualActive (ref Visual_NotAchieved, active);
        setVisualActive (ref Visual_Cleared, active);
        setVisualActive (ref Visual_Completed, active);
    }

    /// <summary>
    /// Fills slots in order, items first and then characters, and hides the rest. With 2 items, 1
    /// character and 4 slots, slots 0 and 1 show items, slot 2 the character, and slot 3 is hidden.
    /// Rewards beyond the slot count are not shown, and a null model hides every slot.
    /// </summary>
    public static void DisplayMissionRewards(Models.MissionRewardModel rewardModel, List<ItemEntry> rewardEntries)
    {
        int rewardIndex = 0;

        if (rewardModel != null)
        {
            if (rewardModel.item != null)
            {
                for (int i = 0; i < rewardModel.item.Count && rewardIndex < rewardEntries.Count; i++, rewardIndex++)
                {
                    rewardEntries [rewardIndex].Init (rewardModel.item[i].detail);
                    rewardEntries [rewardIndex].gameObject.SetActive (true);
                }
            }

            if (rewardModel.character != null)
            {
                for (int i = 0; i < rewardModel.character.Count && rewardIndex < rewardEntries.Count; i++, rewardIndex++)
                {
                    rewardEntries [rewardIndex].InitCharacter (
                        rewardModel.character [i].detail, 
                        rewardModel.character [i].num
                    );
                    rewardEntries [rewardIndex].gameObject.SetActive (true);
                }
            }
        }

        for (; rewardIndex < rewardEntries.Count; rewardIndex++)
        {
            rewardEntries [rewardIndex].gameObject.SetActive (false);
        }
    }

    protected override void OnInit(MissionModel entryData)
    {
        // Visuals are reset first because rows are reused; otherwise a previous state's visuals
        // would stay on.
        setAllVisualsActive (false);
        Title.text = entryData.name;

        // The date window is shown only when both dates are present. A failed TryParse leaves
        // DateTime's default value, which shows as 1/1.
        if (!string.IsNullOrEmpty (entryData.opened_at) &&
            !string.IsNullOrEmpty (entryData.closed_at))
        {
            DateTime From = new DateTime ();
            DateTime.TryParse (entryData.opened_at, out From);

            DateTime Thru = new DateTime ();
            DateTime.TryParse (entryData.closed_at, out Thru);

            // Only month and day are shown, no year: opening on day 3 of month 4 and closing on
            // day 20 of month 5 gives 4/3~5/20.
            var displayDate = string.Format ("{0}/{1}~{2}/{3}",
                                            From.Month, From.Day,
                                            Thru.Month, Thru.Day);

            TimeLimit.text = displayDate;

            TimeLimitContainer.SetActive (true);
        }
        else
        {
            TimeLimitContainer.SetActive (false);
        }

        // Clear and GotReward share the completed wording. NotAchieved, and any state not listed,
        // use the not-achieved wording.
        var advanceTextRef = "Mission_NotAchieved_Advance";
        switch (entryData.State)
        {
            case MissionModel.States.NotAchieved:
                advanceTextRef = "Mission_NotAchieved_Advance";
                setVisualActive (ref Visual_NotAchieved, true);
                break;

            case MissionModel.States.Clear:
                advanceTextRef = "Mission_Completed_Advance";
                setVisualActive (ref Visual_Cleared, true);
                break;

            case MissionModel.States.GotReward:
                advanceTextRef = "Mission_Completed_Advance";
                setVisualActive (ref Visual_Completed, true);
                break;
        }

        // The localized format receives the progress count and max_count.
        AdvanceText.text = string.Format (Localization.Get (advanceTextRef), entryData.count, EntryData.max_count);

        DisplayMissionRewards (entryData.reward, RewardEntries);
    }

    #region Button Events
    /// <summary>
    /// The event is raised only when the menu has subscribed. The entry itself is passed so the
    /// handler can read its EntryData.
    /// </summary>
    public void OnTap_Receive()
    {
        if (OnTapped_Receive != null)
        {
            OnTapped_Receive (this);
        }
    }

    public void OnTap_Descr()
    {
        if (OnTapped_Descr != null)
        {
            OnTapped_Descr (this);
        }
    }
    #endregion
}
