/*
 * Builds the quest category list: one normal-quest banner entry, created once when normal areas
 * exist, plus one entry per custom area. Refresh runs one frame after the first enable and hides
 * every entry. It then creates any missing custom-area entries, orders them by each area's sort
 * value and reactivates them. A tap on the normal entry opens the portal's area menu; a tap on a
 * custom area hands that area to the event stage menu and opens it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class QuestCategoryController : MonoBehaviour
{
	public QuestCategoryEntry QuestCategoryPrefab;
	public Transform EntryHolder;
	public ScrollRect ScrollRect;
	public PortalController PortalController;
	
	public QuestStageMenu EventStageMenu;
	
	List<QuestCategoryEntry> CategoryEntries = new List<QuestCategoryEntry>();
	
	public QuestCategoryEntry MainCategoryEntry
	{
		get; private set;
	}
	
	public bool IsInitialized
	{
		get; private set;
	}
	
	private IEnumerator DelayedRefresh_IE()
	{
		yield return 0;
		Refresh();
	}
	
	/// <summary>
	/// Runs only once, because IsInitialized stays true after the first Refresh.
	/// </summary>
	void OnEnable()
	{
		if(!IsInitialized)
		{
			StartCoroutine(DelayedRefresh_IE());
		}
	}
	
	void OnDestroy()
	{
		this.PortalController.SoftDestroy();
		EventStageMenu.SoftDestroy();
	}
	
	/// <summary>
	/// Passes a null model so the entry shows the normal-quest banner; the entry is also added to
	/// CategoryEntries, so Refresh's hide loop covers it.
	/// </summary>
	QuestCategoryEntry GenerateMainCategoryEntry()
	{
		GameObject gobj = Instantiate(QuestCategoryPrefab.gameObject) as GameObject;
		gobj.transform.SetParent(EntryHolder, false);
		
		QuestCategoryEntry entry = gobj.GetComponent<QuestCategoryEntry>();
		entry.Init(null, MonoSingleton<UserDataModel>.GetInstance.questContainer.NormalQuests.banner_id,this.PortalController);
		entry.OnTapped += OnTap_Normal;
		
		CategoryEntries.Add(entry);
		
		return entry;
	}

	QuestCategoryEntry GenerateCustomCategoryEntry(Models.QuestAreaModel model)
	{
		GameObject gobj = Instantiate(QuestCategoryPrefab.gameObject) as GameObject;
		gobj.transform.SetParent(EntryHolder, false);
		
		QuestCategoryEntry entry = gobj.GetComponent<QuestCategoryEntry>();
		entry.Init(model, model.banner_id, this.PortalController);
		entry.OnTapped += OnTap_CategoryEntry;
		
		CategoryEntries.Add(entry);
		
		return entry;
	}
	
	void Refresh()
	{
		if(MainCategoryEntry != null)
		{
			MainCategoryEntry.gameObject.SetActive(false);
		}
		
		for(int i = 0; i < CategoryEntries.Count; ++i)
		{
			CategoryEntries[i].gameObject.SetActive(false);
		}
		
		
		if(MonoSingleton<UserDataModel>.GetInstance.questContainer.NormalQuests != null &&
		   MonoSingleton<UserDataModel>.GetInstance.questContainer.NormalQuests.area != null &&
		   MonoSingleton<UserDataModel>.GetInstance.questContainer.NormalQuests.area.Count > 0)
		{
			if(MainCategoryEntry == null)
			{
				MainCategoryEntry = GenerateMainCategoryEntry();
			}
		}

		for(int i = 0; i < MonoSingleton<UserDataModel>.GetInstance.questContainer.CustomAreas.Count; ++i)
		{
			// Matches rows to areas with == on the model, so a reloaded area object that does not
			// compare equal gets a new row.
			QuestCategoryEntry entry = CategoryEntries.Find(x=> x.Entry == MonoSingleton<UserDataModel>.GetInstance.questContainer.CustomAreas[i]);
			if(entry == null)
			{
				entry = GenerateCustomCategoryEntry(MonoSingleton<UserDataModel>.GetInstance.questContainer.CustomAreas[i]);
			}

			if(entry != null)
			{
				// The sibling index follows the area's sort value; for example, sort 2 puts the
				// row third under EntryHolder.
				entry.transform.SetSiblingIndex(entry.Entry.sort);
				entry.gameObject.SetActive(true);
			}
		}
		
		// A value of 1 scrolls the list to the top.
		ScrollRect.verticalNormalizedPosition = 1f;
		IsInitialized = true;
	}
	
	
	public void OnTap_CategoryEntry(QuestCategoryEntry entry)
	{
		EventStageMenu.SetCurrentData(QuestContainer.QuestTypes.Custom, entry.Entry);
		this.PortalController.Open_QuestEventStageMenu();
	}
	
	public void OnTap_Normal(QuestCategoryEntry entry)
	{
		this.PortalController.Open_QuestAreaMenu();
	}

}
