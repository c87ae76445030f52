/*
 * Draws one quest stage plate for the difficulty in Type. It shows the name, stamina cost and wave
 * count, markers for open, new, cleared and highlighted, an optional campaign banner, and a frame
 * and tab that follow the stage's difficulty. OnInit looks up the scene's PortalController, whose
 * sprites supply the frames, and then redraws. QuestStageMenu must be set before Init, because the
 * highlight check reads its HighlightedStageIDs.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public class QuestStageEntry : ADataEntry<Models.QuestStageDifficultyModel>
{
    public Image Frame;
	public GameObject DifficultyTabContainer;
	public Button Tab_Normal;
	public Button Tab_Hard;
	public Button Tab_Expert;
	public Text StageName;
	public Text Stamina;
	public Text Wave;
	public Button Button;
	public GameObject LockVisual;
	public GameObject NewVisual;
	public GameObject TypeVisual;
	public GameObject ClearVisual;
	public GameObject HightlightVisual;
	public CampainController Campaign;
	public Image RewardImage;
	public Text RewardRate;

	private QuestStageMenu questStageMenu;
	public QuestStageMenu QuestStageMenu{
		get { return this.questStageMenu; }
		set { this.questStageMenu = value;}
	}

	public bool IsHighlighted   { get; private set;} 
	
	/// <summary>
	/// When set, this replaces the stage's own campaign in the banner check.
	/// </summary>
	private Models.QuestCampaignModel campaignInfo = null;

	public Models.QuestCampaignModel CampaignInfo{
		get { return this.campaignInfo; }
		set { this.campaignInfo = value;}
	}

	private PortalController PortalController = null;

	private Models.QuestStageModel.DifficultyTypes type = Models.QuestStageModel.DifficultyTypes.Normal;

	public Models.QuestStageModel.DifficultyTypes Type
	{
		get { return this.type; }
		set { this.type = value; }
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		this.PortalController.SoftDestroy();
		this.Campaign.SoftDestroy();

		this.Frame.sprite   = null;
		if(this.TypeVisual != null)
		{
			this.TypeVisual.GetComponent<Image>().sprite = null;
			this.TypeVisual.SoftDestroy();
		}

		this.campaignInfo = null;
	}
	
	protected override void OnInit(Models.QuestStageDifficultyModel entryData)
	{
		// Looked up by scene path on every Init. If nothing exists at that path, this line throws.
		this.PortalController = UnityEngine.GameObject.Find("/Canvas/PortalController").GetComponent<PortalController>();

		this.RefreshVisualForDifficulty();
	}

	private void RefreshVisualForDifficulty()
	{
		// The stage shown is the entry's data filtered by Type. The switch below uses that stage's
		// own DifficultyType.
		Models.QuestStageModel stageModel = this.EntryData.GetFilteredStageForDifficulty(this.Type);
		
		this.StageName.text         = stageModel.name;
		this.Stamina.text           = stageModel.action_cost.ToString();
		this.Wave.text              = stageModel.wave_cnt.ToString();
		this.Button.interactable    = stageModel.IsOpen;
		this.LockVisual.SetActive(!stageModel.IsOpen);
		this.NewVisual.SetActive(stageModel.IsOpen && stageModel.IsNew);
		this.ClearVisual.SetActive(stageModel.IsCleared);
		
		if(this.QuestStageMenu.HighlightedStageIDs.Contains(stageModel.id)){
			this.IsHighlighted = true;
			this.HightlightVisual.SetActive(true);
		}else{
			this.IsHighlighted = false;
			this.HightlightVisual.SetActive(false);
		}

		Models.QuestCampaignModel campaign = null;
		if(this.campaignInfo != null) campaign = this.campaignInfo;
		else                          campaign = stageModel.campaign;

		// The banner stays hidden when there is no campaign, or when end_at, parsed with
		// DateTime.Parse, is at or before the current server time. A campaign ending in 30 seconds
		// still shows.
		if(campaign == null || System.DateTime.Parse(campaign.end_at).Subtract(NetApiManager.GetCurrentServerTime()).TotalSeconds <=0)
		{
			this.Campaign.SetActive(false);
		}
		else
		{
			this.Campaign.Init(campaign, this.PortalController);
		}

		switch(stageModel.DifficultyType){
		case Models.QuestStageModel.DifficultyTypes.Normal:
		default:
			if(this.QuestStageMenu != null && this.QuestStageMenu.FromId >= 40000){
				TypeVisual.SetActive(false);
				Frame.sprite         = PortalController.StagePlateColosseum;
				RewardImage.gameObject.SetActive(true);
				switch(stageModel.id){
				// Wave.text was reset from wave_cnt above, so these appends do not pile up over
				// repeated refreshes. Stage ids outside these four keep the plain wave count and
				// leave RewardRate unchanged.
				case 129: Wave.text += Localization.Get("Colosseum_Easy_Set"); RewardRate.text = Localization.Get("Colosseum_Easy_Rate"); break;
				case 130: Wave.text += Localization.Get("Colosseum_Normal_Set"); RewardRate.text = Localization.Get("Colosseum_Normal_Rate"); break;
				case 131: Wave.text += Localization.Get("Colosseum_Hard_Set"); RewardRate.text = Localization.Get("Colosseum_Hard_Rate"); break;
				case 132: Wave.text += Localization.Get("Colosseum_Expert_Set"); RewardRate.text = Localization.Get("Colosseum_Expert_Rate"); break;
				}
			}else{
				// Moving the tab to the last sibling draws it above the other tabs.
				Tab_Normal.transform.SetAsLastSibling();
				TypeVisual.SetActive(false);
				Frame.sprite         = PortalController.StagePlateNormal;
				RewardImage.gameObject.SetActive(false);
			}
			break;
		case Models.QuestStageModel.DifficultyTypes.Hard:
			Tab_Hard.transform.SetAsLastSibling();
			TypeVisual.GetComponent<Image>().sprite = PortalController.QuestTypeDifficult;
			TypeVisual.SetActive(true);
			Frame.sprite         = PortalController.StagePlateDiffcult;
			RewardImage.gameObject.SetActive(false);
			break;
		case Models.QuestStageModel.DifficultyTypes.Expert:
			Tab_Expert.transform.SetAsLastSibling();
			TypeVisual.GetComponent<Image>().sprite = PortalController.QuestTypeExpert;
			TypeVisual.SetActive(true);
			Frame.sprite         = PortalController.StagePlateExpert;
			RewardImage.gameObject.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Takes an int so that UI button events can pass it, and casts it directly to DifficultyTypes.
	/// It redraws without a new Init.
	/// </summary>
	public void OnTap_Difficulty(int type){
		this.Type = (Models.QuestStageModel.DifficultyTypes)type;
		this.RefreshVisualForDifficulty();
	}
}
