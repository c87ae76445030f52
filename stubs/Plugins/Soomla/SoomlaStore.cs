// Stand-in for Soomla store's Soomla.Store.SoomlaStore: billing that answers unpaid. Market items are those the game registers; a purchase starts and stays pending unless a test completes it (CompletePendingPurchase).
using System.Collections.Generic;

namespace Soomla.Store
{
	public static class SoomlaStore
	{
		static readonly List<PurchasableVirtualItem> sItems = new List<PurchasableVirtualItem>();
		static PurchasableVirtualItem sPendingItem;
		static string sPendingPayload;

		public static bool Initialized { get; private set; }

		public static bool Initialize(IStoreAssets storeAssets)
		{
			StoreEvents.Initialize();
			sItems.Clear();
			sItems.AddRange(storeAssets.GetCurrencyPacks());
			sItems.AddRange(storeAssets.GetGoods());
			Initialized = true;
			// Reports billing as supported and the store as initialized at once, with no market
			// connection, where Soomla learns both from the device's billing service.
			StoreEvents.OnBillingSupported();
			StoreEvents.OnSoomlaStoreInitialized();
			return true;
		}

		static List<MarketItem> RegisteredMarketItems()
		{
			List<MarketItem> items = new List<MarketItem>();
			for (int i = 0; i < sItems.Count; i++)
			{
				PurchaseWithMarket purchase = sItems[i].PurchaseType as PurchaseWithMarket;
				if (purchase != null) items.Add(purchase.MarketItem);
			}
			return items;
		}

		public static void RefreshMarketItemsDetails()
		{
			StoreEvents.OnMarketItemsRefreshStarted();
			List<MarketItem> items = RegisteredMarketItems();
			for (int i = 0; i < items.Count; i++)
			{
				// No details are fetched: an empty title just takes the product ID, and prices
				// stay unset, where Soomla fills titles and prices from the market.
				if (string.IsNullOrEmpty(items[i].MarketTitle)) items[i].MarketTitle = items[i].ProductId;
			}
			StoreEvents.OnMarketItemsRefreshFinished(items);
		}

		public static void RestoreTransactions()
		{
			StoreEvents.OnRestoreTransactionsStarted();
			StoreEvents.OnRestoreTransactionsFinished(true);
		}

		public static void BuyMarketItem(string productId, string payload)
		{
			for (int i = 0; i < sItems.Count; i++)
			{
				PurchaseWithMarket purchase = sItems[i].PurchaseType as PurchaseWithMarket;
				if (purchase != null && purchase.MarketItem.ProductId == productId)
				{
					sPendingItem = sItems[i];
					sPendingPayload = payload;
					// The purchase is only started; no payment or completion follows unless
					// CompletePendingPurchase is called.
					StoreEvents.OnMarketPurchaseStarted(sPendingItem);
					return;
				}
			}
			StoreEvents.OnUnexpectedStoreError(3);
		}

		// For tests only: completes the pending purchase as the market would after payment, with the receipt fields the game sends on.
		// Returns false when no purchase is pending.
		public static bool CompletePendingPurchase(Dictionary<string, string> extraInfo = null)
		{
			if (sPendingItem == null) return false;
			PurchasableVirtualItem item = sPendingItem;
			string payload = sPendingPayload;
			sPendingItem = null;
			sPendingPayload = null;

			if (extraInfo == null)
			{
				string productId = ((PurchaseWithMarket)item.PurchaseType).MarketItem.ProductId;
				extraInfo = new Dictionary<string, string>();
				extraInfo["orderId"] = "TEST-ORDER-" + productId;
				extraInfo["originalJson"] = "{\"productId\":\"" + productId + "\",\"developerPayload\":\"" + payload + "\"}";
				extraInfo["signature"] = "TEST-SIGNATURE";
				extraInfo["receiptBase64"] = "TEST-RECEIPT";
			}
			StoreEvents.OnMarketPurchase(item, payload, extraInfo);
			return true;
		}
	}
}
