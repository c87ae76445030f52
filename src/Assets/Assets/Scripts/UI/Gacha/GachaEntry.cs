/*
 * A list entry for one gacha. OnInit writes its name, shows one button per priced tier, wires the
 * rate button and starts the banner. The two price-button handlers raise OnTapPrice with index 0
 * or 1 for whoever subscribed. Draw counts and prices come from GachaMenu's helpers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Models;

public class GachaEntry : ADataEntry<GachaInfoModel> {
    [System.Serializable]
    public class PriceEntryElement
    {
        public Button PriceEntryButton;
        public Text PriceEntryText;
    }

    /// <summary>
    /// Set from banner_id in OnInit when the Frame child has a BannerController.
    /// </summary>
    public int BannerId
    {
        get
        {
            return bannerId;
        }
        set
        {
            bannerId = value;
        }
    }

    public event Action<GachaEntry, int> OnTapPrice;

    public Text GachaNameText;
    public PriceEntryElement[] PriceEntryElements;
    public Button RateButton;
    private int bannerId;

    /// <summary>
    /// Also drops OnTapPrice handlers, so subscribers added earlier stop receiving taps.
    /// </summary>
    public override void ClearEvents() {
        base.ClearEvents();
        OnTapPrice = null;
    }

    /// <summary>
    /// Tier 0 is shown whenever it is priced, while later tiers are shown only when they draw more
    /// than one, so a 1-draw tier at index 1 is hidden and a 10-draw tier is shown. The localized
    /// template takes the draw count, the price and the item name.
    /// </summary>
    private void initPriceButtonEntry(int index, int drawCount, int consumeNum, string itemName)
    {
        if (index == 0 || ((index > 0) && (drawCount > 1)))
        {
            this.PriceEntryElements[index].PriceEntryText.text = string.Format(Localization.Get("Gacha_Button_Price"), drawCount, consumeNum, itemName);
            this.PriceEntryElements[index].PriceEntryButton.gameObject.SetActive(true);
        }
        else
        {
            this.PriceEntryElements[index].PriceEntryButton.gameObject.SetActive(false);
        }
    }

    private void initPriceButton(GachaInfoModel gachaData, int priceIndex)
    {
        var drawCount = GachaMenu.GetGachaDrawCount(gachaData, priceIndex);
        var consumeNum = GachaMenu.GetGachaPrice(gachaData, priceIndex);

        // A tier whose draw count or price is zero or negative is hidden.
        if (drawCount > 0 && consumeNum > 0)
        {
            this.initPriceButtonEntry(priceIndex, GachaMenu.GetGachaDrawCount(gachaData, priceIndex), GachaMenu.GetGachaPrice(gachaData, priceIndex), gachaData.consume_item_name);
        }
        else
        {
            this.PriceEntryElements[priceIndex].PriceEntryButton.gameObject.SetActive(false);
        }
    }

    protected  override void OnInit(GachaInfoModel gachaData)
    {
        if (gachaData.GachaType == GachaInfoModel.GachaTypes.Free)
        {
            // The rate button is only ever hidden here; OnInit has no path that shows it again.
            this.RateButton.gameObject.SetActive(false);
        }

        this.GachaNameText.text = gachaData.name;

        // Entries with max_auto_count above 0 fill tiers 0 and 1 only; otherwise every price_list
        // index is filled, so PriceEntryElements must be at least as long as price_list.
        if (gachaData.max_auto_count > 0) // Daily Gacha 
        {
            this.initPriceButton(gachaData, 0);
            this.initPriceButton(gachaData, 1);
        }
        else
        {
            for (var i = 0; i < gachaData.price_list.Count; i++)
            {
                this.initPriceButton(gachaData, i);
            }
        }

        // Looked up by absolute hierarchy path on each call; the listener is built by
        // OpenGachaRate for this gacha_id.
        PortalController PortalController = GameObject.Find("/Canvas/PortalController").GetComponent<PortalController>();
        this.RateButton.onClick.AddListener(PortalController.OpenGachaRate(gachaData.gacha_id));
        this.RateButton.transform.FindChild("Text").GetComponent<Text>().text = Localization.Get("Help_WebviewTitle_RATE");

        // BannerId is assigned before the banner is enabled and initialized.
        BannerController bannerController = this.transform.FindChild("Frame").GetComponent<BannerController>();
        if (bannerController != null)
        {
            this.BannerId = gachaData.banner_id;
            bannerController.enabled = true;
            bannerController.Init();
        }
    }

    public void RefreshPriceButton()
    {
        // Branches on the Free type, whereas OnInit branches on max_auto_count.
        if (this.EntryData.GachaType == GachaInfoModel.GachaTypes.Free)
        {
            this.initPriceButton(this.EntryData, 0);
            this.initPriceButton(this.EntryData, 1);
        }
        else
        {
            for (var i = 0; i < this.EntryData.price_list.Count; i++)
            {
                this.initPriceButton(this.EntryData, i);
            }
        }
    }

    public void OnTap_PriceEntry_0()
    {
        if (OnTapPrice != null)
        {
            OnTapPrice(this, 0);
        }
    }

    public void OnTap_PriceEntry_1()
    {
        if (OnTapPrice != null)
        {
            OnTapPrice(this, 1);
        }
    }
}
