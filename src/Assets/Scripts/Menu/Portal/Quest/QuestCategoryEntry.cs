/*
 * One quest category banner. Init stores the area model, where null means the normal-quest
 * category, and picks the banner area and ID. It shows the campaign visual only when the area has
 * a campaign and turns on the clear marker for cleared areas; taps raise OnTapped.
 */
using UnityEngine;

public class QuestCategoryEntry : MonoBehaviour
{
	public BannerController Bannercontroller;
	public GameObject ClearVisual;
	public CampainController CampainVisual;
	
	public Models.QuestAreaModel Entry
	{
		get; private set;
	}
	
	public event System.Action<QuestCategoryEntry> OnTapped;
	
	public void Init(Models.QuestAreaModel entry, int bannerID, PortalController portalController)
	{
		Entry = entry;
		
		Bannercontroller.Area = entry == null ? Models.MasterBannerModel.DISP_AREA.DISP_AREA_QUEST_NORMAL : Models.MasterBannerModel.DISP_AREA.DISP_AREA_CUSTOM_AREA;
		Bannercontroller.CustomAreaBannerID = bannerID;

		if(entry == null || entry.campaign == null)
		{
			CampainVisual.SetActive(false);
		}
		else
		{
			CampainVisual.Init(entry.campaign, portalController);
		}

		if(entry != null)
		{
			// The clear marker is only switched on here, never off.
			if(entry.IsClear()) ClearVisual.SetActive(true);
		}


	}
	
	public void OnTap()
	{
		if(OnTapped != null) OnTapped(this);
	}
}
