/*
 * Shows a detail popup for one mission and routes its two buttons. Open fills the texts, chooses
 * which buttons show from the mission state and link type, lists the rewards and plays the show
 * tween. Close runs a coroutine that reverses or resets the tween and then hides the object. The
 * mission given to Open stays in MissionModel until a close starts. The challenge handler reads it
 * to jump to a stage, an area or a scenario, and the reward handler passes it to
 * achievementMenuController.
 */
using UnityEngine;
using System.Collections;
using Models;
using System.Collections.Generic;
using UnityEngine.UI;

public class AchievementDescriptionController : MonoBehaviour {
	#region MEMBERS

	public AchievementMenuController achievementMenuController;

    public QuestStageMenu StageMenu;
    public QuestADVStartProcess QuestADVStarterProcess;

	public UITweener VisibilityTweener;

	public Text Title;
	public Text Content;
	public Text Description;

	public Button GetRewardButton;
	public Button ChallengeButton;

	public List<ItemEntry> RewardEntries = new List<ItemEntry> ();

    /// <summary>
    /// Set by Open and cleared at the start of Close_IE. The tap handlers read it, so they only
    /// have a mission to act on between those two calls.
    /// </summary>
    private MissionModel MissionModel;
	#endregion

	#region PROPERTIES

	public bool IsOpen { get; private set; }

	public bool IsClosing { get; private set; }

	#endregion

	/// <summary>
	/// Does nothing while already open, including during a close animation, because IsOpen only
	/// turns false when Close_IE finishes.
	/// </summary>
	public void Open (MissionModel missionModel) {
		if (!this.IsOpen) {
			this.Title.text = Localization.Get (
				(missionModel.State == MissionModel.States.Clear) ?
				"Mission_DescrWindow_Cleared_Title" :
				"Mission_DescrWindow_NotAchieved_Title"
			);
			this.MissionModel = missionModel;

			this.Content.text = missionModel.name;
			// Turns each literal backslash-n pair in the server text into a real line break.
			this.Description.text = missionModel.description.Replace ("\\n", "\n");


			// The challenge button only appears for an unachieved mission that has a link, and the
			// reward button only for a cleared one, so at most one of them shows.
			bool clearChallenge = (missionModel.State == MissionModel.States.NotAchieved) && (missionModel.LinkType != Models.MissionModel.LinkTypes.None);
			this.ChallengeButton.gameObject.SetActive (clearChallenge);

			bool allowClaimReward = (missionModel.State == MissionModel.States.Clear);
			this.GetRewardButton.gameObject.SetActive (allowClaimReward);

			AchievementEntry.DisplayMissionRewards (missionModel.reward, this.RewardEntries);

			this.gameObject.SetActive (true);

			this.VisibilityTweener.PlayForward ();

			this.IsOpen = true;
		}
	}

	public void Close () {
		this.Close (false);
	}

	public void Close (bool instant) {
		if (this.IsOpen && !this.IsClosing) {
			StartCoroutine (this.Close_IE (instant));
		}
	}

	/// <summary>
	/// Clears MissionModel first, then either waits out the reverse tween for its duration or snaps
	/// the tween factor to 0 before hiding the object. IsOpen stays true until the end, so a second
	/// Close or an Open in between is ignored.
	/// </summary>
	private IEnumerator Close_IE (bool instant) {
		this.IsClosing = true;

		this.MissionModel = null;

		if (!instant) {
			this.VisibilityTweener.PlayReverse ();
			yield return new WaitForSeconds (this.VisibilityTweener.duration);
		} else {
			this.VisibilityTweener.tweenFactor = 0f;
		}

		this.gameObject.SetActive (false);

		this.IsClosing = false;
		this.IsOpen = false;
	}

	#region EVENTS

	public void OnTap_Close () {
		this.Close ();
	}

