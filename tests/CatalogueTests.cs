/*
 * Checks how InAppProducts decides unlocks and product details. It covers purchases written to
 * MgLocalPrefs or PlayerPrefs and read back after EngineHost.ClearScene, bundles marked bought at
 * run time, and tier data that changes with CountryCode and RemoteSettings keys. The assertions
 * rely on InAppProducts.instance reading storage afresh on first use after each ClearScene.
 */
using System.Collections.Generic;
using System.Linq;
using RENNOVIA.Services.IAP;
using UnityEngine;
using Xunit;

public class CatalogueTests : EngineTest
{
    /// <summary>
    /// Store IDs used throughout; levelsRegional is the ID that the IN tier gives "levels" once the
    /// remote keys name it.
    /// </summary>
    private const string unlockAll = "com.example.game.unlockall";
    private const string levels = "com.example.game.levels";
    private const string levelsRegional = "com.example.game.levels.regional";

    [Fact]
    public void The_catalogue_loads_with_the_purchases_cached_on_the_device()
    {
        // The key is the product ID plus "_IAPBaseProduct", holding a JSON IAPBaseProduct. Saving
        // with synced: true before ClearScene is what lets the new catalogue find it, and only
        // that product reads as unlocked.
        MgLocalPrefs.instance.SetValue(levelsRegional + "_IAPBaseProduct",
            JsonUtility.ToJson(new IAPBaseProduct(levelsRegional) { isBoughtOrActive = true }));
        MgLocalPrefs.instance.Save(synced: true);
        EngineHost.ClearScene();

        Assert.True(InAppProducts.instance.GetUnlockByID(levelsRegional));
        Assert.False(InAppProducts.instance.GetUnlockByID(levels));
        Assert.False(InAppProducts.instance.GetUnlockByID(unlockAll));
    }

    [Fact]
    public void Legacy_flags_of_paid_bundles_are_restored_and_a_bought_unlock_all_unlocks_all()
    {
        // An int flag of 1 under the bare store ID counts as a bought bundle, but it unlocks only
        // that product.
        MgLocalPrefs.instance.SetInt(levels, 1);
        Assert.True(InAppProducts.instance.GetUnlockByID(levels));
        Assert.False(InAppProducts.instance.GetUnlockByID(levelsRegional));

        // After the scene clears, an unlockAll flag in PlayerPrefs rather than MgLocalPrefs also
        // unlocks other products, shown here with levelsRegional.
        EngineHost.ClearScene();
        PlayerPrefs.SetInt(unlockAll, 1);
        Assert.True(InAppProducts.instance.GetUnlockByID(levelsRegional));
    }

    [Fact]
    public void Unlock_queries_answer_by_edition_product_and_bundle()
    {
        var products = InAppProducts.instance;
        // GetUnlock takes product names and GetUnlockByID takes store IDs. "starter" is open in
        // the free edition, while unknown names, unknown IDs and an empty ID all answer false.
        Assert.True(products.GetUnlock("starter"));
        Assert.False(products.GetUnlock("levels"));
        Assert.False(products.GetUnlock("unknown"));
        Assert.False(products.GetUnlockByID(levels));
        Assert.False(products.GetUnlockByID("unknown"));
        Assert.False(products.GetUnlockByID(string.Empty));

        // Buying levels unlocks only levels; buying unlockAll afterwards unlocks the regional ID
        // too.
        products.SetBundleAsBought(levels);
        Assert.True(products.GetUnlockByID(levels));
        Assert.False(products.GetUnlockByID(unlockAll));
        products.SetBundleAsBought(unlockAll);
        Assert.True(products.GetUnlockByID(levelsRegional));

        // Inspect sets activeAppType despite its private setter, so the name query runs again in
        // the paid edition.
        Inspect(AppSettings.instance.appInfo, "activeAppType", MageAppType.paid);
        Assert.True(products.GetUnlock("levels"));
    }

    [Fact]
    public void A_recorded_purchase_survives_a_restart_and_is_restored_by_events()
    {
        var products = InAppProducts.instance;
        // SetBundleAsBought and UpdateProductData return true only for catalogue IDs; unknown and
        // empty IDs and a null product give false.
        Assert.True(products.SetBundleAsBought(levels));
        Assert.False(products.SetBundleAsBought("unknown"));
        Assert.False(products.SetBundleAsBought(string.Empty));
        Assert.True(products.UpdateProductData(new IAPBaseProduct(levelsRegional) { isBoughtOrActive = true }));
        Assert.False(products.UpdateProductData(new IAPBaseProduct("unknown")));
        Assert.False(products.UpdateProductData(null));

        // After a restart, both the bundle bought by ID and the product updated with
        // isBoughtOrActive stay unlocked, while unlockAll stays locked.
        EngineHost.ClearScene();
        products = InAppProducts.instance;
        Assert.True(products.GetUnlockByID(levels));
        Assert.True(products.GetUnlockByID(levelsRegional));
        Assert.False(products.GetUnlockByID(unlockAll));

        var restored = new List<string>();
        // The listener keeps only the product name from the four-argument event. Only "levels" is
        // reported for the default tier, although levelsRegional is unlocked as well.
        Messenger.AddListener<bool, string, bool, string>("mg_iapIdleRestored", (ok, name, flag, info) => restored.Add(name));
        products.SendRestoreEvents();
        Assert.Equal(new[] { "levels" }, restored);
    }

