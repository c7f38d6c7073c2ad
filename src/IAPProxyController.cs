/*
 * Connects the game's Messenger events to BillingStore and to the InAppProducts catalogue. DoAwake
 * subscribes the product-data, popup-create, popup-close and action events, and DoDestroy removes
 * them again. Start then passes every non-free product's bundles to the store. OnAction routes a
 * purchase through DoPurchase, which calls BillingStore.Purchase, records a paid bundle and
 * broadcasts the result, with a flag blocking overlapping purchases. The popup is created from a
 * language-specific prefab, adds its mode bits to AppState.uiViewMode, and on close is released
 * only after a configured delay, with before-close and after-close broadcasts around it.
 */
using System.Collections.Generic;
using Billing;
using RENNOVIA.Services.IAP;
using UnityEngine;

/// <summary>
/// Store bridge singleton: hands the catalogue to the store, purchases and restores through it,
/// and runs the in-app popup's lifecycle.
/// </summary>
public class IAPProxyController : GlobalSingletonBehaviour<IAPProxyController>
{
    #region private variables

    /// <summary>
    /// Set at the start of DoPurchase and cleared by ResetState, which runs at the end of
    /// DoPurchase, in DoAwake and in RealaseInAppUIView; while it is true, further DoPurchase calls
    /// return at once.
    /// </summary>
    private bool __purchaseInProcess;

    private bool __requestUpdatePurchase = true;

    /// <summary>
    /// Product the open popup was created for; IAPAction.Purchase buys this name, while
    /// PurchasePick buys the id passed with the action.
    /// </summary>
    private string __activeProductName = string.Empty;

    private bool _useValidation;

    private MgLocalPrefs _localPrefs;

    private const string _useValidationKey = "IAPProxyController_useValidation";

    /// <summary>
    /// Local prefs key under which ReceiveMageIAPMetaInfo stores the country code as the enum's int
    /// value.
    /// </summary>
    private const string _lastCountryCodeKey = "IAPProxyController_lastCountryCode";


    /// <summary>
    /// Kept so DoDestroy can unsubscribe the same delegate instance it added.
    /// </summary>
    private RemoteSettings.UpdatedEventHandler remoteUpdateHandler;

    /// <summary>
    /// Mode bits this popup added to AppState.uiViewMode; None means no popup is open, and
    /// RealaseInAppUIView clears exactly these bits.
    /// </summary>
    private MageAppUIViewMode _iapUIViewMode;

    private GameObject _iapUIViewInstance;

    /// <summary>
    /// True from the moment a close starts until the delayed release finishes, so a second close
    /// request in between is dropped.
    /// </summary>
    private bool __isclosing;

    #endregion

    #region private properties

    /// <summary>
    /// Resolved lazily from MgLocalPrefs.instance on first use and cached afterwards.
    /// </summary>
    private MgLocalPrefs localPrefs
    {
        get
        {
            if (_localPrefs == null) { _localPrefs = MgLocalPrefs.instance; }
            return _localPrefs;
        }
    }

    #endregion

    #region public properties

    /// <summary>
    /// True once the store has taken the catalogue, which Start hands it.
    /// </summary>
    public bool IsInitialized { get { return BillingStore.IsInitialized; } }

    #endregion

    #region public methods

    /// <summary>
    /// Flattens every tier bundle of every product, not only the current tier, into one list for
    /// the store; for example, products with tiers [a, b] and [c] give [a, b, c].
    /// </summary>
    public void Initialize(List<IAPProduct> products, string store_name = null)
    {
        var bundles = new List<string>();
        foreach (var product in products) { bundles.AddRange(product.GetAllBundles()); }
        BillingStore.Initialize(bundles);
    }

    /// <summary>
    /// Does not call the store: it only broadcasts a Restore completion with success true and
    /// "forceFlag", and only when the event table has an entry for mg_iapActionComplete.
    /// </summary>
    public void RestoreProducts()
    {
        if (Messenger.eventTable.ContainsKey("mg_iapActionComplete")) {
            Messenger.Broadcast("mg_iapActionComplete",
                                IAPAction.Restore, string.Empty, true, "forceFlag");
        }
    }

    /// <summary>
    /// Buys the product's current bundle; a paid answer is recorded, and either answer is
    /// reported as mg_iapActionComplete. Ignored while another purchase is in process.
    /// </summary>
    public void DoPurchase(string productName)
    {
        if (__purchaseInProcess) { return; }
        __purchaseInProcess = true;

        // The name resolves to the product's current tier bundle; an unknown or empty name gives
        // an empty string, which is still passed to Purchase.
        var bundle = InAppProducts.instance.GetInAppProductID(productName);
        bool paid = BillingStore.Purchase(bundle);
        // A paid result marks the bundle bought in the catalogue, which also writes that tier to
        // the local cache.
        if (paid) { InAppProducts.instance.SetBundleAsBought(bundle); }

        if (Messenger.eventTable.ContainsKey("mg_iapActionComplete")) {
            Messenger.Broadcast("mg_iapActionComplete",
                                IAPAction.Purchase, productName, paid, string.Empty);
        }
        // Clears the guard so the next purchase request is accepted.
        ResetState();
    }

