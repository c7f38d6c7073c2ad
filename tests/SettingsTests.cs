/*
 * Checks AppSettings as loaded from Resources for the current platform. It covers the app identity
 * derived from the active edition and short id, version updates, UI languages, promo log switches
 * with remote overrides, and push settings that depend on SysUtilsProxy device facts. Inspect
 * changes private members between assertions, which shows that several derived properties reflect
 * the current fields each time they are read.
 */
using System.IO;
using RENNOVIA.Services.CrossPromotion;
using UnityEngine;
using Xunit;

public class SettingsTests : EngineTest
{
    [Fact]
    public void Settings_load_from_the_asset_of_the_active_platform()
    {
        // On Android the asset is "AppSettings_android", and its active edition is free, named
        // "Example Game Lite".
        Assert.Equal("AppSettings_android", AppSettings.assetFullName);
        Assert.Equal("Example Game Lite", AppSettings.instance.appInfo.productName);
        Assert.Equal(MageAppType.free, AppSettings.instance.appInfo.activeAppType);
        Assert.True(AppSettings.instance.usingInputMT);
    }

    [Fact]
    public void Settings_that_cannot_be_read_are_a_fresh_instance()
    {
        // Neither the Linux player nor an AppSettings.asset that isn't valid JSON gives readable
        // settings. Both produce an instance named "dummy", and in the second case logCP is off.
        Application.platform = RuntimePlatform.LinuxPlayer;
        Assert.Equal("dummy", AppSettings.instance.appInfo.productName);

        EngineHost.ClearScene();
        Resources.rootPath = Path.Combine(dataPath, "Resources");
        Directory.CreateDirectory(Path.Combine(Resources.rootPath, "Settings"));
        File.WriteAllText(Path.Combine(Resources.rootPath, "Settings", "AppSettings.asset"), "{ not json");
        Assert.Equal("dummy", AppSettings.instance.appInfo.productName);
        Assert.False(AppSettings.instance.promo.logCP);
    }

    [Fact]
    public void App_identity_and_version_come_from_the_active_edition()
    {
        var info = AppSettings.instance.appInfo;
        // appId equals bundleIdentifier, and the full and lite ids share one prefix.
        // GetFullVersionUri wraps the full id in a store details URI, and IsCurrentAppProduct
        // matches the short id "game".
        Assert.Equal("com.example.gamelite", info.bundleIdentifier);
        Assert.Equal(info.bundleIdentifier, info.appId);
        Assert.Equal("com.example.game", info.fullVersionAppId);
        Assert.Equal("com.example.gamelite", info.liteVersionAppId);
        Assert.Equal("market://details?id=com.example.game", info.GetFullVersionUri());
        Assert.True(info.IsCurrentAppProduct("game"));
        Assert.False(info.IsCurrentAppProduct("other"));
        Assert.True(info.trackFullVersion);

        // UpdateBuildVersion("2.1") pads the version to four parts and raises assetBundleCode from
        // 10200 to 20100.
        Assert.Equal(10200, info.assetBundleCode);
        info.UpdateBuildVersion("2.1");
        Assert.Equal("2.1.0.0", info.bundleVersion);
        Assert.Equal(20100, info.assetBundleCode);

        // UpdateAppTag ignores an empty tag and keeps the first non-empty one, so a later call
        // does not replace it.
        info.UpdateAppTag(string.Empty);
        Assert.Null(info.appTag);
        info.UpdateAppTag("first");
        info.UpdateAppTag("second");
        Assert.Equal("first", info.appTag);

        // In the freemium edition the full short id stays "game" while usingLiteFullModel is on.
        // Turning that off gives the full version its own "gamefree" id.
        Inspect(info, "activeAppType", MageAppType.freemium);
        Assert.Equal("game", info.fullVersionShortBundleId);
        Inspect(info, "usingLiteFullModel", false);
        Assert.Equal("com.example.gamefree", info.fullVersionAppId);
        Assert.Equal("gamefree", info.fullVersionShortBundleId);
    }

