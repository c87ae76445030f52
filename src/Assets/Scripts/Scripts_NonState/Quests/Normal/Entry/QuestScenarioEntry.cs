/*
 * Shows one scenario stage: its title, its unlock condition with one localized phrase swapped for
 * another, a lock marker while it is closed, and a new marker only when it is both open and new.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestScenarioEntry : ADataEntry<Models.QuestStageADVModel>
{
	public Text StageName;
	public Text Condition;
	public Button Button;
	public GameObject LockVisual;
	public GameObject NewVisual;

	protected override void OnInit(Models.QuestStageADVModel entryData)
	{
		this.StageName.text = entryData.title;
		this.Condition.text = entryData.condition.Replace(Localization.Get("Open_Require_Replace_Old"),Localization.Get("Open_Require_Replace_New"));
		this.Button.interactable = entryData.IsOpen;
		this.LockVisual.SetActive(!entryData.IsOpen);
		this.NewVisual.SetActive(entryData.IsOpen && entryData.IsNew);
	}
}
