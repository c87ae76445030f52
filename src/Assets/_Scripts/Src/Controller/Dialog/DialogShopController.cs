/*
 * Runs the gem shop dialog. It picks a route from the stored purchase age, registers the products
 * priced under a cash limit with IAPStore, waits for shop setup and a market refresh, and shows
 * one pooled GemShopEntry per market item. A tap starts IAPStore's buy flow. A successful store
 * purchase is tracked with Adjust and then sent to the "store/buy" API, whose reply replaces the
 * user's items. The store and API callbacks are subscribed only in OnEnable, and IsWaitingForAPI
 * is shared by the purchase-wait and send coroutines and cleared only in OnApiResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;
using com.adjust.sdk;

public class DialogShopController : ADialog
{
	/// <summary>
	/// Adjust event token names: the total token is tracked on every successful purchase, and the
	/// others per product through AdjustEventForProductIDs.
	/// </summary>
	private const string adjust_Total = "ADJUST_EVENT_TOKEN_TOTAL";
	private const string adjust_001 = "ADJUST_EVENT_TOKEN_001";
	private const string adjust_004 = "ADJUST_EVENT_TOKEN_004";
	private const string adjust_010 = "ADJUST_EVENT_TOKEN_010";
	private const string adjust_025 = "ADJUST_EVENT_TOKEN_025";
	private const string adjust_040 = "ADJUST_EVENT_TOKEN_040";
	private const string adjust_070 = "ADJUST_EVENT_TOKEN_070";
	
    public GemShopEntry GemShopEntryPrefab;
    public Transform EntryHolder;
    /// <summary>
    /// Pool of instantiated entries, reused across refreshes and grown only when more market items
    /// arrive than entries exist.
    /// </summary>
    List<GemShopEntry> Entries;

    public event Action OnRefreshedGem;
    public bool IsInitializing { get; private set; }
    public bool IsInitialized { get; private set; }
    /// <summary>
    /// Set while a "store/buy" request is pending; clearing it in OnApiResult ends the waits in
    /// SendToAPI_IE and WaitPurchase_IE.
    /// </summary>
    bool IsWaitingForAPI = false;

    /// <summary>
    /// Last purchase sent to the server, kept so dialog_TapRETRY can resend the same item, payload
    /// and receipt data.
    /// </summary>
    PurchasableVirtualItem _virtualItem;
    string _payload = string.Empty;
	Dictionary<string, string> _data;
	/// <summary>
	/// Maps a store product ID to its per-product Adjust token; IDs not in the map get only the
	/// total event.
	/// </summary>
	Dictionary<string, string>AdjustEventForProductIDs;
	
	public DialogShopController() {
		Entries = new List<GemShopEntry>();
		
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("jp.co.syteno.newlandano.item001", adjust_001);
		dictionary.Add("jp.co.syteno.newlandano.item004", adjust_004);
		dictionary.Add("jp.co.syteno.newlandano.item010", adjust_010);
		dictionary.Add("jp.co.syteno.newlandano.item025", adjust_025);
		dictionary.Add("jp.co.syteno.newlandano.item040", adjust_040);
		dictionary.Add("jp.co.syteno.newlandano.item070", adjust_070);
		this.AdjustEventForProductIDs = dictionary;
	}

    protected override void Awake()
    {
        base.Awake();
        IsInitialized = false;
    }

    private void OnEnable()
    {
        // These handlers are attached only while the dialog is enabled, so a purchase that
        // finishes while it is disabled reaches none of them.
        MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;
        IAPStore.GetInstance.OnMarketItemsRefreshSuccess += OnMarketItemsRefreshSuccess;
        IAPStore.GetInstance.OnPurchaseCancelled += OnPurchaseCancelled;
        IAPStore.GetInstance.OnPurchaseSuccess += OnPurchaseSuccess;
        IAPStore.GetInstance.OnError += OnError;
    }

    private void OnDisable()
    {
        // HasInstance is checked first so unsubscribing during teardown does not go through
        // GetInstance for a singleton that is already gone.
        if (NetApiManager.HasInstance())
        {
            MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
        }
        if (IAPStore.HasInstance())
        {
            IAPStore.GetInstance.OnMarketItemsRefreshSuccess -= OnMarketItemsRefreshSuccess;
            IAPStore.GetInstance.OnPurchaseCancelled -= OnPurchaseCancelled;
            IAPStore.GetInstance.OnPurchaseSuccess -= OnPurchaseSuccess;
            IAPStore.GetInstance.OnError -= OnError;
        }
    }

    public void TryOpen()
    {
        Models.PurchageAgeInfoModel.PurchaseAgeType purchaseAge;
        purchaseAge = UserDataModel.GetInstance.PurchageAgeInfo.age_type;
        // LessThan16 and LessThan19 open the ParentForgiven dialog, MoreThan20 opens the shop with
        // leftMonthCash, and any other value opens the VerifyAge dialog.
        switch (purchaseAge)
        {
            case global::Models.PurchageAgeInfoModel.PurchaseAgeType.PurchaseAgeTypeLessThan16:
                DialogManager.OpenDialog_ParentForgiven();
                break;
            case global::Models.PurchageAgeInfoModel.PurchaseAgeType.PurchaseAgeTypeMoreThan20:
                {
					Open(DialogManager.GetInstance.leftMonthCash);
                    break;
                }
            case global::Models.PurchageAgeInfoModel.PurchaseAgeType.PurchaseAgeTypeLessThan19:
				DialogManager.OpenDialog_ParentForgiven();
                break;
            default:
                DialogManager.OpenDialog_VerifyAge();
                break;
        }
    }
    public void Open(int leftCash)
    {
        base.Open();
        int leftCash2 = leftCash;
		// For MoreThan20 the passed limit is replaced by 1000000, so on the TryOpen path
		// leftMonthCash never reaches Initialize.
		if ( UserDataModel.GetInstance.PurchageAgeInfo.age_type == global::Models.PurchageAgeInfoModel.PurchaseAgeType.PurchaseAgeTypeMoreThan20 )
        {
            leftCash2 = 1000000;
        }
        Initialize(leftCash2);
    }
	
	/// <summary>
	/// Returns true when the generated market items and the user's purchase list differ: their
	/// counts differ, or some purchase product_id has no market item with that ProductId. Example:
	/// 6 purchase items against 5 market items returns true at once; 6 against 6 with one ID
	/// missing returns true from the loop.
	/// </summary>
	private bool ShouldReinitialize ()
	{
		if ( IAPStore.GetInstance.IAPStoreAssets.GeneratedMarketItems.Count != UserDataModel.GetInstance.purchase.Items.Count )
		{
			return true;
		}
		

		{
			for (var i = 0; i < UserDataModel.GetInstance.purchase.Items.Count; i++ )
			{
				bool exists;
				exists = IAPStore.GetInstance.IAPStoreAssets.GeneratedMarketItems.Exists((Soomla.Store.MarketItem x) => { return x.ProductId == UserDataModel.GetInstance.purchase.Items[i].product_id; });
				if ( !exists ) {
					return true;
				}
			}
		}
		return false;

	}
	
    public void Initialize(int leftCash)
    {
        // Setup runs on first open, and again only when the market items no longer match the
        // purchase list; otherwise the built listing is kept.
        if (!IsInitialized || ShouldReinitialize())
        {
            StartCoroutine(Initialize_IE(leftCash));
        }
    }

    IEnumerator Initialize_IE(int leftCash)
    {
        DialogManager.OpenDialog_Loading();

        IsInitializing = true;
        // Only products priced strictly below leftCash are registered, so with a limit of 500 an
        // item priced 500 is left out.
        IAPStore.GetInstance.SetProductIDs(UserDataModel.GetInstance.purchase.Items.FindAll(x => x.price < leftCash));
        if (!IAPStore.GetInstance.IsShopInitialized)
        {
            IAPStore.GetInstance.InitializeShop();
            // yield return 0 waits one frame, so this polls IsShopInitialized every frame until
            // the store reports it is ready.
            while (!IAPStore.GetInstance.IsShopInitialized)
                yield return 0;
        }

        // A successful refresh raises OnMarketItemsRefreshSuccess, which rebuilds the listing; the
        // loop here only keeps the loading dialog up until IsRefreshingMarketItems clears.
        IAPStore.GetInstance.RefreshMarketItems();
        yield return new WaitForSeconds(0.1f);
        while (IAPStore.GetInstance.IsRefreshingMarketItems)
            yield return 0;

        IsInitializing = false;
        IsInitialized = true;

        DialogManager.CloseDialog_Loading();
    }

    // Callbacks
    void OnMarketItemsRefreshSuccess()
    {
        // Every pooled entry is hidden first, and GenerateShopListing shows only as many as there
        // are market items. With 6 entries and 4 items, entries 4 and 5 stay hidden.
        for (int i = 0; i < Entries.Count; i++)
        {
            Entries[i].gameObject.SetActive(false);
        }

        GenerateShopListing();
    }

    // Helpers
    GemShopEntry GenerateEntry()
    {
        GameObject go = GameObject.Instantiate(GemShopEntryPrefab.gameObject);
        // Passing false keeps the prefab's local position, rotation and scale under EntryHolder
        // instead of preserving its world placement.
        go.transform.SetParent(EntryHolder, false);

        GemShopEntry entry = go.GetComponent<GemShopEntry>();
        Entries.Add(entry);

        return entry;
    }

    void GenerateShopListing()
    {
        // Entries are matched to market items by index, and a new one is instantiated only when
        // the index passes the pool size.
        for (int i = 0; i < IAPStore.GetInstance.MarketItems.Count; i++)
        {
            GemShopEntry entry = null;
            if (i >= Entries.Count)
            {
                entry = GenerateEntry();
            }
            else
            {
                entry = Entries[i];
            }
            // Entries are reused across refreshes and each pass subscribes OnTapped again, so
            // ClearEvents runs first.
            entry.ClearEvents();
            entry.OnTapped += OnTapped;

            GemShopEntry component = entry.GetComponent<GemShopEntry>();
            component.Init(IAPStore.GetInstance.MarketItems[i]);
            entry.gameObject.SetActive(true);
        }
    }

    void OnTapped(ADataEntry<Soomla.Store.MarketItem> entry)
    {
        // Taps are ignored while a purchase is already in progress.
        if (!IAPStore.GetInstance.IsPurchasing)
        {
            StartCoroutine(WaitPurchase_IE());
			IAPStore.GetInstance.LaunchBuyProcess(entry.EntryData);
        }
    }

    IEnumerator WaitPurchase_IE()
    {
        DialogManager.OpenDialog_Loading();

        // Ends when the store stops purchasing, or once SendToAPI_IE has set IsWaitingForAPI; from
        // then on that coroutine keeps its own loading dialog open.
        while (IAPStore.GetInstance.IsPurchasing && !IsWaitingForAPI)
            yield return 0;

        DialogManager.CloseDialog_Loading();
    }

    public void OnTap_Exit()
    {
        DialogManager.CloseDialog_Shop();
    }

    #region OK & YESNO Dialog Callbacks
    void dialog_TapOK()
    {
        DialogManager.CloseDialog_OK();
    }
    void dialog_CloseYESNODialog()
    {
        DialogManager.CloseDialog_YESNO();
    }
    #endregion

    #region Store Events

    void OnPurchaseCancelled()
    {
        DialogManager.OpenDialog_OK(Localization.Get("SHOP_MESSAGE_PURCHASE_CANCELLED"), dialog_TapOK);
    }

    void OnPurchaseSuccess(Soomla.Store.PurchasableVirtualItem item, string payload, Dictionary<string, string> data)
    {
        StartCoroutine(SendToAPI_IE(item, payload, data));
    }

    void OnError(string errorLocKey)
    {
        DialogManager.OpenDialog_OK(Localization.Get(errorLocKey), dialog_TapOK);
    }
    #endregion
    #region Store API
    string GetDataValue(Dictionary<string, string> data, string key)
    {
        string result = string.Empty;
        // When the key is absent, TryGetValue sets result to null, so a missing receipt field
        // yields null rather than an empty string.
        data.TryGetValue(key, out result);
        return result;
    }

	private string GetSpecificAdjust(string payLoad)
	{
		string result = string.Empty;
		// A payload with no mapped token yields null here, and the IsNullOrEmpty check in
		// Adjust_SendPurchase then skips the product event.
		this.AdjustEventForProductIDs.TryGetValue(payLoad, out result);
		return result;
	}

	private void Adjust_SendPurchase(PurchasableVirtualItem item, string payload)
	{

		AdjustEvent val = new AdjustEvent(adjust_Total);
		// The price string must parse as a whole number, because int.Parse throws on anything
		// else, such as a decimal price.
		val.setRevenue((double)int.Parse(item.PurchaseType.GetPrice()), "JPY");
		Adjust.trackEvent(val);
		string specificAdjust = this.GetSpecificAdjust(payload);
		if (!string.IsNullOrEmpty(specificAdjust))
		{
			AdjustEvent val2 = new AdjustEvent(specificAdjust);
			val2.setRevenue((double)int.Parse(item.PurchaseType.GetPrice()), "JPY");
			Adjust.trackEvent(val2);
		}
		Ad.Fox.SendPaymentLTV (item.Name, payload, item.PurchaseType.GetPrice());
	}

	IEnumerator SendToAPI_IE(PurchasableVirtualItem item, string payload, Dictionary<string, string> data)
    {
		DialogManager.OpenDialog_Loading();

        // Tracking happens before the server request and does not wait for its result.
        this.Adjust_SendPurchase(item, payload);

        IsWaitingForAPI = true;

        // Saved so that a retry after a failed API call can resend the same purchase.
        _virtualItem = item;
        _payload = payload;
        _data = data;

        var hashData = new Hashtable();

        // Receipt fields from the store's data dictionary are sent under new key names, and the
        // payload is sent as product_id.
        hashData.Add("encode64",   GetDataValue(data, "receiptBase64"));
        hashData.Add("signature",  GetDataValue(data, "signature"));
        hashData.Add("origin_json",GetDataValue(data, "originalJson"));
        hashData.Add("product_id", payload);
        hashData.Add("price", item.PurchaseType.GetPrice());

        // The reply arrives through OnApiResult, which clears IsWaitingForAPI and so ends the
        // per-frame wait that follows.
        MonoSingleton<NetApiManager>.GetInstance.StartApi("store/buy", hashData);

        // Wait For Response
        while (IsWaitingForAPI)
            yield return 0;

        DialogManager.CloseDialog_Loading();
    }

    void dialog_TapRETRY()
    {
        DialogManager.CloseDialog_OK();
        StartCoroutine(SendToAPI_IE(_virtualItem, _payload, this._data));
    }

    void OnApiResult(string url, int result, object data, Hashtable table)
    {
        // Replies for other URLs are ignored, so other requests on NetApiManager do not end this
        // wait.
        if (url == "store/buy")
        {
            IsWaitingForAPI = false;
            // A failed call offers a retry that resends the stored purchase; cancel only closes
            // the dialog.
            if (result != (int)NetApiManager.CommandResult.Success)
            {
                DialogManager.OpenDialog_YESNO(Localization.Get("Shop_Error_API_Fail"),
                    Localization.Get("Shop_ErrorDialog_Retry"),
                    Localization.Get("Shop_ErrorDialog_Cancel"),
                    dialog_TapRETRY,
                    dialog_CloseYESNODialog);
            }
            else
            {
                DialogManager.OpenDialog_OK(Localization.Get("SHOP_MESSAGE_PURCHASE_SUCCESS"), dialog_TapOK);
                // The payload is cast directly to ArrayList; a null payload skips the item
                // replace, the UI refresh and OnRefreshedGem.
                ArrayList list = (ArrayList)data;
                if (list != null)
                {
                    MonoSingleton<UserDataModel>.GetInstance.userItems.ReplaceData(list);
                    if (UserInfosUIController.HasInstance())
                    {
                        UserInfosUIController.GetInstance.Refresh();
                    }
                    if (OnRefreshedGem != null)
                        OnRefreshedGem();
                }
            }
        }
    }

    #endregion
}
