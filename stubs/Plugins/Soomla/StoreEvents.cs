// Stand-in for Soomla store's Soomla.Store.StoreEvents: the events object in the scene and the store's static events the game listens to.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
	/// <summary>
	/// Has none of Soomla's native callback methods, so these events fire only when code invokes
	/// them directly.
	/// </summary>
	public class StoreEvents : MonoBehaviour
	{
		public static StoreEvents Instance { get; private set; }

		public static Action OnSoomlaStoreInitialized = delegate { };
		public static Action OnBillingSupported = delegate { };
		public static Action OnBillingNotSupported = delegate { };
		public static Action OnRestoreTransactionsStarted = delegate { };
		public static Action<bool> OnRestoreTransactionsFinished = delegate { };
		public static Action OnMarketItemsRefreshStarted = delegate { };
		public static Action<string> OnMarketItemsRefreshFailed = delegate { };
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
		public static Action<PurchasableVirtualItem, string> OnMarketPurchaseDeferred = delegate { };
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketRefund = delegate { };
		public static Action<int> OnUnexpectedStoreError = delegate { };

		public static void Initialize()
		{
			if (Instance != null) return;
			CoreEvents.Initialize();
			GameObject go = new GameObject("StoreEvents");
			DontDestroyOnLoad(go);
			Instance = go.AddComponent<StoreEvents>();
		}
	}
}
