using System;

public static class MgCommonUtils
{
    /// <summary>
    /// A version of four parts; missing or unreadable parts are 0.
    /// </summary>
    public static Version GetAppVersion(string version)
    {
        var parts = (version ?? string.Empty).Split('.');
        var numbers = new int[4];
        for (int i = 0; i < numbers.Length && i < parts.Length; ++i)
        {
            int.TryParse(parts[i], out numbers[i]);
        }
        return new Version(numbers[0], numbers[1], numbers[2], numbers[3]);
    }

    /// <summary>
    /// The store's build number: 1.2.3.4 gives 1020304.
    /// </summary>
    public static int GetAppBundleCode(Version version)
    {
        return version.Major * 1000000 + version.Minor * 10000 + version.Build * 100 + version.Revision;
    }

    /// <summary>
    /// The cache version of downloaded asset bundles; a revision alone does not change it.
    /// </summary>
    public static int GetAssetBundleCode(Version version)
    {
        return version.Major * 10000 + version.Minor * 100 + version.Build;
    }

    /// <summary>
    /// The store page of an app id in the active platform's store.
    /// </summary>
    public static string GetAppStoreUri(string appId)
    {
        switch (PrjSettings.instance.activePlatformSettings.appStore)
        {
            case MageAppStore.amazon: return "amzn://apps/android?p=" + appId;
            case MageAppStore.appStore: return "itms-apps://itunes.apple.com/app/" + appId;
            default: return "market://details?id=" + appId;
        }
    }
}
