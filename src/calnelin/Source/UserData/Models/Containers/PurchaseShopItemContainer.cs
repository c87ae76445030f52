using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Rebuilds the purchasable item list from API data: the list is cleared, and each element is cast
/// to Hashtable and loaded into a new model.
/// </summary>
public class PurchaseItemContainer
{

	public List<Models.PurchaseItemModel> Items = new List<Models.PurchaseItemModel>();

	public PurchaseItemContainer()
	{

	}

	public void LoadAPIData(ArrayList data)
	{
		Items.Clear();
		foreach (var item in data)
		{
			var purchase = new Models.PurchaseItemModel();
			// Any element that is not a Hashtable throws InvalidCastException. Items added before
			// the throw remain in the list.
			purchase.LoadData((Hashtable)item);
			Items.Add(purchase);
		}
	}
}