	/// <summary>
	/// Looks the area up in CustomAreas for any non-Normal quest type and in the normal quest areas
	/// otherwise. An unknown area id makes this return without any feedback.
	/// </summary>
	private void OpenStage(QuestContainer.QuestTypes questType, int areaID, int stageID){
		QuestAreaModel questArea = null;
		if( questType != QuestContainer.QuestTypes.Normal){
			questArea = MonoSingleton<UserDataModel>.GetInstance.questContainer.CustomAreas.Find( x => x.id == areaID );
		}else if( questType == QuestContainer.QuestTypes.Normal){
			questArea = MonoSingleton<UserDataModel>.GetInstance.questContainer.NormalQuests.area.Find( x => x.id == areaID );
		}
		if (questArea != null) {
			if (!questArea.IsOpen) {
				DialogManager.OpenDialog_OK (Localization.Get ("Mission_Error_AreaClose"), DialogManager.CloseDialog_OK);
				return;
			}
			this.StageMenu.SetCurrentData (questType,questArea);
			// A positive stageID takes that stage's difficulty within the area, while zero or less
			// uses the mission's own difficulty. Example: stageID 0 with a Hard mission sets Type
			// to Hard and highlights every Hard stage of the area.
			this.StageMenu.Type = (stageID <= 0 ? this.MissionModel.Difficulty : questArea.GetDifficultyForStageID (stageID));

			List<int> stageDifficulty = new List<int> ();
			if( stageID > 0){
				stageDifficulty.Add (stageID);
			}else{
				List<QuestStageModel> stages = questArea.GetStagesForDifficulty( this.MissionModel.Difficulty );
				for (int i = 0; i < stages.Count; i++) {
					stageDifficulty.Add (stages [i].id);
				}
			}
			this.StageMenu.SetHighlightStageIds (stageDifficulty);

			SimpleSingleton<MenuManager>.GetInstance.OpenMenu (this.StageMenu, TransitionContainer.Transitions.ScreenFade);
		}
	}

	/// <summary>
	/// MissionModel.value is read as a stage id here. Zero or less does nothing; otherwise the area
	/// and quest type come from GetInfosFromStageID.
	/// </summary>
	private void goTo_Stage () {
		int stageId = this.MissionModel.value;
		int areaId = 0;
		QuestContainer.QuestTypes questType = QuestContainer.QuestTypes.Normal;

		if (stageId > 0) {
			UnfinishedBattleCheckController.GetInfosFromStageID (stageId, out areaId, out questType);
			this.OpenStage (questType, areaId, stageId);
		}
	}
	  

	/// <summary>
	/// MissionModel.value is read as an area id. Passing stage 0 makes OpenStage highlight every
	/// stage of the mission's difficulty.
	/// </summary>
	private void goTo_Area () {
		int areaId = this.MissionModel.value;
		QuestContainer.QuestTypes questType = QuestContainer.QuestTypes.Normal;

		if (areaId > 0) {
			UnfinishedBattleCheckController.GetInfosFromAreaID (areaId, out questType);
			int stageId = 0;
			this.OpenStage (questType, areaId, stageId);
		}
	}

	/// <summary>
	/// Searches only the adv lists of the normal quest areas for MissionModel.value and stops at
	/// the first match. With no match it shows an error dialog and logs the id.
	/// </summary>
	private void goTo_Scenario () {
		QuestStageADVModel scenario = null;
		int advID = this.MissionModel.value;
		for (int i = 0; i < MonoSingleton<UserDataModel>.GetInstance.questContainer.NormalQuests.area.Count; i++) {
			if (MonoSingleton<UserDataModel>.GetInstance.questContainer.NormalQuests.area [i].adv != null) {
				scenario = MonoSingleton<UserDataModel>.GetInstance.questContainer.NormalQuests.area [i].adv.Find (x => x != null && x.id == advID);
				if (scenario != null)
					break;
			}
		}

		if( scenario != null ){
			this.QuestADVStarterProcess.LaunchProcess(scenario);
		} else {
			DialogManager.OpenDialog_OK (Localization.Get ("Mission_Error_ScenarioNotFound"), DialogManager.CloseDialog_OK);
			Debug.LogError ("Couldn't find scenario ID " + advID);
		}
	}

	/// <summary>
	/// Link types not listed here, such as None, do nothing.
	/// </summary>
	public void OnTap_Challenge () {
		switch (this.MissionModel.LinkType) {
		case MissionModel.LinkTypes.Stage:
			this.goTo_Stage ();
			break;
		case MissionModel.LinkTypes.Area:
			this.goTo_Area ();
			break;
		case MissionModel.LinkTypes.Scenario:
			this.goTo_Scenario ();
			break;
		}
	}

	public void OnTap_GetReward () {
		this.achievementMenuController.ReceiveRewards (this.MissionModel);
	}
	#endregion
}
