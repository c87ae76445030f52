/*
 * Shows the normal-quest areas that are open at one difficulty and opens the stage menu for a
 * tapped area. Refresh and SwitchDifficulty both rebuild the list through
 * RefreshVisualForDifficulty, which reuses entry objects and creates more only when there are more
 * areas than entries. Opening an area registers a one-shot handler that hides this menu and the
 * portal's main character once the stage menu has opened. OnGainFocus shows them again.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class QuestAreaMenu : ADataMenu<Models.QuestAreaModel>
{
	public QuestAreaEntry EntryPrefab;
	public QuestStageMenu StageMenu;
	public PortalController PortalController;

	/// <summary>
	/// Decides which areas are visible and is copied onto each entry. Setting this field directly
	/// does not redraw, but SwitchDifficulty does.
	/// </summary>
	public Models.QuestStageModel.DifficultyTypes Type = Models.QuestStageModel.DifficultyTypes.Normal;

	public override ADataEntry<Models.QuestAreaModel>	Prefab { get { return this.EntryPrefab; } set { this.EntryPrefab = null; } }
	
	protected override void 		OnDestroy()
	{
		base.OnDestroy();

		this.PortalController.SoftDestroy();
		this.StageMenu.SoftDestroy();

		this.EntryPrefab = null;
	}
	
	protected override IEnumerator 	ExecuteLoad_IE()
	{
		// Refresh shrinks the portal controller to zero scale, so it is restored to full scale
		// only after the list has been rebuilt.
		this.Refresh();

		this.PortalController.transform.localScale = Vector2.one;

		yield break;
	}
	public override void Refresh()
	{
		this.PortalController.transform.localScale = Vector2.zero;

		this.RefreshVisualForDifficulty();
	}

	private void    RefreshVisualForDifficulty()
	{
		// Sorts the shared area list in place, highest sort first. For sort values 3 and 5, the
		// call (3, 5) returns 5 - 3 = 2, so the area with 5 is placed ahead.
		UserDataModel.GetInstance.questContainer.NormalQuests.area.Sort((x,y) => y.sort - x.sort);

		int i = 0;
		for(i=0;i<UserDataModel.GetInstance.questContainer.NormalQuests.area.Count;i++){
			Models.QuestAreaModel model	= UserDataModel.GetInstance.questContainer.NormalQuests.area[i];
			ADataEntry<Models.QuestAreaModel> entry	= null;
			if(i >= this.Entries.Count){
				entry = this.GenerateEntry();
			}else{
				entry = this.Entries[i];
			}

			// Entries are reused across refreshes, so old tap handlers are cleared first.
			// Otherwise a single tap would call OnTap_Chapter once per refresh.
			entry.ClearEvents();
			entry.OnTapped			+= this.OnTap_Chapter;

			if(model.IsDifficultyLevelOpen(this.Type)){
				(entry as QuestAreaEntry).DifficultyType = this.Type;
				entry.Init(model);
				entry.gameObject.SetActive(true);
			}else{
				entry.gameObject.SetActive(false);
			}
		}

		// i carries on from the area count and hides entries left over from an earlier, longer
		// list.
		for(;i<this.Entries.Count;i++){
			this.Entries[i].gameObject.SetActive(false);
		}

		UnityEngine.UI.GridLayoutGroup layout = this.EntryHolder.gameObject.GetComponent<UnityEngine.UI.GridLayoutGroup>();
		if(layout != null){
			// Switching the grid off and back on makes it lay out again, so positions account for
			// entries just hidden or shown.
			layout.enabled = false;
			layout.enabled = true;
		}
	}

	public void SwitchDifficulty(Models.QuestStageModel.DifficultyTypes type)
	{
		this.Type = type;
		this.RefreshVisualForDifficulty();
	}

	public void OnTap_Normal(bool enabled){
		// Toggle groups also call this with false for the toggle being switched off. Only the call
		// with true changes the difficulty.
		if(enabled) this.SwitchDifficulty(Models.QuestStageModel.DifficultyTypes.Normal);
	}
	public void OnTap_Hard(bool enabled){
		if(enabled) this.SwitchDifficulty(Models.QuestStageModel.DifficultyTypes.Hard);
	}
	public void OnTap_Expert(bool enabled){
		if(enabled) this.SwitchDifficulty(Models.QuestStageModel.DifficultyTypes.Expert);
	}

	public void OnTap_Chapter(ADataEntry<Models.QuestAreaModel> chapter)
	{
		if(!MenuManager.GetInstance.IsInTransition){
			this.StageMenu.SetCurrentData(QuestContainer.QuestTypes.Normal, chapter);
			MenuManager.GetInstance.OpenMenu(this.StageMenu, this.StageMenu.DefaultTransition);
			// toSelectChapter removes itself on its first call, so each opening hides this menu
			// only once.
			SimpleSingleton<MenuManager>.GetInstance.OnOpenedMenu += this.toSelectChapter;	
		}
	}
	public void OpenAreaFromADV(ADataEntry<Models.QuestAreaModel> chapter)
	{
		if(!MenuManager.GetInstance.IsInTransition){
			this.StageMenu.SetCurrentData(QuestContainer.QuestTypes.Normal, chapter);
			MenuManager.GetInstance.OpenMenu(this.StageMenu, TransitionContainer.Transitions.Dummy);
			SimpleSingleton<MenuManager>.GetInstance.OnOpenedMenu += this.toSelectChapter;
		}
	}

	public void OnTap_Exit()
	{
		if(!MenuManager.GetInstance.IsInTransition){
			MenuManager.GetInstance.ReplaceMenu(this.PortalController.PortalMenu, 0, TransitionContainer.Transitions.Alpha);
			this.PortalController.transform.localScale = Vector2.one;
		}
	}

	public override void OnGainFocus()
	{
		base.OnGainFocus();
		this.Visible();
	}

	void toSelectChapter(){
		this.PortalController.MainCharacter.SetActive(false);
		this.Invisible();
		SimpleSingleton<MenuManager>.GetInstance.OnOpenedMenu -=this.toSelectChapter;
	}

	public void Invisible(){
		this.PortalController.MainCharacter.SetActive(false);
		CanvasGroup.alpha = 0f;
	}
	public void Visible(){
		this.PortalController.MainCharacter.SetActive(true);
		CanvasGroup.alpha = 1f;
	}
}
