/*
 * Exercises IAPProxyController and the popup helpers through Messenger alone: requests and actions
 * go in as "mg_iap..." broadcasts, and the answers come back as other events collected into lists.
 * BillingStore.MarkPaid lets a later purchase succeed, SysUtilsProxy.installedApps decides whether
 * the free edition redirects, and EngineHost.Run drives the popup's close delays.
 */
using System.Collections.Generic;
using Billing;
using UnityEngine;
using Xunit;

public class StoreBridgeTests : EngineTest
{
    /// <summary>
    /// Each "mg_iapActionComplete" is flattened to "action product ok flag", so whole sequences can
    /// be compared at once.
    /// </summary>
    private readonly List<string> completed = new List<string>();

    private IAPProxyController StartController()
    {
        var controller = new GameObject("IAP").AddComponent<IAPProxyController>();
        // One engine step runs before the listener is attached, so the controller is already
        // running when the test starts broadcasting.
        EngineHost.Step(0.1f);
        Messenger.AddListener<IAPAction, string, bool, string>("mg_iapActionComplete",
            (action, product, ok, flag) => completed.Add(action + " " + product + " " + ok + " " + flag));
        return controller;
    }

    [Fact]
    public void The_store_bridge_answers_product_requests_restores_and_purchases()
    {
        StartController();
        var requested = new List<bool>();
        Messenger.AddListener<bool>("mg_iapReqProductComplete", requested.Add);
        // A product request is answered once, with true.
        Messenger.Broadcast("mg_iapReqProduct");
        Assert.Equal(new[] { true }, requested);

        // Restore reports an empty product with forceFlag. A Purchase with an empty id buys the
        // product named by the last create request ("levels"), and PurchasePick names its own
        // product. Unpaid, both purchases report false and unlockAll stays locked.
        Messenger.Broadcast("mg_iapAction", IAPAction.Restore, string.Empty);
        Messenger.Broadcast<string, GameObject>("mg_iapCreateUIView", "levels", null);
        Messenger.Broadcast("mg_iapAction", IAPAction.Purchase, string.Empty);
        Messenger.Broadcast("mg_iapAction", IAPAction.PurchasePick, "unlockAll");
        Assert.Equal(new[] { "Restore  True forceFlag", "Purchase levels False ", "Purchase unlockAll False " }, completed);
        Assert.False(InAppProducts.instance.GetUnlockByID("com.example.game.unlockall"));

        // Marking the store ID as paid makes the next pick succeed and unlocks it in
        // InAppProducts.
        BillingStore.MarkPaid("com.example.game.unlockall");
        Messenger.Broadcast("mg_iapAction", IAPAction.PurchasePick, "unlockAll");
        Assert.Equal("Purchase unlockAll True ", completed[3]);
        Assert.True(InAppProducts.instance.GetUnlockByID("com.example.game.unlockall"));
    }

    [Fact]
    public void The_popup_opens_once_for_the_language_and_closes_after_its_delay()
    {
        StartController();
        var parent = new GameObject("UIRoot");
        var shown = new List<bool>();
        var closing = new List<string>();
        Messenger.AddListener<bool>("mg_iapShowUIView", shown.Add);
        Messenger.AddListener<bool>("mg_iapUIViewBeforeClose", refreshed => closing.Add("before " + refreshed));
        Messenger.AddListener<bool>("mg_iapUIViewAfterClose", refreshed => closing.Add("after " + refreshed));

        // A second create request for the same product answers false and opens no second popup.
        // The popup is named by language, parented to the given object, and sets the view mode to
        // InAppView.
        Messenger.Broadcast("mg_iapCreateUIView", "levels", parent);
        Messenger.Broadcast("mg_iapCreateUIView", "levels", parent);
        Assert.Equal(new[] { true, false }, shown);
        var popup = GameObject.Find("InAppPopup_en");
        Assert.Same(parent.transform, popup.transform.parent);
        Assert.Equal(MageAppUIViewMode.InAppView, AppState.instance.uiViewMode);

        // The before-close event fires within 0.3 of engine time and the after-close event by 0.6.
        // After that the popup is destroyed and the view mode returns to None.
        Messenger.Broadcast("mg_iapCloseUIView", true);
        EngineHost.Run(0.3f);
        Assert.Equal(new[] { "before True" }, closing);
        EngineHost.Run(0.3f);
        Assert.Equal(new[] { "before True", "after True" }, closing);
        Assert.Null(GameObject.Find("InAppPopup_en"));
        Assert.Equal(MageAppUIViewMode.None, AppState.instance.uiViewMode);
    }

