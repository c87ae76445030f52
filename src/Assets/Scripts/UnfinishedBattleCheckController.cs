/*
 * Once the tutorial is finished, asks quest/unfinished_check whether a battle was left unfinished,
 * holding a loading lock and dialog until OnApiResult clears isWaitingForAPI. A reply with a
 * positive stage, area and type opens a yes/no dialog, and choosing yes reopens that quest's menus
 * through AutoOpenQuest. Otherwise, if CurrentBattleData still names a stage, its area and quest
 * type are looked up and AutoOpenMenu is set. After loading ends and WorldLoader is ready, the
 * stage menu then reopens without selecting the stage. StageID, AreaID and StageType carry the
 * target between the API callback, the dialog handler and the coroutines.
 */
using System.Collections;
using Models;
using UnityEngine;

public class UnfinishedBattleCheckController : MonoBehaviour
{
	/// <summary>
	/// -1 means no target yet. DoCheck resets all three IDs before each request.
	/// </summary>
	private int StageID = -1;

	private int AreaID = -1;

	private int StageType = -1;

	private QuestStageModel.DifficultyTypes LastDifficultyType = QuestStageModel.DifficultyTypes.Normal;

	/// <summary>
	/// Set to false only by the post-load auto-open path and never set back. After that, later
	/// AutoOpenQuest calls on this instance open the stage menu without selecting a stage.
	/// </summary>
	private bool AutoSelectStage = true;

	private bool foundBattle;

	private bool AutoSelectHighestDifficulty;

	private bool AutoOpenMenu;

	private bool isWaitingForAPI;

	public QuestAreaMenu AreaMenu;

	public QuestStageMenu StoryStageMenu;

	public QuestStageMenu SpecialStageMenu;

	private void OnEnable()
	{
		MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;
	}

	/// <summary>
	/// Guarded by HasInstance, so unsubscribing does not go through GetInstance when no manager
	/// instance exists.
	/// </summary>
	private void OnDisable()
	{
		if (ASingleton<NetApiManager>.HasInstance())
		{
			MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
		}
	}

	private void Start()
	{
		if (SimpleSingleton<TutorialManager>.GetInstance.IsFinished)
		{
			DoCheck();
		}
	}

	public void DoCheck()
	{
		StageID = -1;
		AreaID = -1;
		StageType = -1;
		foundBattle = false;
		// AutoOpenMenu is not reset here. Once the fallback path has set it, every later check
		// also schedules an auto-open.
		StartCoroutine(CheckSavedBattle_IE());
	}

	private IEnumerator CheckSavedBattle_IE()
	{
		// The lock and loading dialog stay up until OnApiResult handles this endpoint's reply.
		// Replies for other URLs do not end the wait.
		MonoSingleton<WorldLoader>.GetInstance.AddLoadingLock(this);
		DialogManager.OpenDialog_Loading();
		isWaitingForAPI = true;
		MonoSingleton<NetApiManager>.GetInstance.StartApi("quest/unfinished_check", null, true);
		while (isWaitingForAPI)
		{
			yield return null;
		}
		DialogManager.CloseDialog_Loading();
		MonoSingleton<WorldLoader>.GetInstance.ReleaseLoadingLock(this);
		if (AutoOpenMenu)
		{
			StartCoroutine(WaitToAutoOpenMenu_IE());
		}
	}

	private IEnumerator WaitToAutoOpenMenu_IE()
	{
		// Menus are opened only after WorldLoader reports ready.
		while (!MonoSingleton<WorldLoader>.GetInstance.IsReady)
		{
			yield return null;
		}
		AutoSelectStage = false;
		AutoOpenQuest(StageID, AreaID, StageType);
	}

