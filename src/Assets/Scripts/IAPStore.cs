/*
 * Connects the game to the Soomla store and reports store results back through its own state and
 * events. SetProductIDs builds the store assets from a list of purchase product models, and
 * InitializeShop can only pass those assets to SoomlaStore.Initialize after that has happened.
 * Once initialized, RefreshMarketItems, LaunchBuyProcess and RestoreTransactions start Soomla
 * operations. Their results arrive later through StoreEvents handlers, which are subscribed only
 * while the component is enabled. Those handlers update the flags, the refresh counter and the
 * price-sorted MarketItems list, and re-raise success, cancellation and error events. All logging
 * goes through StoreLog, whose body is empty, so every message is discarded.
 */
using System.Collections.Generic;
using Assets._Landano.Scripts.Store;
using Models;
using Soomla.Store;
using UnityEngine;

public class IAPStore : SimpleSingleton<IAPStore>
{
	/// <summary>
	/// Filled only by OnMarketItemsRefreshFinished and cleared when a refresh is requested.
	/// LaunchBuyProcess refuses any item that is not in this list.
	/// </summary>
	public List<MarketItem> MarketItems = new List<MarketItem>();

	/// <summary>
	/// Counts refreshes that Soomla reported as started and that have not yet finished or failed.
	/// Decrements are clamped at zero.
	/// </summary>
	private int _refreshMarketLock;

	public IAPStoreAssets IAPStoreAssets { get; private set; }

	public bool CanInitializeShop { get; private set; }

	/// <summary>
	/// Computed from Soomla's static state on every read instead of being stored, so it also
	/// reflects initialization done elsewhere.
	/// </summary>
	public bool IsShopInitialized => SoomlaStore.Initialized && StoreEvents.Instance != null;

	public bool IsBillingSupported { get; private set; }

	public bool IsRefreshingMarketItems => _refreshMarketLock > 0;

	public bool IsPurchasing { get; private set; }

	public bool IsRestoringTransactions { get; private set; }

	public event System.Action OnMarketItemsRefreshSuccess;

	public event System.Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnPurchaseSuccess;

	public event System.Action OnPurchaseCancelled;

	public event System.Action<string> OnError;

