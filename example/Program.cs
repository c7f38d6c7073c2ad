/*
 * Runs the cross promotion and in-app purchase scripts end to end, on Android settings and in a
 * throwaway data folder. Main subscribes printers to the Messenger replies and prints what
 * AppSettings and InAppProducts hold. It then broadcasts the game's requests and steps EngineHost
 * frames so the replies can arrive. Two handlers close the loop: a purchase answer goes back to
 * the popup, and a popup command becomes either a store action or a close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RENNOVIA.RemoteAssets;
using RENNOVIA.Services.CrossPromotion;
using UnityEngine;

/// <summary>
/// Does the host's part that Unity plays for these scripts: it sets the data folder and the
/// platform, puts the components on GameObjects as a scene would, sends the calls that the
/// game's own scripts send, and steps frames until the answers have come.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Application.platform = RuntimePlatform.Android;
        // A new folder on each run means MgLocalPrefs finds no saved file and starts empty. Main
        // deletes the folder, with everything in it, when it ends.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "example-" + Guid.NewGuid().ToString("N"));
        // Bundles are fetched from contentUri plus "/" plus the bundle name, so this points them
        // at the content folder next to the program. GetInstance also loads AppSettings here,
        // because that is where the field's default comes from.
        CrossBundleManager.GetInstance().contentUri = "file://" + Path.Combine(AppContext.BaseDirectory, "content");

        Messenger.AddListener<bool>("mg_iapReqProductComplete", ok => Print("store", "product data request answered: initialised " + ok));
        Messenger.AddListener<IAPAction, string, bool, string>("mg_iapActionComplete", OnActionComplete);
        Messenger.AddListener<bool>("mg_iapShowUIView", shown => Print("popup", "shown " + shown));
        Messenger.AddListener<bool>("mg_iapUIViewBeforeClose", refreshed => Print("popup", "closing"));
        // Finding the popup by name shows whether closing the view also removed its GameObject.
        Messenger.AddListener<bool>("mg_iapUIViewAfterClose", refreshed => Print("popup", "closed, popup left: " + (GameObject.Find("InAppPopup_en") != null)));
        Messenger.AddListener<IAPAction, string>("mg_iapUICommand", OnUICommand);

        var iap = new GameObject("IAPProxyController").AddComponent<IAPProxyController>();
        var crossPromo = new GameObject("CrossPromotion");
        crossPromo.AddComponent<CrossManager>();
        var iconSequence = crossPromo.AddComponent<CrossLoadingSequence>();
        var inappBanner = crossPromo.AddComponent<CrossInAppBannerLoader>();
        // Moving from ML_ANY to en raises AppLanguageChanged for any handler already subscribed,
        // and the popup is later looked up under the en suffix.
        AppState.instance.currentLang = MageAppUILang.en;

        var app = AppSettings.instance;
        var info = app.appInfo;
        Print("settings", "loaded " + AppSettings.assetFullName + ": '" + info.productName + "', edition " + info.activeAppType);
        Print("identity", "app id " + info.appId + ", full version " + info.fullVersionAppId + " at " + info.GetFullVersionUri() +
            ", version " + info.bundleVersion + ", bundle code " + info.assetBundleCode + ", track full version " + info.trackFullVersion);
        // supportedLang maps each language to a flag, and only languages flagged true are listed.
        Print("languages", "supported " + string.Join(",", app.ui.supportedLang.Where(lang => lang.Value).Select(lang => lang.Key)) +
            ", default " + app.ui.defaultLangStr + ", click sound " + app.ui.uriClick);
        Print("promo", "log " + app.promo.logCP + ", new language delay " + app.promo.loadNewLangDelay + " s, unload delay " + app.promo.unloadUnusedPromoDelay + " s");
        Print("push", "wait " + app.pns.timeWaitPushInit + " s, enabled " + app.pns.enabled);

        var products = InAppProducts.instance;
        Print("catalogue", string.Join("; ", products.GetInAppProducts().Select(p => p.productName + " " + p.bundle + " " + products.GetLocalizedPrice(p.productName))));
        Print("unlock", "starter " + products.GetUnlock("starter") + ", levels " + products.GetUnlock("levels") +
            ", levels by id " + products.GetUnlockByID(products.GetInAppProductID("levels")));
        products.SendRestoreEvents();

        // The remote dashboard names the regional tier; the store plugin reports the country.
        RemoteSettings.values["googlePlay_iap_levels_IN"] = "com.example.game.levels.regional";
        iap.ReceiveMageIAPMetaInfo("mg@in");
        Print("country", "code " + products.CountryCode + ": levels is " + products.GetInAppProductID("levels") + " at " + products.GetLocalizedPrice("levels"));

        EngineHost.Step(0.1f);
        Messenger.Broadcast("mg_iapReqProduct");
        Messenger.Broadcast("mg_iapAction", IAPAction.Restore, string.Empty);

        Messenger.Broadcast("mg_iapCreateUIView", "levels", new GameObject("UIRoot"));
        var popup = GameObject.Find("InAppPopup_en");
        // The popup is switched off while the component is added, because Unity holds back Awake
        // and OnEnable on an inactive object. That way productId is set before they run when the
        // popup is reactivated.
        popup.SetActive(false);
        popup.AddComponent<IAPUIAutoPurchase>().productId = "levels";
        popup.SetActive(true);
        Messenger.Broadcast("mg_iapUICmdCanExecute", new List<IAPAction> { IAPAction.Purchase }, true);
        EngineHost.Run(2f);

        inappBanner.Run("levels");
        EngineHost.Run(1.5f);
        var banner = inappBanner.RequestBanner();
        Print("banner", "shown: " + banner.gameObject.name);
        UnityEngine.Object.Destroy(banner.gameObject);
        EngineHost.Run(1.5f);
        // ShowInAppBanner names the copy after its original, so a failed Find on that name means
        // neither the copy nor the original remains.
        Print("banner", "closed, originals released: " + (GameObject.Find(banner.gameObject.name) == null));

        var icons = new List<PromoIconOriginal>();
        iconSequence.DownloadedIconEvent += icons.Add;
        iconSequence.RunDownloader(MageAppUILang.en, 2);
        EngineHost.Run(2f);
        // Each icon is printed with the app tag of the banner assigned to it.
        Print("icons", string.Join(", ", icons.Select(icon => "icon of " + icon.appTag + " with banner of " + icon.banner.appTag)));

        Directory.Delete(Application.persistentDataPath, true);
    }

    private static void OnActionComplete(IAPAction action, string productName, bool success, string flag)
    {
        Print("store", action + " '" + productName + "' answered: success " + success + ", flag '" + flag + "'");
        // Only purchase answers go back to the popup, as mg_iapUIPurchaseComplete with the product
        // and result; restore answers are only printed.
        if (action == IAPAction.Purchase)
        {
            Messenger.Broadcast("mg_iapUIPurchaseComplete", productName, success);
        }
    }

    // The popup's own script: a command becomes a store action, and Close closes the view.
    private static void OnUICommand(IAPAction action, string productId)
    {
        Print("popup", "command " + action + " " + productId);
        // Close is the one command that does not reach the store: it closes the view, passing
        // false. Every other action goes back out as mg_iapAction.
        if (action == IAPAction.Close)
        {
            Messenger.Broadcast("mg_iapCloseUIView", false);
        }
        else
        {
            Messenger.Broadcast("mg_iapAction", action, productId);
        }
    }

    private static void Print(string topic, string text)
    {
        Console.WriteLine("[" + topic + "] " + text);
    }
}
