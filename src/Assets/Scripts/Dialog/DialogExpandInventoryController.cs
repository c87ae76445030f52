/*
 * Confirms spending gems to raise the character inventory limit, then sends the purchase. Open and
 * the shop's gem-refresh event both call RefreshValues, which shows the price, the current limit,
 * the limit after purchase and the gem count. YES starts a coroutine that shows a loading dialog,
 * posts shop/buy and waits until OnApiResult clears IsWaitingForAPI. A successful response
 * replaces item data, runs effect and item-count handlers, refreshes the user info bar and
 * replaces this dialog with a confirmation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System;

/// <summary>
/// Inventory entryを追加するためのダイアログ
/// </summary>
public class DialogExpandInventoryController : ADialog
{
    #region Public static event

    /// <summary>
    /// Invoked by doResultParsing_Continue whenever it has subscribers.
    /// </summary>
    public static event System.Action OnAskedToContinue = null;

    #endregion

    #region Public properties

    /// <summary>
    /// True while a purchase coroutine runs; OnClick_YES ignores taps while it is set.
    /// </summary>
    public bool IsBusy
    {
        get;
        private set;
    }

    public Text TitleText;
    public Text ConsumeText;
    public Text ConsumeTextNow;
    public Text ConsumeTextNowCount;
    public Text ConsumeTextAfter;
    public Text ConsumeTextAfterCount; 
    public Text CurrentGemCountText;
    public Button Yes;

    #endregion

    #region Private utilities

    /// <summary>
    /// Expansion is refused at or above this limit. The value is also the second format argument of
    /// the description text.
    /// </summary>
    private const int MaxCharacterCapacity = 300;

    /// <summary>
    /// Maps a result entry's effect_type to the handler that parseResultArray calls; effect types
    /// with no entry are ignored.
    /// </summary>
    private static readonly Dictionary<int, Action<Hashtable>> ParsingForShopEffects = new Dictionary<int, Action<Hashtable>>
    {
        { 111, doResultParsing_Exp }
    };

    /// <summary>
    /// The coroutine polls this flag each frame, and OnApiResult clears it on any shop/buy result.
    /// </summary>
    private bool IsWaitingForAPI;

    protected override void Awake()
    {
        base.Awake();
        IsBusy = false;
    }

    void OnEnable()
    {
        // Handlers are attached only while the dialog is enabled. OnDisable checks that each
        // singleton still exists before detaching, because during teardown it may already be gone.
        MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent += OnApiResult;
        MonoSingleton<DialogManager>.GetInstance.ShopController.OnRefreshedGem += RefreshValues;
    }

    void OnDisable()
    {
        if (ASingleton<NetApiManager>.HasInstance())
        {
            MonoSingleton<NetApiManager>.GetInstance.ApiResultEvent -= OnApiResult;
        }

        if (ASingleton<DialogManager>.HasInstance() && MonoSingleton<DialogManager>.GetInstance.ShopController != null)
        {
            MonoSingleton<DialogManager>.GetInstance.ShopController.OnRefreshedGem -= RefreshValues;
        }
    }

    public override void Open()
    {
        RefreshValues();
        base.Open();
    }

    string getTitleTextLocKeyFromMode()
    {
        return "GemConsume_Title_ExpandInventory";
    }

    string getTextLocKeyFromMode()
    {
        return "GemConsume_Text_ExpandInventory";
    }

    int getPriceFromMode()
    {

        return MonoSingleton<UserDataModel>.GetInstance.Shops.GetCharacterExpandPrice();
    }

    /// <summary>
    /// Example: a limit of 200 and an expand count of 50 show 200 now and 250 after.
    /// </summary>
    private void RefreshValues()
    {
        string titleKey = getTitleTextLocKeyFromMode();
        string textKey = getTextLocKeyFromMode();

        string title = Localization.Get(titleKey);
        string content = string.Format(Localization.Get(textKey), getPriceFromMode(), MaxCharacterCapacity);
        int maxCharacterCount = MonoSingleton<UserDataModel>.GetInstance.userItems.GetMaxCharacterCount();
        int expandCount = MonoSingleton<UserDataModel>.GetInstance.Shops.GetCharacterExpandCount();

        TitleText.text = title;
        ConsumeText.text = content;
        ConsumeTextNow.text = Localization.Get("GemConsume_Text_ExpandInventory_Now");
        ConsumeTextNowCount.text = maxCharacterCount.ToString();
        ConsumeTextAfter.text = Localization.Get("GemConsume_Text_ExpandInventory_After");
        ConsumeTextAfterCount.text = (maxCharacterCount + expandCount).ToString();
        CurrentGemCountText.text = MonoSingleton<UserDataModel>.GetInstance.userItems.GetCurrency().ToString();

        // At the cap, the current count turns red and both the after row and YES are hidden, so no
        // purchase can start.
        if(maxCharacterCount >= MaxCharacterCapacity)
        {
            ConsumeTextNowCount.color = Color.red;
            ConsumeTextAfter.enabled = false;
            ConsumeTextAfterCount.enabled = false;
            Yes.gameObject.SetActive(false);
        }
    }

    #endregion

    #region Button callbacks

    public void OnClick_YES()
    {
        // Ignored while a request is already in flight, and this also applies to a retry.
        if (!IsBusy)
        {
            StartCoroutine(SendToAPI_IE());
        }
    }

    public void OnClick_NO()
    {
        Close();
    }

    public void OnTap_AddGems()
    {
        DialogManager.OpenDialog_Shop();
    }

    #endregion

    #region API

    private IEnumerator SendToAPI_IE()
    {
        DialogManager.OpenDialog_Loading();
        IsBusy = true;

        int shopID = 2;
        bool success = true;
        if (success)
        {
            Hashtable data = new Hashtable();
            // num carries the expansion price from the shop model.
            data.Add("num", getPriceFromMode());
            data.Add("shop_id", shopID);

            IsWaitingForAPI = true;
            MonoSingleton<NetApiManager>.GetInstance.StartApi("shop/buy", data, true);

            // Waits one frame at a time until the response handler clears the flag. If no shop/buy
            // result arrives, IsBusy and the loading dialog stay on.
            while (IsWaitingForAPI)
            {
                yield return 0;
            }
        }
        else
        {
            DialogManager.OpenDialog_OK(Localization.Get("Shop_Error_InvalidID"), DialogManager.CloseDialog_OK);
        }

        IsBusy = false;
        DialogManager.CloseDialog_Loading();
    }

    static void doResultParsing_Stamina(Hashtable data)
    {
        if (data.ContainsKey("after"))
        {
            long stamina = (long)data["after"];
            MonoSingleton<UserDataModel>.GetInstance.UserInfo.SetActionPoint((int)stamina);
        }
    }

    /// <summary>
    /// Adds the entry's num to the stored max character count, but only for the matching item_id.
    /// For example, num 50 on a limit of 200 stores 250.
    /// </summary>
    static void doResultParsing_CharacterCount(Hashtable data)
    {
        if (data.ContainsKey("item_id") && (string)data["item_id"] == "I9000005" && data.ContainsKey("num"))
        {
            long num = (long)data["num"];
            int capacity = (int)num + MonoSingleton<UserDataModel>.GetInstance.userItems.GetMaxCharacterCount();
            MonoSingleton<UserDataModel>.GetInstance.userItems.SetMaxCharacterCount(capacity);
        }
    }

    static void doResultParsing_Exp(Hashtable data)
    {

    }

    static void doResultParsing_Continue(Hashtable data)
    {
        if (OnAskedToContinue != null)
        {
            OnAskedToContinue();
        }
    }

    /// <summary>
    /// Entries without effect_type are skipped. The unboxing cast needs a boxed long and throws on
    /// any other type; the value is then narrowed to int for the lookup.
    /// </summary>
    void parseResultArray(ArrayList resultArray)
    {
        for (int i = 0; i < resultArray.Count; i++)
        {
            Hashtable resultData = (Hashtable)resultArray[i];

            if (resultData != null && resultData.ContainsKey("effect_type"))
            {
                long actionType = (long)resultData["effect_type"];
                if (ParsingForShopEffects.ContainsKey((int)actionType))
                {
                    ParsingForShopEffects[(int)actionType](resultData);
                }
            }
        }
    }

    /// <summary>
    /// Every non-null item entry goes to the character-count handler, which ignores items that
    /// don't match.
    /// </summary>
    void parseItemArray(ArrayList itemArray)
    {
        for (int i = 0; i < itemArray.Count; i++)
        {
            Hashtable itemData = (Hashtable)itemArray[i];

            if (itemData != null)
            {
                doResultParsing_CharacterCount(itemData);
            }
        }
    }

    /// <summary>
    /// Closes the YES/NO dialog and sends the purchase again through the same busy guard.
    /// </summary>
    void OnTap_Retry()
    {
        DialogManager.CloseDialog_YESNO();
        OnClick_YES();
    }

    void OnApiResult(string url, int result, object data, Hashtable table)
    {
        if (url == "shop/buy")
        {
            // Cleared before any result check, so the coroutine ends on errors as well as on
            // success.
            IsWaitingForAPI = false;

            // Two specific codes get their own localized messages, and any other nonzero code goes
            // to the generic error helper. On every error path this dialog stays open.
            if (result == 105002)
            {
                DialogManager.OpenDialog_OK(Localization.Get("API_ERROR_STAMINA_ALREADY_FULL"), DialogManager.CloseDialog_OK);
                return;
            }
            else if (result == 104001)
            {
                DialogManager.OpenDialog_OK(Localization.Get("API_ERROR_NOT_ENOUGH_MONEY"), DialogManager.CloseDialog_OK);
                return;
            }
            else if (result != 0)
            {
                GenericApiErrorHelper.CheckError(result);
                return;
            }
            else if (result == 0)
            {
                // A success whose data is null leaves this dialog open with no message.
                Hashtable resultTable = (Hashtable)data;
                if (resultTable != null)
                {
                    ArrayList remainingItem = null;
                    ArrayList resultArray = null;
                    ArrayList itemArray = null;

                    if (resultTable.ContainsKey("remaining_item"))
                    {
                        remainingItem = (ArrayList)resultTable["remaining_item"];
                    }

                    if (resultTable.ContainsKey("result"))
                    {
                        resultArray = (ArrayList)resultTable["result"];
                    }

                    if (resultTable.ContainsKey("item"))
                    {
                        itemArray = (ArrayList)resultTable["item"];
                    }

                    // Applied in this order: remaining items replace the stored item data, then
                    // the effect handlers run, then the character-count increases.
                    if (remainingItem != null)
                    {
                        MonoSingleton<UserDataModel>.GetInstance.userItems.ReplaceData(remainingItem);
                    }

                    if (resultArray != null)
                    {
                        parseResultArray(resultArray);
                    }

                    if (itemArray != null)
                    {
                        parseItemArray(itemArray);
                    }

                    if (ASingleton<UserInfosUIController>.HasInstance())
                    {
                        SimpleSingleton<UserInfosUIController>.GetInstance.Refresh();
                    }

                    DialogManager.CloseDialog_ExpandInventory(); 
                    DialogManager.OpenDialog_OK(Localization.Get("GemConsume_ExpandInventory"), DialogManager.CloseDialog_OK);
                }
            }
        }
    }

    #endregion
}
