/*
 * Shows one quest campaign's rate text and a countdown to its end, recomputed every frame from
 * server time.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Models;

public class CampainController : MonoBehaviour
{
	public Text Content;
	public Text LeftTime;
	public Image Visual;

	private DateTime EndAt = new DateTime();

	void Start()
	{
		
	}

	public void Init(QuestCampaignModel model, PortalController portalController)
	{
		SetActive (true);
		// Stamina campaigns show the raw value. Other types listed in the portal's table show the
		// value divided by 100, so 150 becomes 1.5. Types not in the table hide the panel.
		// DateTime.Parse throws if end_at cannot be parsed.
		if (model.Type == QuestCampaignModel.CampaignTypes.Stamina)
		{
			Content.text = String.Format (
				Localization.Get ("Campaign_Lose_Rate"), 
				portalController.CampainTypeTable [model.Type], 
				model.value);
			EndAt = DateTime.Parse (model.end_at);
			setCampaignLeftTime ();
		}
		else if (portalController.CampainTypeTable.ContainsKey (model.Type))
		{				
			Content.text = String.Format (
				Localization.Get ("Campaign_Gain_Rate"),
				portalController.CampainTypeTable [model.Type],
				((float)model.value / 100f));
			EndAt = DateTime.Parse (model.end_at);
			setCampaignLeftTime ();
		}
		else
		{
			SetActive (false);
		}
	}

	private void setCampaignLeftTime()
	{
		var secondsLeft = EndAt.Subtract (NetApiManager.GetCurrentServerTime ());
		// The coarsest unit is used: 1 day 5 hours left shows 1 day, 3 hours 20 minutes shows 3
		// and 20, and 45 minutes shows 45. With no time left, the text keeps its last value.
		if (secondsLeft.TotalDays > 1)
		{
			LeftTime.text = String.Format (Localization.Get ("Campaign_Left_Day"), secondsLeft.Days);
		}
		else if (secondsLeft.TotalHours > 1)
		{
			LeftTime.text = String.Format (Localization.Get ("Campaign_Left_Hour"), secondsLeft.Hours, secondsLeft.Minutes % 60);
		}
		else if (secondsLeft.TotalMinutes > 0)
		{
			LeftTime.text = String.Format (Localization.Get ("Campaign_Left_Minute"), secondsLeft.Minutes);
		}       
	}

	void Update()
	{
		setCampaignLeftTime ();
	}

	public void SetActive(bool f)
	{
		gameObject.SetActive (f);
		Visual.enabled = f;
		Content.enabled = f;
		LeftTime.enabled = f;        
	}
}