    #endregion

    #region privates

    /// <summary>
    /// Answers mg_iapReqProduct with whether the store has taken the catalogue.
    /// </summary>
    private void OnRequestProductData()
    {
        Messenger.Broadcast("mg_iapReqProductComplete", IsInitialized);
    }

    #region UIView

    /// <summary>
    /// Reports through mg_iapShowUIView whether a popup was made; the result is false when the full
    /// app is already installed, a popup is already open, or the prefab is missing.
    /// </summary>
    private void OnCreateUIView(string activeProductName, GameObject parentUIView)
    {
        bool isCreated = false;
        if(CreateInAppUIView(activeProductName, parentUIView)){
            __activeProductName = activeProductName;
            isCreated = true;
        }

        Messenger.Broadcast<bool>("mg_iapShowUIView", isCreated);
    }

    private void OnCloseUIView(bool refreshBoughtProducts)
    {
        CloseInAppUIView(refreshBoughtProducts);
    }

    /// <summary>
    /// Restore and the two purchase actions are handled; any other action value is ignored.
    /// </summary>
    public void OnAction(IAPAction cmd, string productId)
    {
        switch (cmd)
        {
            case IAPAction.Restore: RestoreProducts(); break;          
            case IAPAction.Purchase: DoPurchase(__activeProductName); break;
            case IAPAction.PurchasePick: DoPurchase(productId); break;
        }
    }

    private void ResetState() { __purchaseInProcess = false; }

    #endregion
    #endregion

    #region life cycle
    protected override void DoAwake()
    {
        base.DoAwake();

        // Starts with the purchase guard cleared.
        ResetState();

        // IAP
        Messenger.AddListener("mg_iapReqProduct", OnRequestProductData);

        // IAPUI
        Messenger.AddListener<string, GameObject>("mg_iapCreateUIView", OnCreateUIView);
        Messenger.AddListener<bool>("mg_iapCloseUIView", OnCloseUIView);
        Messenger.AddListener<IAPAction, string>("mg_iapAction", OnAction);

        // Runs the remote-settings handler once now, then again on every RemoteSettings update.
        HandleRemoteUpdate();

        remoteUpdateHandler = new RemoteSettings.UpdatedEventHandler(HandleRemoteUpdate);
        RemoteSettings.Updated += remoteUpdateHandler;
    }

    protected override void DoDestroy()
    {
        if (remoteUpdateHandler != null) { RemoteSettings.Updated -= remoteUpdateHandler; }

        // IAP
        if (Messenger.eventTable.ContainsKey("mg_iapReqProduct"))
        {
            // Each removal is guarded by ContainsKey, so it runs only while the event table still
            // has that entry.
            Messenger.RemoveListener("mg_iapReqProduct", OnRequestProductData);
        }

        // IAPUI
        if (Messenger.eventTable.ContainsKey("mg_iapCreateUIView"))
        {
            Messenger.RemoveListener<string, GameObject>("mg_iapCreateUIView", OnCreateUIView);
        }

        if (Messenger.eventTable.ContainsKey("mg_iapCloseUIView"))
        {
            Messenger.RemoveListener<bool>("mg_iapCloseUIView", OnCloseUIView);
        }

        if (Messenger.eventTable.ContainsKey("mg_iapAction"))
        {
            Messenger.RemoveListener<IAPAction, string>("mg_iapAction", OnAction);
        }

        base.DoDestroy();
    }
    #endregion

    #region handlers

    private void HandleRemoteUpdate()
    {
    }

    #endregion

    #region MageIAP Plugin

    /// <summary>
    /// Splits on '_' and '@', drops empty pieces and returns the second piece; for example "x_us"
    /// gives ["x", "us"] and returns "us", while input with fewer than two pieces returns an empty
    /// string.
    /// </summary>
    private string IAPMetaInfoToCodeCountry(string info)
    {
        //mg@iap@in
        char[] delimiters = { '_', '@' };
        var strValues = info.Split(delimiters, System.StringSplitOptions.RemoveEmptyEntries);
        if (strValues != null && strValues.Length >= 2) { return strValues[1]; }

        return string.Empty;
    }

    /// <summary>
    /// Null or empty info is ignored, as is info without a country piece; otherwise the parsed
    /// country is applied to the catalogue and saved.
    /// </summary>
    public void ReceiveMageIAPMetaInfo(string info)
    {
        if (!string.IsNullOrEmpty(info))
        {
            var countryString = IAPMetaInfoToCodeCountry(info);
            DebugUILog("IAPProxyController: Received IAP info:", info, "  Country: ", countryString);
            if (string.IsNullOrEmpty(countryString))
            {
                DebugUILog("IAPProxyController: ReceiveMageIAPMetaInfo: county string is empty.");
                return;
            }
            // The parsed text is converted to the enum with UN as the fallback; the setter
            // re-selects product tiers only when the code changes.
            InAppProducts.instance.CountryCode = countryString.
                ConvertToEnum<MageAppCountryCode>(MageAppCountryCode.UN);

            // The code is stored as its int value and saved with a synced flush.
            localPrefs.SetInt(_lastCountryCodeKey, (int)InAppProducts.instance.CountryCode);
            localPrefs.Save(synced: true);
            DebugUILog("IAPProxyController: Saved Country Code:", InAppProducts.instance.CountryCode.ToString());
        }
    }
    #endregion

