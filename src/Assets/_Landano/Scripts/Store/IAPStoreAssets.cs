/*
 * Supplies Soomla with a catalogue built from purchase product models: one gem currency, one
 * currency pack per product, and one GENERAL category listing the pack IDs. BuildCurrencyPacks
 * must run first. It fills the packs, their market items and the IDs, then sets IsBuilt, which
 * IAPStore checks before passing this object to SoomlaStore.Initialize.
 */
using System.Collections.Generic;
using Models;
using Soomla.Store;

namespace Assets._Landano.Scripts.Store
{
	public class IAPStoreAssets : IStoreAssets
	{
		private const string ITEM_ID_CURRENCY = "ITEM_ID_CURRENCY";

		private const string ITEM_ID_CURRENCY_PACK = "ITEM_ID_CURRENCY_PACK";

		private static VirtualCurrency Currency = new VirtualCurrency("gem", "virtual gem currency", "ITEM_ID_CURRENCY");

		/// <summary>
		/// Static, so every instance shares it, and each build replaces it. It stays empty until
		/// the first build.
		/// </summary>
		private static VirtualCurrencyPack[] CurrencyPacks = new VirtualCurrencyPack[0];

		private List<string> ItemIDs = new List<string>();

		public List<MarketItem> GeneratedMarketItems = new List<MarketItem>();

		public bool IsBuilt { get; private set; }

		public void BuildCurrencyPacks(List<PurchaseItemModel> newPurchaseProducts)
		{
			IAPStore.StoreLog("Set item list with " + newPurchaseProducts.Count + " elements :");
			for (int i = 0; i < newPurchaseProducts.Count; i++)
			{
				IAPStore.StoreLog(newPurchaseProducts[i].product_id);
			}
			GeneratedMarketItems.Clear();
			ItemIDs.Clear();
			CurrencyPacks = new VirtualCurrencyPack[newPurchaseProducts.Count];
			for (int j = 0; j < newPurchaseProducts.Count; j++)
			{
				// Pack IDs are the constant followed by the product's index, so the first product
				// gets ITEM_ID_CURRENCY_PACK0.
				string text = ITEM_ID_CURRENCY_PACK + j;
				ItemIDs.Add(text);
				MarketItem marketItem = new MarketItem(newPurchaseProducts[j].product_id, (double)newPurchaseProducts[j].price);
				// Each pack grants one unit of the gem currency and is bought through a market
				// item carrying the product's ID and price.
				VirtualCurrencyPack virtualCurrencyPack = new VirtualCurrencyPack("gem pack " + j, string.Empty, ITEM_ID_CURRENCY_PACK + j, 1, "ITEM_ID_CURRENCY", new PurchaseWithMarket(marketItem));
				GeneratedMarketItems.Add(marketItem);
				CurrencyPacks[j] = virtualCurrencyPack;
			}
			IsBuilt = true;
		}

		public VirtualCategory[] GetCategories()
		{
			VirtualCategory item = new VirtualCategory("GENERAL", ItemIDs);
			return new VirtualCategory[1]
			{
				item
			};
		}

		public VirtualCurrency[] GetCurrencies()
		{
			return new VirtualCurrency[1]
			{
				Currency
			};
		}

		public VirtualCurrencyPack[] GetCurrencyPacks()
		{
			return CurrencyPacks;
		}

		public VirtualGood[] GetGoods()
		{
			return new VirtualGood[0];
		}

		public int GetVersion()
		{
			return 0;
		}
	}
}
