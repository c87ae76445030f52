/*
 * Fills a gem shop row from the purchase model whose product_id matches the store item; when
 * nothing matches, the row keeps its previous text.
 */
using System;
using UnityEngine;

public class GemShopEntry : ADataEntry<Soomla.Store.MarketItem>
{
	public UnityEngine.UI.Text Name;
	public UnityEngine.UI.Text Total;
	public UnityEngine.UI.Text Price;
	public ItemEntry ItemEntry;
	
	protected override void OnInit (Soomla.Store.MarketItem entryData)
	{
		Models.PurchaseItemModel model = MonoSingleton<UserDataModel>.GetInstance.purchase.Items.Find(x => 
		                                                                                              {
		
			return x.product_id == entryData.ProductId;
		});
		
		if(model != null && this.ItemEntry != null)
		{ 
			// The icon amount is paid cash plus free cash.
			ItemEntry.InitRaw("I9000001", model.buy_cash + model.free_cash);
			
			Name.text = model.title;
			Price.text = Localization.Get("SHOP_MESSAGE_CURRENCY") + model.price.ToString();
			
			// Splitting on digits leaves the text before the first digit in title[0]; for a title
			// "Gems 100", title[0].Trim() is "Gems".
			string[] title = model.title.Split("1234567890".ToCharArray());
			if(model.free_cash == 0)
			{
				Total.text = model.title;
			}
			else
			{
				Total.text = string.Format(Localization.Get("SHOP_MESSAGE_TOTALITEM"), title[0].Trim(), model.buy_cash, model.free_cash);
			}
		}
	}
}
