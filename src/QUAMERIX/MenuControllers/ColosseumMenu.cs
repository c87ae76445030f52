using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Colosseum (PvP) menu: shows the opponents the server gave for the chosen colosseum stage (quest/pvp_info, kept in the PvpContainer).
/// Its challenge button goes on to the guest and team selection (OnTapped_Challenge, listened to by the QuestStageMenu).
/// </summary>
public class ColosseumMenu : MenuEntry
{
	public Text StageNameText;
	public Text OpponentsText;

	public event Action OnTapped_Challenge;

	public List<Models.PvpInfoModel> PvpInfo { get { return MonoSingleton<UserDataModel>.GetInstance.PvpContainer.PvpInfo; } }

	void OnDisable()
	{
		this.OnTapped_Challenge = null;
	}

	public override void OnActivate()
	{
		base.OnActivate();
		this.Refresh();
	}

	public void Refresh()
	{
		PvpContainer pvpContainer = MonoSingleton<UserDataModel>.GetInstance.PvpContainer;

		this.StageNameText.text = (pvpContainer.stageModel != null) ? pvpContainer.stageModel.name : string.Empty;

		StringBuilder opponents = new StringBuilder();
		if (pvpContainer.PvpInfo != null)
		{
			foreach (Models.PvpInfoModel info in pvpContainer.PvpInfo)
			{
				if (info == null || info.user_info == null) continue;
				opponents.AppendLine(string.Format("{0} Lv.{1}", info.user_info.nickname, info.user_info.level));
			}
		}
		this.OpponentsText.text = opponents.ToString();
	}

	// Event Handlers - Public -
	public void OnTap_Challenge()
	{
		if (this.OnTapped_Challenge != null)
			this.OnTapped_Challenge();
	}

	public void OnTap_Exit()
	{
		MenuManager.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
	}
}
