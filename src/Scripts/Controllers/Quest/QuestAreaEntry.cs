/*
 * Fills one quest-area list entry. OnInit finds PortalController by its scene path and picks plate
 * sprites by DifficultyType. It then sets name, place, lock and new states. Next it counts cleared
 * stages for that difficulty to drive the clear badge, the "cleared/total" text and per-stage
 * marks under Progress. Slots beyond the stage count are hidden up to STAGE_MAX. A campaign is
 * shown only while its end time is still after the server time. OnDestroy drops the sprite
 * references and soft-destroys Progress and PortalController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Models;

public class QuestAreaEntry : ADataEntry<Models.QuestAreaModel>
{
	/// <summary>
	/// Number of mark slots: Progress must hold Clear/Image1..Image8 and UnClear/Image1..Image8. A
	/// difficulty with more stages would look up a missing Image9.
	/// </summary>
	const int STAGE_MAX = 8;

    /// <summary>
    /// Normal hides the type badge and the background plate. Hard and Expert show both, using their
    /// own sprites.
    /// </summary>
    public QuestStageModel.DifficultyTypes DifficultyType =  QuestStageModel.DifficultyTypes.Normal;

	public Image Plate;
    public Image PlateBG;
    public Image NamePlate;
	public Text Name;
	public Text PlaceName;
	public GameObject Progress;
	public Button Button;
	public GameObject LockVisual;
	public GameObject NewVisual;
	public GameObject ClearVisual;
    public GameObject TypeVisual;
    public CampainController Campaign;
    
    PortalController PortalController;

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
        GameObjectExtension.SoftDestroy(this.PortalController);

        // Only TypeVisual is null-checked; the other fields are assumed to be assigned.
        if (TypeVisual != null)
        {
            TypeVisual.GetComponent<Image>().sprite = null;
            TypeVisual = null;
        }
        
        Plate.sprite = null;
        NamePlate.sprite = null;
        PlateBG.sprite = null;
        Progress.SoftDestroy();
    }

	protected override void OnInit(Models.QuestAreaModel entryData)
	{
        // This is looked up by absolute path on every init, so an object must exist at
        // /Canvas/PortalController.
        PortalController = GameObject.Find("/Canvas/PortalController").GetComponent<PortalController>();

        switch (DifficultyType)
        {
            case QuestStageModel.DifficultyTypes.Normal:
                NamePlate.sprite = PortalController.AreaTitlePlateNormal;
                Plate.sprite = PortalController.AreaPlateNormal;
                TypeVisual.SetActive(false);
                PlateBG.gameObject.SetActive(false);
                break;
            case QuestStageModel.DifficultyTypes.Hard:
                NamePlate.sprite = PortalController.AreaTitlePlateDifficult;
                TypeVisual.GetComponent<Image>().sprite = PortalController.QuestTypeDifficult;
                TypeVisual.SetActive(true);
                Plate.sprite = PortalController.AreaPlateDifficult;
                PlateBG.sprite = PortalController.AreaPlateDifficultBG;
                PlateBG.gameObject.SetActive(true);
                break;
            case QuestStageModel.DifficultyTypes.Expert:
                NamePlate.sprite = PortalController.AreaTitlePlateExpert;
                TypeVisual.GetComponent<Image>().sprite = PortalController.QuestTypeExpert;
                TypeVisual.SetActive(true);
                Plate.sprite = PortalController.AreaPlateExpert;
                PlateBG.sprite = PortalController.AreaPlateExpertBG;
                PlateBG.gameObject.SetActive(true);
                break;
        }

		Name.text = entryData.name;
		PlaceName.text = entryData.place;		

		Button.interactable = entryData.IsOpen;
		LockVisual.SetActive(!entryData.IsOpen);
		// The new mark can show only on an open area.
		NewVisual.SetActive(entryData.IsOpen && entryData.IsNew);

        if (entryData.stage != null)
        {
			List<QuestStageModel> difList = entryData.GetStagesForDifficulty(DifficultyType);
            int WinStage = difList.FindAll((x) =>
            {
                return x.IsCleared;
            }).Count;


            // An empty stage list gives 0 == 0, so the clear badge is shown.
            if (WinStage == difList.Count)
			{
				ClearVisual.SetActive(true);
            }
			else
			{
				ClearVisual.SetActive(false);
			}

			// For example, 3 cleared out of 5 shows "3/5".
			Progress.transform.FindChild("Text").GetComponent<Text>().text = WinStage + "/" + difList.Count;

			// 勝利マークの数だけ表示
			int i;
			for(i = 0;i < difList.Count;++i)
			{
				Image mark = Progress.transform.FindChild("Clear/Image" + (i + 1)).GetComponent<Image>();

				// Clear marks 1..WinStage are shown and the rest hidden. For example, WinStage 3
				// with 5 stages shows Image1..Image3 and hides Image4..Image5. UnClear marks in
				// this range are left as they are.
				if( i+1 > WinStage)
				{
					mark.gameObject.SetActive(false);	// 消す
				}
				else
				{
					mark.gameObject.SetActive(true);
				}
			}

			// 余った分は何も出さない
			for(;i < STAGE_MAX;++i)
			{
				Image clearMark = Progress.transform.FindChild("Clear/Image" + (i + 1)).GetComponent<Image>();
				clearMark.gameObject.SetActive(false);	// 消す

				Image unClearMark = Progress.transform.FindChild("UnClear/Image" + (i + 1)).GetComponent<Image>();
				unClearMark.gameObject.SetActive(false);	// 消す
			}

            // end_at is parsed with DateTime.Parse. The campaign shows only while the seconds
            // remaining until it, measured from server time, are positive.
            if (entryData.campaign != null && DateTime.Parse(entryData.campaign.end_at).Subtract(NetApiManager.GetCurrentServerTime()).TotalSeconds > 0)
            {
                Campaign.Init(entryData.campaign, this.PortalController);
            }
            else
            {
                Campaign.SetActive(false);
            }
        }
		else
		{
			// Without stage data the text is "?/?" and every clear mark is hidden. UnClear marks
			// and Campaign are not touched.
			Progress.transform.FindChild("Text").GetComponent<Text>().text = "?/?";

			// 表示しない
			for(int i = 0;i < STAGE_MAX;++i)
			{
				Image mark = Progress.transform.FindChild("Clear/Image" + (i + 1)).GetComponent<Image>();
				mark.gameObject.SetActive(false);
			}
		}
		
	}
}