	/// <summary>
	/// The asset set starts unbuilt, and CanInitializeShop stays false until SetProductIDs runs.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		IAPStoreAssets = new IAPStoreAssets();
		_refreshMarketLock = 0;
		IsBillingSupported = false;
		CanInitializeShop = false;
	}

	/// <summary>
	/// StoreEvents events are static, so each subscription here needs its matching removal in
	/// OnDisable. Otherwise a disabled instance keeps receiving store callbacks. Keep the two lists
	/// in step.
	/// </summary>
	private void OnEnable()
	{
		StoreEvents.OnSoomlaStoreInitialized += OnShopInitialized;
		StoreEvents.OnBillingNotSupported += OnBillingNotSupported;
		StoreEvents.OnBillingSupported += OnBillingSupported;
		StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;
		StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
		StoreEvents.OnMarketItemsRefreshStarted += OnMarketItemsRefreshStarted;
		StoreEvents.OnMarketItemsRefreshFailed += OnMarketItemsRefreshFailed;
		StoreEvents.OnMarketItemsRefreshFinished += OnMarketItemsRefreshFinished;
		StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		StoreEvents.OnMarketPurchaseDeferred += OnMarketPurchaseDeferred;
		StoreEvents.OnMarketPurchase += OnMarketPurchase;
		StoreEvents.OnMarketRefund += OnMarketRefund;
		StoreEvents.OnUnexpectedStoreError += OnUnexpectedStoreError;
	}

	private void OnDisable()
	{
		StoreEvents.OnSoomlaStoreInitialized -= OnShopInitialized;
		StoreEvents.OnBillingNotSupported -= OnBillingNotSupported;
		StoreEvents.OnBillingSupported -= OnBillingSupported;
		StoreEvents.OnRestoreTransactionsStarted -= OnRestoreTransactionsStarted;
		StoreEvents.OnRestoreTransactionsFinished -= OnRestoreTransactionsFinished;
		StoreEvents.OnMarketItemsRefreshStarted -= OnMarketItemsRefreshStarted;
		StoreEvents.OnMarketItemsRefreshFailed -= OnMarketItemsRefreshFailed;
		StoreEvents.OnMarketItemsRefreshFinished -= OnMarketItemsRefreshFinished;
		StoreEvents.OnMarketPurchaseStarted -= OnMarketPurchaseStarted;
		StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
		StoreEvents.OnMarketPurchaseDeferred -= OnMarketPurchaseDeferred;
		StoreEvents.OnMarketPurchase -= OnMarketPurchase;
		StoreEvents.OnMarketRefund -= OnMarketRefund;
		StoreEvents.OnUnexpectedStoreError -= OnUnexpectedStoreError;
	}

	/// <summary>
	/// Must be called before InitializeShop. Calling it after initialization rebuilds the assets,
	/// but InitializeShop will not pass them to Soomla again.
	/// </summary>
	public void SetProductIDs(List<PurchaseItemModel> newPurchaseProducts)
	{
		IAPStoreAssets.BuildCurrencyPacks(newPurchaseProducts);
		CanInitializeShop = true;
	}

	public void InitializeShop()
	{
		if (CanInitializeShop && IAPStoreAssets.IsBuilt)
		{
			if (!IsShopInitialized)
			{
				StoreLog("INIT !");
				SoomlaStore.Initialize(IAPStoreAssets);
			}
			else
			{
				StoreLog("Shop already initialized...");
			}
		}
		else
		{
			StoreLog("Can not initialize shop yet. Call SetProductIDs first.");
		}
	}

	/// <summary>
	/// The item must be one of the instances from the last refresh. An item built elsewhere fails
	/// the Contains check unless MarketItem equality matches it.
	/// </summary>
	public void LaunchBuyProcess(MarketItem marketItem)
	{
		if (!IsShopInitialized)
		{
			StoreLog("Store not yet initialized !");
			return;
		}
		if (MarketItems.Contains(marketItem))
		{
			StoreLog("Start purchase process for ID " + marketItem.ProductId);
			IsPurchasing = true;
			// The product ID is sent both as the item to buy and as the payload. OnMarketPurchase
			// later logs that payload and forwards it.
			SoomlaStore.BuyMarketItem(marketItem.ProductId, marketItem.ProductId);
		}
		else
		{
			StoreLog("No market item with " + marketItem.ProductId + " in market item list.");
		}
	}

	public void RefreshMarketItems()
	{
		if (!IsShopInitialized)
		{
			StoreLog("Store not yet initialized !");
			return;
		}
		StoreLog("Refresh market items...");
		// The list is emptied right away, so until the refresh finishes no purchase can pass the
		// Contains check. IsRefreshingMarketItems turns true only when Soomla's started event
		// arrives.
		MarketItems.Clear();
		SoomlaStore.RefreshMarketItemsDetails();
	}

	public void RestoreTransactions()
	{
		if (!IsShopInitialized)
		{
			StoreLog("Store not yet initialized !");
			return;
		}
		StoreLog("Try restoring transactions...");
		IsRestoringTransactions = true;
		SoomlaStore.RestoreTransactions();
	}

	private void OnShopInitialized()
	{
		StoreLog("SHOP INITIALIZED !");
	}

	private void OnBillingSupported()
	{
		IsBillingSupported = true;
		StoreLog("Billing supported !");
	}

	private void OnBillingNotSupported()
	{
		IsBillingSupported = false;
		StoreLog("Billing NOT supported !");
		if (this.OnError != null)
		{
			this.OnError("ERROR_SOOMLA_BILLING_NOT_SUPPORTED");
		}
	}

	private void OnMarketItemsRefreshStarted()
	{
		_refreshMarketLock++;
		StoreLog("Market items refresh process started !");
	}

	private void OnMarketItemsRefreshFailed(string error)
	{
		// If a failure arrives without a matching start, the counter stays at 0 instead of going
		// to -1.
		_refreshMarketLock = Mathf.Max(0, _refreshMarketLock - 1);
		StoreLog("Market items refresh process failed : " + error);
	}

	private void OnMarketItemsRefreshFinished(List<MarketItem> newMarketItems)
	{
		_refreshMarketLock = Mathf.Max(0, _refreshMarketLock - 1);
		MarketItems.Clear();
		MarketItems.AddRange(newMarketItems);
		// Sorts by ascending price using the rounded difference. Prices less than half a unit
		// apart compare as equal: for 0.99 and 1.29, RoundToInt(-0.3) is 0, so their order is not
		// decided by price.
		MarketItems.Sort((MarketItem x, MarketItem y) => Mathf.RoundToInt((float)(x.Price - y.Price)));
		StoreLog("Market items refresh process finished !");
		StoreLog("Obtained " + newMarketItems.Count + " market items.");
		for (int i = 0; i < newMarketItems.Count; i++)
		{
			StoreLog("market item " + i + " : " + newMarketItems[i].MarketTitle + " : " + newMarketItems[i].Price);
		}
		// Raised only after the list has been replaced and sorted, so subscribers read the final
		// contents.
		if (this.OnMarketItemsRefreshSuccess != null)
		{
			this.OnMarketItemsRefreshSuccess();
		}
	}

	private void OnMarketPurchaseStarted(PurchasableVirtualItem item)
	{
		IsPurchasing = true;
		StoreLog("Started purchasing process !");
	}

	private void OnMarketPurchaseCancelled(PurchasableVirtualItem item)
	{
		StoreLog("Cancelled purchase process !");
		IsPurchasing = false;
		if (this.OnPurchaseCancelled != null)
		{
			this.OnPurchaseCancelled();
		}
	}

	/// <summary>
	/// A missing key returns null, not string.Empty, because TryGetValue overwrites its out
	/// argument with the default value.
	/// </summary>
	private string GetDataValue(Dictionary<string, string> data, string key)
	{
		string value = string.Empty;
		data.TryGetValue(key, out value);
		return value;
	}

	private void DisplayDataValue(Dictionary<string, string> data, string key)
	{
		string dataValue = GetDataValue(data, key);
		if (!string.IsNullOrEmpty(dataValue))
		{
			StoreLog("DATA ENTRY : " + key + " => " + dataValue);
		}
	}

	private void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> data)
	{
		StoreLog("Successfully bought item : " + item.Name + " with payload " + payload);
		DisplayDataValue(data, "token");
		DisplayDataValue(data, "orderId");
		DisplayDataValue(data, "originalJson");
		DisplayDataValue(data, "signature");
		DisplayDataValue(data, "userId");
		DisplayDataValue(data, "receiptUrl");
		DisplayDataValue(data, "transactionIdentifier");
		DisplayDataValue(data, "receiptBase64");
		DisplayDataValue(data, "transactionDate");
		DisplayDataValue(data, "originalTransactionDate");
		DisplayDataValue(data, "originalTransactionIdentifier");
		// Subscribers run while IsPurchasing is still true. It is cleared only after they return.
		if (this.OnPurchaseSuccess != null)
		{
			this.OnPurchaseSuccess(item, payload, data);
		}
		IsPurchasing = false;
	}

	private void OnMarketPurchaseDeferred(PurchasableVirtualItem item, string payload)
	{
		StoreLog("Deferred purchase for item : " + item.Name + " with payload " + payload);
		// A deferred purchase ends the purchasing state without raising any event to subscribers.
		IsPurchasing = false;
	}

	private void OnMarketRefund(PurchasableVirtualItem item)
	{
		StoreLog("Successfully refunded item : " + item.Name);
	}

	private void OnRestoreTransactionsStarted()
	{
		IsRestoringTransactions = true;
		StoreLog("restore transaction process started");
	}

	private void OnRestoreTransactionsFinished(bool success)
	{
		IsRestoringTransactions = false;
		StoreLog("OnRestoreTransactionsFinished - success : " + success);
	}

	private void OnUnexpectedStoreError(int errorCode)
	{
		string arg = string.Empty;
		// Codes 1 to 3 map to specific error keys. Any other code, including 0 and negatives, maps
		// to the generic key, and that key is what OnError receives.
		switch (errorCode)
		{
		case 1:
			arg = "ERROR_SOOMLA_CHECK_TIMEOUT";
			break;
		case 2:
			arg = "ERROR_SOOMLA_CHECK_FAIL";
			break;
		case 3:
			arg = "ERROR_SOOMLA_PURCHASE_FAIL";
			break;
		default:
			arg = "ERROR_SOOMLA_GENERIC";
			break;
		}
		StoreLog("Unexpected error " + errorCode + " : " + arg);
		if (this.OnError != null)
		{
			this.OnError(arg);
		}
	}

	/// <summary>
	/// IAPStoreAssets also logs through this method, so changing its body affects both classes.
	/// </summary>
	public static void StoreLog(string log)
	{
	}
}