	private bool OpenStage(QuestContainer.QuestTypes questType, QuestAreaModel chapter, int stageID, bool replaceMenu = true)
	{
		// Normal quests use the story stage menu, and every other quest type uses the special
		// stage menu.
		QuestStageMenu questStageMenu = questType == QuestContainer.QuestTypes.Normal ? StoryStageMenu : SpecialStageMenu;
		questStageMenu.SetCurrentData(questType, chapter);
		// If no difficulty group contains the stage ID, the method returns false and opens no
		// menu, even though the menu's data has already been set.
		QuestStageDifficultyModel questStageDifficultyModel = chapter.stage.Find((QuestStageDifficultyModel x) => x.ContainsStageID(stageID));
		if (questStageDifficultyModel != null)
		{
			StartCoroutine(delayedStageOpen_IE(questStageMenu, questStageDifficultyModel, replaceMenu, stageID));
			return true;
		}
		return false;
	}

	private IEnumerator delayedStageOpen_IE(QuestStageMenu stageMenu, QuestStageDifficultyModel stageModel, bool replaceMenu, int stageID)
	{
		if (AutoSelectHighestDifficulty)
		{
			stageMenu.Type = QuestStageModel.DifficultyTypes.None;
		}
		else
		{
			QuestStageModel.DifficultyTypes difficultyForStageID = stageModel.GetDifficultyForStageID(stageID);
			// Uses whichever is greater by enum value: the last difficulty used, or the difficulty
			// that this stage ID belongs to.
			stageMenu.Type = ((LastDifficultyType > difficultyForStageID) ? LastDifficultyType : difficultyForStageID);
		}
		if (replaceMenu)
		{
			SimpleSingleton<MenuManager>.GetInstance.ReplaceMenu(stageMenu, TransitionContainer.Transitions.Dummy);
		}
		else
		{
			// Used by OpenArea: the area menu it just opened is hidden, and the stage menu is
			// opened on top of it.
			SimpleSingleton<MenuManager>.GetInstance.CurrentMenu.gameObject.SetActive(value: false);
			SimpleSingleton<MenuManager>.GetInstance.OpenMenu(stageMenu, TransitionContainer.Transitions.Dummy);
		}
		if (AutoSelectStage)
		{
			stageMenu.SetStage(stageModel);
		}
		yield return null;
	}

	private bool OpenArea(QuestContainer.QuestTypes questType, int areaID, int stageID)
	{
		// Only normal quest areas are searched here; OpenArea is only called for Normal quests.
		QuestAreaModel questAreaModel = MonoSingleton<UserDataModel>.GetInstance.questContainer.NormalQuests.area.Find((QuestAreaModel x) => x.id == areaID);
		if (questAreaModel != null)
		{
			SimpleSingleton<MenuManager>.GetInstance.ReplaceMenu(AreaMenu, TransitionContainer.Transitions.Dummy);
			return OpenStage(questType, questAreaModel, stageID, replaceMenu: false);
		}
		return false;
	}

	public void AutoOpenQuest(int stageID, int areaID, int stageType)
	{
		bool flag = false;
		// A stage type of 1 takes the normal path. Any other value is looked up among the custom
		// areas.
		if (stageType == 1)
		{
			flag = OpenArea(QuestContainer.QuestTypes.Normal, areaID, stageID);
		}
		else
		{
			QuestAreaModel questAreaModel = MonoSingleton<UserDataModel>.GetInstance.questContainer.CustomAreas.Find((QuestAreaModel x) => x.id == areaID);
			if (questAreaModel != null)
			{
				flag = OpenStage(QuestContainer.QuestTypes.Custom, questAreaModel, stageID);
			}
		}
		// On success the web view is closed. On failure every menu from depth 0 is closed instead.
		if (flag)
		{
			SimpleSingleton<WebViewController>.GetInstance.Close();
		}
		else
		{
			SimpleSingleton<MenuManager>.GetInstance.CloseMenusFromDepth(0, TransitionContainer.Transitions.Dummy);
		}
	}

	private void OnContinue_Battle()
	{
		DialogManager.CloseDialog_YESNO();
		AutoOpenQuest(StageID, AreaID, StageType);
	}

	private void DoNotContinueBattle()
	{
		DialogManager.CloseDialog_YESNO();
	}

