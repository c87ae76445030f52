/*
 * Tests the real-money gem shop and the gem-spending dialogs, against the server state and the
 * store plugin's events. OpenShopMenu reaches the portal, taps the shop tab and runs thirty frames
 * for the transition. TapOK waits up to 300 frames for the OK dialog to show a localized message,
 * taps it and allows forty frames for it to close. The bar's currency is I9000001 plus I9000002,
 * so each spend or purchase is checked both in the server items and on the bar.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Models;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>J20 gem shop (real money), J21 spending gems.</summary>
public class ShopTests : GameTest
{
    static DialogManager Dialogs { get { return DialogManager.GetInstance; } }

    /// <summary>
    /// Returns num of the first server item whose item_id matches; First throws when no item has
    /// that id.
    /// </summary>
    long ServerItem(string id)
    {
        return (long)((JsonArray)Server.State["items"]).First(i => (string)i["item_id"] == id)["num"];
    }

    static ShopMenu OpenShopMenu()
    {
        ReachPortal().OnTap_Shop();
        EngineLoop.Run(30);
        return Find<ShopMenu>();
    }

    /// <summary>Runs until the OK dialog shows that message, then taps its button.</summary>
    static void TapOK(string key)
    {
        // Checking the text as well as IsOpen keeps an OK dialog still showing an earlier message
        // from satisfying the wait.
        RunUntil(() => Dialogs.OKController.IsOpen && Dialogs.OKController.Content.text == Localization.Get(key), 300);
        Dialogs.OKController.OnTap_Button();
        EngineLoop.Run(40);
    }

    [Fact]
    public void J20_AgeAsked_MinorSeesCappedList_UnpaidPurchaseGivesNoGems_CompletedOneCreditsThem()
    {
        var shopMenu = OpenShopMenu();
        var bar = Find<UserInfosUIController>();
        shopMenu.OnTap_Gem();
        EngineLoop.Run(5);
        // The age question is asked before any shop opens.
        Assert.True(Dialogs.VerifyAgeController.IsOpen);

        Dialogs.VerifyAgeController.OnTap_Under15();
        RunUntil(() => Dialogs.YESNOController.IsOpen);
        Assert.Equal(string.Format(Localization.Get("GemConsume_Confirm"), 5000), Dialogs.YESNOController.Content.text);
        Dialogs.YESNOController.OnTap_YES();
        var shop = Dialogs.ShopController;
        RunUntil(() => shop.IsInitialized && !Dialogs.LoadingController.IsOpen);
        var entries = shop.EntryHolder.GetComponentsInChildren<GemShopEntry>();
        // Under the 5000 cap, only the two products at 120 and 1000 are listed.
        Assert.Equal(new[] { "JPY 120", "JPY 1000" }, entries.Select(e => e.Price.text));
        Assert.Equal("Gems 10 (+1 free)", entries[1].Total.text);

        // Tapping starts a purchase that stays pending: the server is unchanged, nothing is
        // recorded, and the bar shows 800, that is 300 plus 500.
        entries[1].OnTap();
        EngineLoop.Run(90);
        Assert.True(IAPStore.GetInstance.IsPurchasing);
        Assert.Equal(300, ServerItem("I9000001"));
        Assert.Empty((JsonArray)Server.State["purchases"]);
        Assert.Equal("800", bar.Currency.text);

        // Completing the purchase adds 10 to I9000001 and 1 free to I9000002, records the 1000
        // price, and the bar reaches 811.
        Assert.True(SoomlaStore.CompletePendingPurchase());
        TapOK("SHOP_MESSAGE_PURCHASE_SUCCESS");
        Assert.Equal(310, ServerItem("I9000001"));
        Assert.Equal(501, ServerItem("I9000002"));
        Assert.Equal(1000, (long)Server.State["purchases"][0]["price"]);
        Assert.Equal("811", bar.Currency.text);
    }

    [Fact]
    public void J20_CapIsWhatTheAgeAllowsLessThisMonthsSpending_StoreErrorsShowTheirMessages()
    {
        var shopMenu = OpenShopMenu();
        ((JsonArray)Server.State["purchases"]).Add(new JsonObject { ["product_id"] = "x", ["price"] = 15000, ["date"] = Server.NowString });
        var age = UserDataModel.GetInstance.PurchageAgeInfo;
        // Reads the prices of the market items the store built, to see which products passed the
        // cap.
        Func<double[]> built = () => IAPStore.GetInstance.IAPStoreAssets.GeneratedMarketItems.Select(m => m.Price).ToArray();

        // 16 to 19: 20000 a month, 15000 spent, so the products under 5000
        shopMenu.OnTap_Gem();
        EngineLoop.Run(5);
        Dialogs.VerifyAgeController.OnTap_Under19();
        RunUntil(() => Dialogs.YESNOController.IsOpen);
        Assert.Equal(string.Format(Localization.Get("GemConsume_Confirm"), 5000), Dialogs.YESNOController.Content.text);
        Dialogs.YESNOController.OnTap_YES();
        RunUntil(() => Dialogs.ShopController.IsInitialized && !Dialogs.LoadingController.IsOpen);
        // 20000 less the 15000 already spent leaves 5000, so only the 120 and 1000 products are
        // built.
        Assert.Equal(new[] { 120.0, 1000.0 }, built());

        // Each store error event maps to its own localized OK message, which must be tapped away
        // before the next event.
        StoreEvents.OnUnexpectedStoreError(1);
        TapOK("ERROR_SOOMLA_CHECK_TIMEOUT");
        StoreEvents.OnBillingNotSupported();
        TapOK("ERROR_SOOMLA_BILLING_NOT_SUPPORTED");
        Dialogs.ShopController.OnTap_Exit();
        EngineLoop.Run(40);

        // under 16 (asked again in a new session): 5000 a month, already spent: the limit, no shop
        age.age_type = PurchageAgeInfoModel.PurchaseAgeType.PurchaseAgeTypeNon;
        // With the age type reset, the shop asks the age again.
        shopMenu.OnTap_Gem();
        EngineLoop.Run(5);
        Dialogs.VerifyAgeController.OnTap_Under15();
        // Under 16 the cap is 5000, and the 15000 already spent is more than that, so the limit
        // message shows and the shop stays closed.
        TapOK("GemConsume_Limit");
        Assert.False(Dialogs.ShopController.IsOpen);

        // 20 or over: no consent question, no cap
        age.age_type = PurchageAgeInfoModel.PurchaseAgeType.PurchaseAgeTypeNon;
        shopMenu.OnTap_Gem();
        EngineLoop.Run(5);
        Dialogs.VerifyAgeController.OnTap_Over20();
        // The wait on three products shows the shop was built without a cap, and no consent
        // question was opened.
        RunUntil(() => built().Length == 3);
        Assert.False(Dialogs.YESNOController.IsOpen);
    }

    [Fact]
    public void J21_GemsRecoverStamina_ExpandTheBox_BuyAContinue()
    {
        var shopMenu = OpenShopMenu();
        var bar = Find<UserInfosUIController>();
        var user = UserDataModel.GetInstance;

        shopMenu.OnTap_StaminaRecovery();
        EngineLoop.Run(5);
        var consume = Dialogs.GemConsumeController;
        // Healing stamina costs 10: the server's I9000001 goes from 300 to 290, the bar shows 790,
        // and the client's stamina equals the server's at its maximum.
        Assert.Equal(string.Format(Localization.Get("GemConsume_Text_StaminaHeal"), 10), consume.ConsumeText.text);
        Assert.Equal("800", consume.CurrentGemCountText.text);
        consume.OnClick_YES();
        TapOK("GemConsume_Stamina");
        Assert.Equal((long)Server.State["user"]["action_point"], user.UserInfo.action_point);
        Assert.True(user.UserInfo.IsActionPointMax());
        Assert.Equal(290, ServerItem("I9000001"));
        Assert.Equal("790", bar.Currency.text);

        shopMenu.OnTap_CharacterExpand();
        EngineLoop.Run(5);
        var expand = Dialogs.ExpandInventoryController;
        // Expanding the box costs 10 more and raises it from 50 to 55, both on the server's
        // I9000005 and in the client's maximum.
        Assert.Equal("50", expand.ConsumeTextNowCount.text);
        Assert.Equal("55", expand.ConsumeTextAfterCount.text);
        expand.OnClick_YES();
        TapOK("GemConsume_ExpandInventory");
        Assert.Equal(55, user.userItems.GetMaxCharacterCount());
        Assert.Equal(55, ServerItem("I9000005"));
        Assert.Equal("780", bar.Currency.text);

        // the battle listens for the continue (its scene is another job's): shop 3 charged, the battle asked to go on
        bool asked = false;
        Action onAsked = () => asked = true;
        // The handler is added before the dialog opens and removed after the wait, so it cannot
        // fire in later tests.
        DialogGemConsumeController.OnAskedToContinue += onAsked;
        DialogManager.OpenDialog_GemConsume(DialogGemConsumeController.ConsumeGemModes.Continue);
        consume.OnClick_YES();
        RunUntil(() => asked, 300);
        DialogGemConsumeController.OnAskedToContinue -= onAsked;
        // The continue also costs 10, leaving 270 on the server and 770 on the bar.
        Assert.Equal(270, ServerItem("I9000001"));
        Assert.Equal("770", bar.Currency.text);
    }

    [Fact]
    public void J21_StaminaFullRefused_TooFewGemsLeadToTheShop()
    {
        var shopMenu = OpenShopMenu();
        // DeepClone is needed because a System.Text.Json node can have only one parent; assigning
        // the same node again would throw.
        Server.State["user"]["action_point"] = Server.State["user"]["max_action_point"].DeepClone();
        shopMenu.OnTap_StaminaRecovery();
        EngineLoop.Run(5);
        Dialogs.GemConsumeController.OnClick_YES();
        // The server refuses the full-stamina heal, so no gems are spent; NO then closes the
        // consume dialog.
        TapOK("API_ERROR_STAMINA_ALREADY_FULL");
        Assert.Equal(300, ServerItem("I9000001"));
        Dialogs.GemConsumeController.OnClick_NO();

        // Sets both gem items to 4, a total of 8, fewer than the expansion needs.
        foreach (var gem in new[] { "I9000001", "I9000002" })
            ((JsonArray)Server.State["items"]).First(i => (string)i["item_id"] == gem)["num"] = 4;
        shopMenu.OnTap_CharacterExpand();
        EngineLoop.Run(5);
        Dialogs.ExpandInventoryController.OnClick_YES();
        // The refused expansion leaves the box at 50 on both server and client.
        TapOK("API_ERROR_NOT_ENOUGH_MONEY");
        Assert.Equal(50, ServerItem("I9000005"));
        Assert.Equal(50, UserDataModel.GetInstance.userItems.GetMaxCharacterCount());

        // Add Gems leads into the real-money shop, which starts with the age question.
        Dialogs.ExpandInventoryController.OnTap_AddGems();
        EngineLoop.Run(5);
        Assert.True(Dialogs.VerifyAgeController.IsOpen);
    }
}