    [Fact]
    public void An_empty_short_id_gives_a_wildcard_and_the_paid_edition_tracks_no_full_version()
    {
        var info = AppSettings.instance.appInfo;
        // An empty shortBundleId leaves bundleIdentifier ending in the "*" wildcard.
        Inspect(info, "shortBundleId", string.Empty);
        Assert.Equal("com.example.*", info.bundleIdentifier);

        // Switching to paid changes the product name and turns off full-version tracking.
        Inspect(info, "activeAppType", MageAppType.paid);
        Assert.Equal("Example Game", info.productName);
        Assert.False(info.trackFullVersion);
    }

    [Fact]
    public void Supported_languages_are_completed_with_English_on()
    {
        // All 19 languages have an entry. English and Russian are on and German is off.
        // defaultLangStr is the lower-case code.
        var ui = AppSettings.instance.ui;
        Assert.Equal(19, ui.supportedLang.Count);
        Assert.True(ui.supportedLang[MageAppUILang.en]);
        Assert.True(ui.supportedLang[MageAppUILang.ru]);
        Assert.False(ui.supportedLang[MageAppUILang.de]);
        Assert.Equal("en", ui.defaultLangStr);
        Assert.Equal("UI/Sounds/SingleClick", ui.uriClick);
    }

    [Fact]
    public void The_default_language_follows_the_multi_language_rules()
    {
        var ui = AppSettings.instance.ui;
        // With multi-language on, the default reads back as English whatever was set, and a log
        // line names the rejected 'ru'. 'ru' stands only while isMultiLang is off, and switching
        // it back on returns English.
        Inspect(ui, "defaultLang", MageAppUILang.ru);
        Assert.Equal(MageAppUILang.en, ui.defaultLang);
        Assert.Contains(logs, line => line.Contains("AppSettings:DefaultLang: 'ru"));

        Inspect(ui, "isMultiLang", false);
        Inspect(ui, "defaultLang", MageAppUILang.ru);
        Assert.Equal("ru", ui.defaultLangStr);

        Inspect(ui, "isMultiLang", true);
        Assert.Equal(MageAppUILang.en, ui.defaultLang);
    }

    [Fact]
    public void Promo_logs_need_the_master_switch_and_remote_values_override_the_delays()
    {
        var promo = AppSettings.instance.promo;
        // Setting the private _logCP and _logAnalytics is not enough: logCP stays false until
        // logMessages is on. logInappBanner stays false because its own flag was never set.
        Inspect(promo, "_logCP", true);
        Inspect(promo, "_logAnalytics", true);
        Assert.False(promo.logCP);
        promo.logMessages = true;
        Assert.True(promo.logCP);
        Assert.True(promo.logAnalytics);
        Assert.False(promo.logInappBanner);

        // The delays default to 60 and 120. String values under the CrossConstants keys replace
        // them, parsed as an int and a float.
        Assert.Equal(60, promo.loadNewLangDelay);
        Assert.Equal(120f, promo.unloadUnusedPromoDelay);
        RemoteSettings.values[CrossConstants.loadNewLangDelayRSKey] = "5";
        RemoteSettings.values[CrossConstants.unloadUnusedPromoDelayRSKey] = "2.5";
        Assert.Equal(5, promo.loadNewLangDelay);
        Assert.Equal(2.5f, promo.unloadUnusedPromoDelay);
    }

    [Fact]
    public void Push_settings_are_the_active_editions_and_off_on_a_TV_or_an_old_device()
    {
        var pns = AppSettings.instance.pns;
        // pns.enabled is true on a normal device. It turns false on a TV or at API level 15, each
        // checked with the other condition cleared.
        Assert.Equal(2f, pns.timeWaitPushInit);
        Assert.True(pns.enabled);
        SysUtilsProxy.isTV = true;
        Assert.False(pns.enabled);
        SysUtilsProxy.isTV = false;
        SysUtilsProxy.apiLevel = 15;
        Assert.False(pns.enabled);
    }
}