    [Fact]
    public void The_free_edition_redirects_to_an_installed_full_version()
    {
        StartController();
        // With the full version installed, the free edition answers false, broadcasts an
        // FVTAction.CreateUIView redirect instead and creates no popup.
        SysUtilsProxy.installedApps.Add("com.example.game");
        var shown = new List<bool>();
        var redirects = new List<FVTAction>();
        Messenger.AddListener<bool>("mg_iapShowUIView", shown.Add);
        Messenger.AddListener<FVTAction>("mg_fvtAction", redirects.Add);

        Messenger.Broadcast<string, GameObject>("mg_iapCreateUIView", "levels", null);
        Assert.Equal(new[] { false }, shown);
        Assert.Equal(new[] { FVTAction.CreateUIView }, redirects);
        Assert.Null(GameObject.Find("InAppPopup_en"));
    }

    /// <summary>
    /// The object starts inactive so productId is already set when SetActive(true) enables the
    /// component.
    /// </summary>
    private List<string> AutoPurchase(string productId)
    {
        var commands = new List<string>();
        Messenger.AddListener<IAPAction, string>("mg_iapUICommand", (action, id) => commands.Add(action + " " + id));
        var popup = new GameObject("Popup");
        popup.SetActive(false);
        popup.AddComponent<IAPUIAutoPurchase>().productId = productId;
        popup.SetActive(true);
        return commands;
    }

    [Fact]
    public void Auto_purchase_commands_once_for_a_locked_product_and_closes_after_its_purchase()
    {
        var commands = AutoPurchase("levels");
        // Only a can-execute list containing Purchase sends a command, and repeating it sends
        // nothing more.
        Messenger.Broadcast("mg_iapUICmdCanExecute", new List<IAPAction> { IAPAction.Restore }, true);
        Messenger.Broadcast("mg_iapUICmdCanExecute", new List<IAPAction> { IAPAction.Purchase }, true);
        Messenger.Broadcast("mg_iapUICmdCanExecute", new List<IAPAction> { IAPAction.Purchase }, true);
        Assert.Equal(new[] { "Purchase levels" }, commands);

        // A completion for another product is ignored. A completion for levels, even a failed one,
        // leads to a Close command between 0.5 and 1.2 after it.
        Messenger.Broadcast("mg_iapUIPurchaseComplete", "other", true);
        EngineHost.Run(1.5f);
        Assert.Single(commands);
        Messenger.Broadcast("mg_iapUIPurchaseComplete", "levels", false);
        EngineHost.Run(0.5f);
        Assert.Single(commands);
        EngineHost.Run(0.7f);
        Assert.Equal(new[] { "Purchase levels", "Close " }, commands);
    }

    [Fact]
    public void Auto_purchase_closes_an_unlocked_product_after_three_seconds()
    {
        // A product that is already unlocked gets no purchase command, and Close follows between
        // 2.5 and 3.2 after the can-execute event.
        var commands = AutoPurchase("starter");
        Messenger.Broadcast("mg_iapUICmdCanExecute", new List<IAPAction> { IAPAction.Purchase }, true);
        EngineHost.Run(2.5f);
        Assert.Empty(commands);
        EngineHost.Run(0.7f);
        Assert.Equal(new[] { "Close " }, commands);
    }
}
