/*
 * Fills one present row from a present model and raises its own receive event when the receive
 * button is tapped, alongside the base entry's tap event.
 */
using UnityEngine;
using UnityEngine.UI;

public class PresentEntry : ADataEntry<Models.PlayerPresentModel>
{
	public Text PresentName;
	public ItemEntry presentEntry;
	public Text Date;
	
	public event System.Action<PresentEntry> OnTapped_Receive;
	
	public override void ClearEvents ()
	{
		base.ClearEvents ();
		OnTapped_Receive = null;
	}
	
	protected override void OnInit (Models.PlayerPresentModel entryData)
	{
		PresentName.text = string.Format("{0}",entryData.title);
		presentEntry.InitAsPresent (entryData);
		// Keeps only the text before the first space of created_at and swaps dashes for slashes,
		// so a "year-month-day time" value shows as "year/month/day".
		Date.text = entryData.created_at.Split (' ') [0].Replace ('-','/');
	}
	
	public void OnTap_Receive()
	{
		if (OnTapped_Receive != null)
			OnTapped_Receive(this);
	}
	
}