	/// <summary>
	/// Any area ID not found among the normal areas is reported as Custom, even if no custom area
	/// has that ID.
	/// </summary>
	public static void GetInfosFromAreaID(int areaID, out QuestContainer.QuestTypes questType)
	{
		QuestAreaModel questAreaModel = MonoSingleton<UserDataModel>.GetInstance.questContainer.NormalQuests.area.Find((QuestAreaModel x) => x.id == areaID);
		questType = QuestContainer.QuestTypes.Normal;
		if (questAreaModel == null)
		{
			questType = QuestContainer.QuestTypes.Custom;
		}
	}

	public static void GetInfosFromStageID(int stageID, out int areaID, out QuestContainer.QuestTypes questType)
	{
		areaID = 0;
		// Side effect: clears the saved stage ID. OnApiResult reads it before this call, so the
		// saved-battle fallback fires only once.
		MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.stage_id = 0;
		QuestAreaModel questAreaModel = MonoSingleton<UserDataModel>.GetInstance.questContainer.NormalQuests.area.Find((QuestAreaModel x) => x.stage != null && x.stage.Exists((QuestStageDifficultyModel y) => y.ContainsStageID(stageID)));
		questType = QuestContainer.QuestTypes.Normal;
		if (questAreaModel == null)
		{
			// Normal areas are searched first, then custom areas. If neither contains the stage,
			// areaID stays 0 and questType is Custom.
			questAreaModel = MonoSingleton<UserDataModel>.GetInstance.questContainer.CustomAreas.Find((QuestAreaModel x) => x != null && x.stage.Exists((QuestStageDifficultyModel y) => y.ContainsStageID(stageID)));
			questType = QuestContainer.QuestTypes.Custom;
		}
		if (questAreaModel != null)
		{
			areaID = ((questAreaModel != null) ? questAreaModel.id : (-1));
		}
	}

	private void OnApiResult(string url, int result, object data, Hashtable table)
	{
		if (url == "quest/unfinished_check")
		{
			if (result != 0)
			{
				GenericApiErrorHelper.CheckError(result);
			}
			else if (data != null)
			{
				Hashtable hashtable = (Hashtable)data;
				// The values arrive as boxed longs. They must be unboxed to long before narrowing,
				// because casting a boxed long straight to int throws InvalidCastException.
				StageID = (int)(long)hashtable["stage_id"];
				AreaID = (int)(long)hashtable["area_id"];
				StageType = (int)(long)hashtable["stage_type"];
				// All three values must be positive. For example, a stage_id of 0 means no
				// unfinished battle, and the check falls through to the saved-battle path.
				if (StageID > 0 && AreaID > 0 && StageType > 0)
				{
					foundBattle = true;
					SimpleSingleton<WebViewController>.GetInstance.Close();
					DialogManager.OpenDialog_YESNO(Localization.Get("Portal_UnfinishedBattle_Found"), OnContinue_Battle, DoNotContinueBattle);
				}
			}
			// Cleared for every reply to this URL, including errors, so the waiting coroutine
			// always ends.
			isWaitingForAPI = false;
			if (!foundBattle)
			{
				DoNotContinueBattle();
				if (MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData != null && MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.stage_id > 0)
				{
					int stage_id = MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.stage_id;
					int areaID = 0;
					// The difficulty settings are copied now so that delayedStageOpen_IE can use
					// them once the menu opens after loading.
					LastDifficultyType = MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.LastDifficultyType;
					AutoSelectHighestDifficulty = MonoSingleton<UserDataModel>.GetInstance.CurrentBattleData.AutoSelectHighestDifficulty;
					QuestContainer.QuestTypes questType = QuestContainer.QuestTypes.Normal;
					GetInfosFromStageID(stage_id, out areaID, out questType);
					AutoOpenMenu = true;
					StageID = stage_id;
					AreaID = areaID;
					StageType = (int)questType;
				}
			}
		}
	}
}