    #region MonoBehaviour

    /// <summary>
    /// Start runs after Awake, so the messenger listeners are already in place when the store
    /// receives the non-free catalogue.
    /// </summary>
    private void Start()
    {
        Initialize(InAppProducts.instance.GetInAppProducts());
    }
    #endregion

    #region UIView

    /// <summary>
    ///  Return flag inner app purchase show
    /// </summary>
    public MageAppUIViewMode iapUIViewMode { get { return _iapUIViewMode; } }

    /// <summary>
    /// Run popup window with window paid application
    /// </summary>
    private bool CreateInAppUIView(string productId, GameObject parentUIView)
    {
        // In a free app whose full version is installed, the full-version flow is asked to show
        // its own view instead, and no IAP popup is made.
        AppSettings app = AppSettings.instance;

        if (app.appInfo.activeAppType == MageAppType.free) {
            if (SysUtilsProxy.AppIsInstalled(app.appInfo.GetFullVersionAppUrl()))
            {
                Messenger.Broadcast<FVTAction>("mg_fvtAction", FVTAction.CreateUIView);
                return false;
            }
        }

        // Only one popup at a time: an existing instance or a non-None mode refuses a new one
        // without changing any state.
        if (_iapUIViewInstance != null || _iapUIViewMode != MageAppUIViewMode.None) { return false; }
        
        var dict = AppSettings.instance.iap.uriPrefabs;
        // The prefab path is looked up by the current language, with the UI default language
        // passed as the fallback key.
        var uri = dict.SafeGetByDefKey(GlobalSingletonBehaviour<AppState>.instance.currentLang, 
                                       AppSettings.instance.ui.defaultLang);
        var prefab = Resources.Load(uri) as GameObject;
        // A missing resource returns false before any field or AppState bit is touched.
        if (prefab == null) { return false; }
        _iapUIViewInstance = (GameObject)Instantiate(prefab);
        _iapUIViewMode = AppSettings.instance.iap.uiViewMode;
        // ORs the popup's bits into AppState; RealaseInAppUIView removes the same bits.
        GlobalSingletonBehaviour<AppState>.instance.uiViewMode |= _iapUIViewMode;
        _iapUIViewInstance.name = prefab.name;
        // After reparenting, local position and scale are copied from the prefab, because setting
        // transform.parent keeps the world position.
        if (parentUIView)
        {
            _iapUIViewInstance.transform.parent = parentUIView.transform;
            _iapUIViewInstance.transform.localPosition = prefab.transform.localPosition;
            _iapUIViewInstance.transform.localScale = prefab.transform.localScale;
        }
        __activeProductName = productId;
        return true;
    }

    /// <summary>
    /// Reactivates this object if it is inactive, because StartCoroutine cannot run on an inactive
    /// GameObject. It then broadcasts before-close, waits timeWaitBeforeClose seconds, releases the
    /// popup, broadcasts after-close and clears the closing flag.
    /// </summary>
    private void CloseInAppUIView(bool refreshedPurchases)
    {
        if (__isclosing) { return;}
        __isclosing = true;
        // prevent a deactivation state
        if (!gameObject.activeSelf) { gameObject.SetActive(true); }

        Messenger.Broadcast("mg_iapUIViewBeforeClose", refreshedPurchases);

        var iapSettings = AppSettings.instance.iap;
        StartCoroutine(MgCoroutineHelper.WaitThenCallback(iapSettings.timeWaitBeforeClose, () => {
            RealaseInAppUIView();
            Messenger.Broadcast("mg_iapUIViewAfterClose", refreshedPurchases);
            __isclosing = false;
        }));
    }

    /// <summary>
    /// Resets the purchase guard, removes this popup's bits from AppState, sets the mode to None
    /// and destroys the instance if there is one. It returns true only when the mode was already
    /// None.
    /// </summary>
    public bool RealaseInAppUIView()
    {
        ResetState();
        var st = GlobalSingletonBehaviour<AppState>.instance;
        // For example, with AppState mode A|B and popup mode B, the result is A.
        st.uiViewMode &= ~_iapUIViewMode;
        bool flag = _iapUIViewMode == MageAppUIViewMode.None;
        _iapUIViewMode = MageAppUIViewMode.None;
            if (_iapUIViewInstance != null)
            {
                Object.Destroy(_iapUIViewInstance);
                _iapUIViewInstance = null;
            }
        return flag;
    }

    #endregion

    #region debug

    private static void DebugUILog(params string[] text)
    {
    }
    #endregion
}
