/*
 * A ScriptableObject asset that holds the IAP catalogue and is loaded once from Resources under
 * Settings/ with a platform-specific name. On first load it restores bought state, first from
 * legacy int keys and then from per-bundle JSON entries in MgLocalPrefs stored under
 * "<bundle>_IAPBaseProduct". Purchases and updates write that JSON back. isAllUnlocked records
 * that some CanUnlockAll product is free or bought, and GetUnlockByID then answers true for every
 * bundle. Setting CountryCode lets each product re-select its current tier.
 */
using FullInspector;
using RENNOVIA.Services.IAP;
using System.Collections.Generic;
using UnityEngine;

public class InAppProducts : BaseScriptableObject<FullSerializerSerializer>
{
    #region constants

    public const string purchaseAllRemoteKey = "android_rennovia_iap_purchaseAll";

    private const string assetName = "InAppProducts";

    private const string subPath = "Settings/";

    #endregion

    #region private variables

    private static InAppProducts _instance;

    /// <summary>
    /// Raised by CheckUnlockAll, SetBundleAsBought and UpdateProductData; GetUnlockByID returns
    /// true for any id while it is set.
    /// </summary>
    private bool isAllUnlocked;

    private static MgLocalPrefs _localPrefs;

    private MageAppCountryCode _countryCode;

    #endregion

    #region public variables

    /// <summary>
    /// Lookups by name use Find, so with duplicate names the first entry in this list wins.
    /// </summary>
    [InspectorHeader("Список продуктов")]
    [ShowInInspector]
    [InspectorOrder(1)]
    [SerializeField]
    [InspectorMargin(20)]
    private List<IAPProduct> _products = new List<IAPProduct>();

    [InspectorTooltip("Мин. свободное место(Mb) на устройстве, необходимое для запуска диалога встроеных покупок!")]
    [InspectorDivider]
    [InspectorMargin(12)]
    [InspectorOrder(3)]
    public int minFreeSpace = 15;

    #endregion

    #region public static properties

