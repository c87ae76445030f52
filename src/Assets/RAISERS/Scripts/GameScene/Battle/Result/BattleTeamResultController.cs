/*
 * Shows the final panel of the result screen. It displays the battle party and guest helper, the
 * helper and friend point rewards, team luck totals and the team reward slots. It then opens a
 * popup for each reward that is both unlocked and opened. LaunchProcess fills everything from the
 * current battle data and the reply, and returns the running coroutine so the caller can wait on
 * it; IsInProcess stays true while the popups run. The friend button sends a friend request to the
 * helper and refreshes the guest frame afterwards.
 */
using UnityEngine;
using System.Collections;
using Models;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattleTeamResultController : MonoBehaviour
{
	public UITweener VisibilityTweener = null;

	public List<CharacterEntry> CharacterEntries = new List<CharacterEntry>();

	public CharacterEntry GuestEntry = null;

	public Image GuestSubFrame = null;

	public Sprite Sprite_Friend = null;

	public Sprite Sprite_Support = null;

	public Button FriendButton = null;

	public GameObject FriendRequestedContainer = null;

	public Text GuestPointReward = null;
	public Text FriendPointReward = null;

	public Text TeamLuckText = null;

	public Text MaxLuckText = null;

	public BattleResultAreaRewardController TeamRewardPopUp = null;

	public List<TeamRewardEntry> TeamRewardEntries = new List<TeamRewardEntry>();

	public bool IsInProcess
	{
		get;
		private set;
	}

	/// <summary>
	/// Counts party members, plus the helper if present, whose luck has reached their max luck; a
	/// luck above the max also counts.
	/// </summary>
	private int GetMaxLuckCount()
	{
		int num = 0;
		for (int i = 0; i < MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.character.Count; i++)
		{
			if (MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.character[i].luck >= MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.character[i].max_luck)
			{
				num++;
			}
		}
		if (MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.helper_char != null && MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.helper_char.luck >= MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.helper_char.max_luck)
		{
			num++;
		}
		return num;
	}

	/// <summary>
	/// Sums luck over the party and, when present, the helper.
	/// </summary>
	private int GetTeamLuck()
	{
		int num = 0;
		for (int i = 0; i < MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.character.Count; i++)
		{
			num += MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.character[i].luck;
		}
		if (MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.helper_char != null)
		{
			num += MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.helper_char.luck;
		}
		return num;
	}

	/// <summary>
	/// Sets the guest frame and buttons from the helper's friend status. With no invite and no
	/// friendship it shows the support frame and the friend button. With an invite already sent it
	/// shows the requested marker instead. A friend gets the friend frame and neither control. With
	/// no helper both controls are hidden and the frame sprite is left unchanged.
	/// </summary>
	private void refreshGuest()
	{
		if (MonoSingleton<UserDataModel>.GetInstance.CurrentBattleHelper == null)
		{
			FriendButton.gameObject.SetActive(false);
			FriendRequestedContainer.SetActive(false);
		}
		else if (!MonoSingleton<UserDataModel>.GetInstance.CurrentBattleHelper.IsFriend && !MonoSingleton<UserDataModel>.GetInstance.CurrentBattleHelper.IsFriendInviteSent)
		{
			GuestSubFrame.sprite = Sprite_Support;
			FriendButton.gameObject.SetActive(true);
			FriendRequestedContainer.SetActive(false);
		}
		else if (!MonoSingleton<UserDataModel>.GetInstance.CurrentBattleHelper.IsFriend && MonoSingleton<UserDataModel>.GetInstance.CurrentBattleHelper.IsFriendInviteSent)
		{
			GuestSubFrame.sprite = Sprite_Support;
			FriendButton.gameObject.SetActive(false);
			FriendRequestedContainer.SetActive(true);
		}
		else if (MonoSingleton<UserDataModel>.GetInstance.CurrentBattleHelper.IsFriend)
		{
			GuestSubFrame.sprite = Sprite_Friend;
			FriendButton.gameObject.SetActive(false);
			FriendRequestedContainer.SetActive(false);
		}
	}

	private void InitDeck()
	{
		int num = 0;
		// Fills entries up to the smaller of slot count and party size, and the second loop hides
		// the leftover slots; e.g. 5 slots and 3 characters show slots 0-2 and hide 3-4.
		for (num = 0; num < CharacterEntries.Count && num < MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.character.Count; num++)
		{
			CharacterEntries[num].Init(MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.character[num]);
			CharacterEntries[num].gameObject.SetActive(true);
		}
		for (; num < CharacterEntries.Count; num++)
		{
			CharacterEntries[num].gameObject.SetActive(false);
		}
		if (MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.helper_char != null)
		{
			GuestEntry.Init(MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.helper_char);
			GuestEntry.gameObject.SetActive(true);
			refreshGuest();
		}
		else
		{
			GuestEntry.gameObject.SetActive(false);
		}
	}

	private void InitValues(BattleResultModel resultModel)
	{
		// The helper reward is split at the configured point value: the part above it goes to the
		// friend text, the rest to the guest text; e.g. with a value of 10, a reward of 15 gives
		// friend 5 and guest 10, and a reward of 6 gives friend 0 and guest 6.
		int intValue = MonoSingleton<UserDataModel>.GetInstance.SystemInfo.GetIntValue(SystemDataModel.SystemDataType.QUEST_HELPER_REWARD_POINT);
		int num = Mathf.Max(0, resultModel.helper_reward - intValue);
		int num2 = Mathf.Max(0, resultModel.helper_reward - num);
		GuestPointReward.text = num2.ToString();
		FriendPointReward.text = num.ToString();
		TeamLuckText.text = GetTeamLuck().ToString();
		MaxLuckText.text = GetMaxLuckCount().ToString();
	}

	private void InitRewards(BattleResultModel resultModel)
	{
		// Reward models beyond the available entries are not shown, and entries beyond the reward
		// count keep their previous state.
		for (int i = 0; i < resultModel.team_reward.Count && i < TeamRewardEntries.Count; i++)
		{
			TeamRewardEntries[i].Init(resultModel.team_reward[i]);
		}
	}

	private void Init(BattleResultModel resultModel)
	{
		InitDeck();
		InitValues(resultModel);
		InitRewards(resultModel);
	}

	public Coroutine LaunchProcess(BattleResultModel resultModel)
	{
		// With no team rewards the panel stays hidden and null is returned; if a process is
		// already running, the tween is reset and the object activated but nothing new starts.
		if (resultModel.team_reward != null && resultModel.team_reward.Count > 0)
		{
			VisibilityTweener.ResetToBeginning();
			gameObject.SetActive(true);
			if (!IsInProcess)
			{
				Init(resultModel);
				return StartCoroutine(DoProcess_IE(resultModel));
			}
		}
		return null;
	}

	public void OnTap_FriendButton()
	{
		StartCoroutine(DoFriendRequest_IE());
	}

	private IEnumerator DoFriendRequest_IE()
	{
		// Only one friend request dialog at a time and only with a helper; the guest frame is
		// refreshed after the dialog closes so a sent invite shows.
		if (!MonoSingleton<DialogManager>.GetInstance.FriendRequestController.IsOpen && MonoSingleton<UserDataModel>.GetInstance.CurrentBattleHelper != null)
		{
			DialogManager.OpenDialg_FriendRequest(MonoSingleton<UserDataModel>.GetInstance.CurrentBattleHelper);
			while (MonoSingleton<DialogManager>.GetInstance.FriendRequestController.IsOpen)
			{
				yield return 0;
			}
			refreshGuest();
		}
	}

	private IEnumerator DoReward_IE(int i, BattleResultTeamRewardEntryModel entryModel)
	{
		// A short pause comes before each reward popup, which then blocks until closed.
		yield return new WaitForSeconds(0.2f);
		if (entryModel != null)
		{
			TeamRewardPopUp.Open(entryModel.rewards, Localization.Get("BattleResult_TeamReward_PopUpTitle"));
			while (TeamRewardPopUp.IsOpen)
			{
				yield return 0;
			}
		}
	}

	private IEnumerator DoProcess_IE(BattleResultModel resultModel)
	{
		IsInProcess = true;
		VisibilityTweener.PlayForward();
		yield return new WaitForSeconds(0.1f);
		for (int i = 0; i < resultModel.team_reward.Count; i++)
		{
			// Only rewards that are both unlocked and opened get a popup, matching the open state
			// that TeamRewardEntry displays.
			if (resultModel.team_reward[i].unlock && resultModel.team_reward[i].open)
			{
				yield return StartCoroutine(DoReward_IE(i, resultModel.team_reward[i]));
			}
		}
		IsInProcess = false;
	}
}
