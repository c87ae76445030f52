/*
 * Drives a dialog with accept and refuse buttons and an optional reward preview. Show fills the
 * reward entry, stores both callbacks and fades the panel in. Either button runs its callback, and
 * then Close fades the panel out, waits the tween's duration and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using Assets._Landano.Scripts.Data.Structure;
using Assets._Landano.Scripts.Data;
using Models;

public class ExDialogController : MonoBehaviour
{
	public bool IsOpen { get; private set; }
	public ItemEntry RewardEntry;
	public UITweener VisibilityTweener;

	private System.Action onTapped_Accept;
	private System.Action onTapped_Refuse;

	void Awake ()
	{
		VisibilityTweener.ResetToBeginning();
		gameObject.SetActive(false);
	}

	private void initRewardEntry(MissionRewardModel rewardModel)
	{
		bool hasReward = false;

		// A character reward takes precedence over an item reward, and only the first entry of the
		// chosen list is shown; with neither, the entry is hidden.
		if (rewardModel != null)
		{
			if (rewardModel.character != null && rewardModel.character.Count > 0)
			{
				RewardEntry.InitCharacter(rewardModel.character[0].detail, rewardModel.character[0].num);
				hasReward = true;
			}
			else if (rewardModel.item != null && rewardModel.item.Count > 0)
			{
				RewardEntry.Init(rewardModel.item[0].detail);
				hasReward = true;
			}
		}
		RewardEntry.gameObject.SetActive(hasReward);
	}

	public void Show(MissionRewardModel rewardModel, System.Action ontapAccept, System.Action ontapRefuse)
	{
		initRewardEntry(rewardModel);
		onTapped_Accept = ontapAccept;
		onTapped_Refuse = ontapRefuse;

		gameObject.SetActive(true);
		VisibilityTweener.PlayForward();

		IsOpen = true;
	}

	public void Close()
	{
		StartCoroutine(Close_IE());
	}
	private IEnumerator Close_IE()
	{
		VisibilityTweener.PlayReverse();
		yield return new WaitForSeconds(VisibilityTweener.duration);
		gameObject.SetActive(false);

		// IsOpen stays true until the fade-out has finished.
		IsOpen = false;
	}

	#region GUI Button Events
	public void OnTap_Accept()
	{
		if (onTapped_Accept != null)
		{
			onTapped_Accept();
		}
		Close();
	}

	public void OnTap_Refuse()
	{
		if (onTapped_Refuse != null)
		{
			onTapped_Refuse();
		}
		Close();
	}
	#endregion
}