    /// <summary>
    /// The asset is loaded and its cache restored only on first access; later calls reuse the same
    /// object.
    /// </summary>
    public static InAppProducts instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = MgUnityHelper.CreateFromResources<InAppProducts>
                           (subPath, PrjSettings.GetAssetNameToActivePlatform(assetName), ".asset");
                _instance._InitCache();
            }
            return _instance;
        }
    }

    [System.Obsolete("use InAppProducts.instance")]
    public static InAppProducts Instance
    {
        get
        {
            return instance;
        }
    }

    private static MgLocalPrefs localPrefs { get {
            if (_localPrefs == null) { _localPrefs = MgLocalPrefs.instance; }
            return _localPrefs; } }

    #endregion

    #region instance public methods

    /// <summary>
    /// The order matters: legacy int keys mark bundles bought first, then the JSON cache is copied
    /// over the tiers.
    /// </summary>
    private void _InitCache()
    {
        // we force get cached local data
        _GetProductsFromLocalCache_OldVersion();

        ReadDataFromCache();
    }

    /// <summary>
    /// Writes every tier of every non-free product, saving after each tier.
    /// </summary>
    public void WriteDataToCache()
    {
        foreach (var product in _products)
        {
            if (product.isFree) continue;

            foreach (var tire in product.tires)
            {
                WriteBaseProductToCache(tire);
            }
        }
    }

    public void ReadDataFromCache()
    {
        foreach (var product in _products)
        {
            if (product.isFree) continue;

            foreach (var tire in product.tires)
            {
                // A bundle with no cache entry keeps its tier as defined in the asset.
                var cachedProduct = ReadBaseProductFromCache(tire.bundle);
                if (cachedProduct != null)
                {
                    cachedProduct.CopyDataTo(tire, updatedBought: true, setIsBoughtIfDataBought: false);
                }
            }
        }
        // check unlock all
        CheckUnlockAll();
    }

    private void WriteBaseProductToCache(IAPBaseProduct baseProduct)
    {
        // Tiers with an empty bundle are never cached.
        if (string.IsNullOrEmpty(baseProduct.bundle)) { return; }

        Debug.Log("InAppProducts: WriteBaseProductToCache() : " + baseProduct.bundle);
        var strValue = JsonUtility.ToJson(baseProduct);

        // For example, bundle "pack1" is stored under the key "pack1_IAPBaseProduct".
        localPrefs.SetValue(baseProduct.bundle + "_IAPBaseProduct", strValue);

        Debug.Log(baseProduct.ToString());
        localPrefs.Save(synced: true);
    }

    private IAPBaseProduct ReadBaseProductFromCache(string bundle)
    {
        if (string.IsNullOrEmpty(bundle) &&
            !localPrefs.HasKey(bundle + "_IAPBaseProduct")) { return null; }

        string strValue = string.Empty;
        // A missing key returns null, and the caller then leaves the tier unchanged.
        if (!localPrefs.GetValue(bundle + "_IAPBaseProduct", ref strValue))
        {
            return null;
        }

        // JSON fields are written onto a fresh placeholder product; any field missing from the
        // JSON keeps the placeholder's value.
        var baseProduct = new IAPBaseProduct("dummy");
        JsonUtility.FromJsonOverwrite(strValue, baseProduct);

        Debug.Log("InAppProducts: ReadBaseProductFromCache: \n" + baseProduct);

        return baseProduct;
    }

    /// <summary>
    /// A bundle counts as bought when its local prefs int is above 0, or failing that, when its
    /// Unity PlayerPrefs int is above 0.
    /// </summary>
    private void _GetProductsFromLocalCache_OldVersion()
    {
        foreach (var product in _products)
        {
            if (product.isFree) { continue; }

            var bundles = product.GetAllBundles();
            foreach (var bundle in bundles)
            {
                int value = 0;
                if (localPrefs.GetInt(bundle, ref value) && value > 0)
                {
                    product.SetBundleAsBought(bundle); continue;
                }
                if (PlayerPrefs.GetInt(bundle, 0) > 0) {
                    product.SetBundleAsBought(bundle);
                }
            }
        }
        CheckUnlockAll();
    }

    /// <summary>
    /// Sets the flag when a product marked CanUnlockAll is free or bought. A flag that is already
    /// true is kept once the loop reaches its first product, but with an empty product list it ends
    /// false.
    /// </summary>
    public void CheckUnlockAll()
    {
        foreach (var product in _products)
        {
            if (isAllUnlocked) { return; }
            if (product.CanUnlockAll)
            {
                if (product.isFree || product.isBought)
                {
                    isAllUnlocked = true;
                    return;
                }
            }
        }
        isAllUnlocked = false;
    }

    /// <summary>
    /// In a paid app, every name is unlocked; otherwise the result is the matching product's Free
    /// flag, not its bought state, and an unknown or empty name gives false.
    /// </summary>
    public bool GetUnlock(string productName)
    {
        // Check application type. 
        if (AppSettings.instance.appInfo.activeAppType == MageAppType.paid) {
            return true;
        }

        if (!string.IsNullOrEmpty(productName))
        {
            var value = _products.Find(obj => {
                return 0 == string.CompareOrdinal(obj.productName, productName);
            });
            if (value != null) { return value.isFree; }
        }
        return false;
    }

    /// <summary>
    /// Searches by tier bundle across all products; the first product holding that bundle decides
    /// the answer through the tier's bought-or-active flag.
    /// </summary>
    public bool GetUnlockByID(string productID)
    {
        if (isAllUnlocked) { return true; }
        if (!string.IsNullOrEmpty(productID))
        {
            foreach (var product in _products)
            {
                var tire = product.GetBaseProduct(productID);
                if(tire != null) { return tire.isBoughtOrActive; }
            }
        }
        return false;
    }

    public bool SetBundleAsBought(string bundle)
    {
        foreach (var product in _products)
        {
            if (product.SetBundleAsBought(bundle))
            {
                // Buying any tier of a CanUnlockAll product sets the unlock-all flag.
                isAllUnlocked |= product.CanUnlockAll;
                WriteBaseProductToCache(product.GetBaseProduct(bundle));
                return true;
            }
        }
        return false;
    }

    public string GetLocalizedPrice(string productName)
    {
        if (!string.IsNullOrEmpty(productName))
        {
            var product = _products.Find(obj =>{
                return 0 == string.CompareOrdinal(obj.productName, productName);
            });
            if (product != null && !product.isFree) { return product.priceString; }
        }
        return string.Empty;
    }

    /// <summary>
    /// Get Product data.
    /// </summary>
    /// <param name="productName"></param>
    /// <returns></returns>
    public IAPBaseProduct GetProductData(string productName)
    {
        if (!string.IsNullOrEmpty(productName))
        {
            var product = _products.Find(obj => {
                return 0 == string.CompareOrdinal(obj.productName, productName);
            });
            if (product != null) {
                // Returns a new IAPBaseProduct built from the current tier, not the tier object
                // itself.
                return new IAPBaseProduct(product.currentTire);
            }
        }
        return null;
    }

    /// <summary>
    /// Update Product data.
    /// </summary>
    /// <param name="baseProduct"></param>
    /// <returns></returns>
    public bool UpdateProductData(IAPBaseProduct baseProduct)
    {
        if (baseProduct == null || string.IsNullOrEmpty(baseProduct.bundle)) { return false; }
        foreach (var product in _products)
        {
            if (product.CopyDataFrom(baseProduct))
            {
                // Unlike SetBundleAsBought, this also requires the product to be bought; the cache
                // stores the passed object, not the merged tier.
                isAllUnlocked |= product.CanUnlockAll && product.isBought;
                WriteBaseProductToCache(baseProduct);
                return true;
            }
        }
        return false;
    }

    public void SendRestoreEvents()
    {
        foreach (var product in _products)
        {
            // While everything is unlocked, every product, free ones included, gets an
            // mg_iapIdleRestored event.
            if (isAllUnlocked || product.isBought)
            {
                if (Messenger.eventTable.ContainsKey("mg_iapIdleRestored"))
                {
                    Messenger.Broadcast("mg_iapIdleRestored", true,
                        product.productName, true, string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Returns the non-free products in asset order; the list is new, but its entries are the same
    /// product objects.
    /// </summary>
    public List<IAPProduct> GetInAppProducts()
    {
        List<IAPProduct> list = new List<IAPProduct>(_products.Count);
        foreach (var product in _products)
        {
            if (!product.isFree) { list.Add(product); }
        }
        return list;
    }

    public string GetInAppProductID(string productName)
    {
        if (!string.IsNullOrEmpty(productName))
        {
            var product = _products.Find ( obj => {
                return 0 == string.CompareOrdinal(obj.productName, productName);
            });
            if (product != null) { return product.bundle; }
        }
        return string.Empty;
    }

    /// <summary>
    ///  Get or set Country Code to inner app purchas.
    /// </summary>
    public MageAppCountryCode CountryCode
    {
        get { return _countryCode; }
        // Products are re-tiered only when the value actually changes.
        set { if (_countryCode != value) { _countryCode = value; CountryCodeUpdate(); } }
    }

    private bool CountryCodeUpdate()
    {
        bool updated = false;
        if (_products != null)
        {
            foreach (var product in _products) { 
                // The |= keeps the loop running over every product instead of stopping at the
                // first change.
                updated |= product.UpdateCountryCode(_countryCode); 
            }
        }
        return updated;
    }

    #endregion
}
