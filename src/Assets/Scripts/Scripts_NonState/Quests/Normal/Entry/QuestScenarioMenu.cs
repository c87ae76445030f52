/*
 * Lists the scenario stages passed in through SetCurrentData and starts the story process for a
 * tapped stage. Refresh reuses entry objects, creates more when the list is longer, and hides any
 * extras.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class QuestScenarioMenu : ADataMenu<Models.QuestStageADVModel> 
{
	public QuestADVStartProcess QuestADVStarterProcess;

	public QuestScenarioEntry ScenarioEntryPrefab;

	public PortalController PortalController;

	private List<Models.QuestStageADVModel> Stages = new List<Models.QuestStageADVModel>();
	
	public override ADataEntry<Models.QuestStageADVModel>	Prefab { get { return this.ScenarioEntryPrefab; } set { this.ScenarioEntryPrefab = null; } }

	protected override void 								OnDestroy()
	{
		base.OnDestroy();

		this.PortalController.SoftDestroy();
		this.QuestADVStarterProcess.SoftDestroy();
	}

	public void SetCurrentData(List<Models.QuestStageADVModel> stages)
	{
		// Keeps the caller's list reference, and nothing changes on screen until Refresh runs. A
		// null list makes Refresh hide every entry.
		this.Stages = stages;
	}

	public override void Refresh()
	{
		int i = 0;
		if(this.Stages != null)
		{
			for(i=0;i<this.Stages.Count;i++)
			{
				ADataEntry<Models.QuestStageADVModel> entry = null;
				if(i >= this.Entries.Count){
					entry = this.GenerateEntry();
				}else{
					entry = this.Entries[i];
				}

				entry.ClearEvents();
				entry.OnTapped 			+= this.OnTap_Stage;						
				entry.Init( this.Stages[i] );
				entry.gameObject.SetActive(true);
				// Moves the entry in the hierarchy so that the on-screen order matches the list
				// order, including for reused entries.
				entry.transform.SetSiblingIndex(i);
			}
		}

		for(;i<this.Entries.Count;i++)
		{
			this.Entries[i].gameObject.SetActive(false);
		}
	}
			
	private void SetStage(Models.QuestStageADVModel stageModel)
	{
		this.QuestADVStarterProcess.LaunchProcess(stageModel);
	}
	
	// Event Handlers - Public -
	public void OnTap_Stage(ADataEntry<Models.QuestStageADVModel> entry)
	{
		this.SetStage(entry.EntryData);
	}
	
	public void OnTap_Exit()
	{
		MenuManager.GetInstance.CloseCurrentMenu(this.DefaultTransition);
	}
}
