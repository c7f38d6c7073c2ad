using System;

/// <summary>
/// Editions of the application.
/// </summary>
public enum MageAppType
{
    free,
    freemium,
    paid
}

/// <summary>
/// UI languages; ML_ANY stands for no language chosen yet. AppSettings.UISettings.langCount must
/// equal the number of values.
/// </summary>
public enum MageAppUILang
{
    en,
    ru,
    de,
    fr,
    es,
    it,
    pt,
    ja,
    ko,
    zh,
    tr,
    pl,
    nl,
    sv,
    ar,
    fi,
    da,
    no,
    ML_ANY
}

/// <summary>
/// Countries that regional price tiers are selected for; UN stands for any other country.
/// </summary>
public enum MageAppCountryCode
{
    UN,
    US,
    IN
}

public enum MageAppPlatform
{
    Android,
    iOS,
    Standalone
}

/// <summary>
/// Stores that the builds are published in; part of the remote keys of regional tiers.
/// </summary>
public enum MageAppStore
{
    googlePlay,
    amazon,
    appStore
}

[Flags]
public enum MageAppUIViewMode
{
    None = 0,
    InAppView = 1,
    BuyFullVersionView = 2,
    CrossPromotionView = 4
}

public enum IAPAction
{
    Restore,
    Purchase,
    PurchasePick,
    Close
}

/// <summary>
/// Actions of the full-version tracking service.
/// </summary>
public enum FVTAction
{
    CreateUIView
}
