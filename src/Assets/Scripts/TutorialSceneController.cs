/*
 * Runs the current tutorial step when the scene starts, or loads LoadApiScene if TutorialManager
 * says this scene should not be used. Each step picks an entry from the tutorial area, whose ID
 * comes from the user's system data. The two ADV steps launch the area's first or second ADV.
 * Battle_01 and Battle launch the first or second stage at Normal difficulty with the player's
 * first deck. A missing area, entry or deck shows an OK dialog that sends the player to
 * ResetScene.
 */
using Models;
using UnityEngine;

public class TutorialSceneController : ASceneController
{
	public QuestADVStartProcess ADVStartProcess;

	public QuestStartProcess BattleStartProcess;

	private void Start()
	{
		if (!SimpleSingleton<TutorialManager>.GetInstance.ShouldLoadTutorialScene)
		{
			WorldLoader.LoadLevel("LoadApiScene");
		}
		else
		{
			DoTutorialStep();
		}
	}

	private QuestAreaModel GetTutorialAreaModel()
	{
		int intValue = MonoSingleton<UserDataModel>.GetInstance.SystemInfo.GetIntValue(SystemDataModel.SystemDataType.TUTORIAL_AREA_ID);
		// Only the normal quest areas are searched. A null result is logged and returned, and both
		// callers treat null as a failure.
		QuestAreaModel questAreaModel = MonoSingleton<UserDataModel>.GetInstance.questContainer.NormalQuests.area.Find((QuestAreaModel x) => x.id == intValue);
		if (questAreaModel == null)
		{
			Debug.LogError("Couldn't find tutorial area !");
		}
		return questAreaModel;
	}

	private void LaunchADV(int tutorialADVIndex)
	{
		QuestAreaModel tutorialAreaModel = GetTutorialAreaModel();
		// The index has to fall inside the ADV list; for example, ADV_02 needs at least two
		// entries.
		if (tutorialAreaModel != null && tutorialAreaModel.adv != null && tutorialAreaModel.adv.Count > tutorialADVIndex)
		{
			QuestStageADVModel questStageADVModel = tutorialAreaModel.adv[tutorialADVIndex];
			ADVStartProcess.LaunchProcess(questStageADVModel);
			return;
		}
		DialogManager.OpenDialog_OK(Localization.Get("QuestLaunch_Error_NoID"), OnTap_OKReset);
		Debug.LogError("No valid ADV for tutorial with index : " + tutorialADVIndex);
	}

	private void LaunchBattle(int tutorialADVIndex)
	{
		QuestAreaModel tutorialAreaModel = GetTutorialAreaModel();
		if (tutorialAreaModel != null && tutorialAreaModel.stage != null && tutorialAreaModel.stage.Count > tutorialADVIndex)
		{
			QuestStageDifficultyModel questStageDifficultyModel = tutorialAreaModel.stage[tutorialADVIndex];
			QuestStageModel stageForDifficulty = questStageDifficultyModel.GetStageForDifficulty(QuestStageModel.DifficultyTypes.Normal);
			if (tutorialAreaModel.campaign != null)
			{
				// Copies the area's campaign onto the stage model before launch, which changes
				// that shared stage object.
				stageForDifficulty.campaign = tutorialAreaModel.campaign;
			}
			// The tutorial battle always uses the deck at index 0.
			PlayerDeckModel deckAtIndex = MonoSingleton<UserDataModel>.GetInstance.userDecks.GetDeckAtIndex(0);
			if (deckAtIndex != null)
			{
				BattleStartProcess.LaunchProcess(stageForDifficulty, null, deckAtIndex);
			}
			else
			{
				DialogManager.OpenDialog_OK(Localization.Get("QuestLaunch_Error_DeckID"), OnTap_OKReset);
				Debug.LogError("No deck to start tutorial !");
			}
		}
		else
		{
			DialogManager.OpenDialog_OK(Localization.Get("QuestLaunch_Error_NoID"), OnTap_OKReset);
			Debug.LogError("No valid BATTLE for tutorial with index : " + tutorialADVIndex);
		}
	}

	private void DoTutorialStep()
	{
		// Any step not listed here launches nothing, and the scene stays as it is.
		switch (SimpleSingleton<TutorialManager>.GetInstance.CurrentStep)
		{
		case TutorialManager.TutorialSteps.ADV_01:
			LaunchADV(0);
			break;
		case TutorialManager.TutorialSteps.ADV_02:
			LaunchADV(1);
			break;
		case TutorialManager.TutorialSteps.Battle_01:
			LaunchBattle(0);
			break;
		case TutorialManager.TutorialSteps.Battle:
			LaunchBattle(1);
			break;
		}
	}

	private void OnTap_OKReset()
	{
		DialogManager.CloseDialog_OK();
		WorldLoader.LoadLevel("ResetScene");
	}
}