    [Fact]
    public void Product_info_comes_from_the_current_tier()
    {
        var products = InAppProducts.instance;
        // Prices come from the current tier: "levels" is $1.99 by default, while "starter" and
        // unknown names give an empty string. GetInAppProducts lists only the paid names, in tier
        // order.
        Assert.Equal("$1.99", products.GetLocalizedPrice("levels"));
        Assert.Equal(string.Empty, products.GetLocalizedPrice("starter"));
        Assert.Equal(string.Empty, products.GetLocalizedPrice("unknown"));
        Assert.Equal(unlockAll, products.GetInAppProductID("unlockAll"));
        Assert.Equal(string.Empty, products.GetInAppProductID("unknown"));
        Assert.Equal(new[] { "unlockAll", "levels" }, products.GetInAppProducts().Select(p => p.productName));

        // GetProductData returns data whose bundle is the store ID. Setting isBoughtOrActive on
        // the result does not make GetUnlockByID answer true.
        var data = products.GetProductData("levels");
        Assert.Equal(levels, data.bundle);
        data.isBoughtOrActive = true;
        Assert.False(products.GetUnlockByID(levels));
        Assert.Null(products.GetProductData("unknown"));
    }

    [Fact]
    public void The_country_code_selects_the_regional_tier_named_by_the_remote_keys()
    {
        var products = InAppProducts.instance;
        // Remote keys read "googlePlay_iap_" + product name + "_" + country. Setting IN picks the
        // $0.99 tier and maps levels to the regional ID, but unlockAll keeps its own ID even
        // though its IN key names the regional one.
        RemoteSettings.values["googlePlay_iap_levels_IN"] = levelsRegional;
        RemoteSettings.values["googlePlay_iap_unlockAll_IN"] = levelsRegional;
        products.CountryCode = MageAppCountryCode.IN;
        Assert.Equal("$0.99", products.GetLocalizedPrice("levels"));
        Assert.Equal(levelsRegional, products.GetInAppProductID("levels"));
        Assert.Equal(unlockAll, products.GetInAppProductID("unlockAll"));

        // With a US code the key without a country suffix is read, which gives the base levels ID.
        RemoteSettings.values["googlePlay_iap_levels"] = levels;
        products.CountryCode = MageAppCountryCode.US;
        Assert.Equal(levels, products.GetInAppProductID("levels"));

        // A remote value naming an ID outside the catalogue is ignored, and levels falls back to
        // its base ID.
        RemoteSettings.values["googlePlay_iap_levels_IN"] = "com.example.unknown";
        products.CountryCode = MageAppCountryCode.IN;
        Assert.Equal(levels, products.GetInAppProductID("levels"));
    }

    [Fact]
    public void Meta_info_from_the_store_sets_and_saves_the_country_code()
    {
        RemoteSettings.values["googlePlay_iap_levels_IN"] = levelsRegional;
        // An empty string or one without "@" leaves CountryCode at UN. "mg@in" sets IN and
        // switches prices to the regional tier.
        var controller = new GameObject("IAP").AddComponent<IAPProxyController>();
        controller.ReceiveMageIAPMetaInfo(string.Empty);
        controller.ReceiveMageIAPMetaInfo("mg");
        Assert.Equal(MageAppCountryCode.UN, InAppProducts.instance.CountryCode);

        controller.ReceiveMageIAPMetaInfo("mg@in");
        Assert.Equal(MageAppCountryCode.IN, InAppProducts.instance.CountryCode);
        Assert.Equal("$0.99", InAppProducts.instance.GetLocalizedPrice("levels"));

        // The code is stored under "IAPProxyController_lastCountryCode" as its enum int, and
        // GetInt finds it after the scene clears.
        EngineHost.ClearScene();
        int saved = -1;
        Assert.True(MgLocalPrefs.instance.GetInt("IAPProxyController_lastCountryCode", ref saved));
        Assert.Equal((int)MageAppCountryCode.IN, saved);
    }
}
