using System;
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

/// <summary>
/// Project settings per platform: each platform loads its own assets, named with its suffix.
/// </summary>
public class PrjSettings : BaseScriptableObject<FullSerializerSerializer>
{
    [Serializable]
    public class PrjPlatformSettings
    {
        public string assetSuffix = string.Empty;

        public bool usingInputMT = true;

        public MageAppStore appStore = MageAppStore.googlePlay;
    }

    private const string assetName = "PrjSettings";

    private const string subPath = "Settings/";

    private static PrjSettings _instance;

    [SerializeField]
    private Dictionary<MageAppPlatform, PrjPlatformSettings> _platforms;

    public static PrjSettings instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = MgUnityHelper.CreateFromResources<PrjSettings>(subPath, assetName, ".asset");
            }
            return _instance;
        }
    }

    /// <summary>
    /// The settings of the running platform; a platform with none gets the defaults.
    /// </summary>
    public PrjPlatformSettings activePlatformSettings
    {
        get
        {
            if (_platforms == null)
            {
                _platforms = new Dictionary<MageAppPlatform, PrjPlatformSettings>();
            }
            return _platforms.SafeGet(MgUnityHelper.platform, null) ?? new PrjPlatformSettings();
        }
    }

    /// <summary>
    /// The name followed by the active platform's suffix; an empty name gives the suffix alone.
    /// </summary>
    public static string GetAssetNameToActivePlatform(string name)
    {
        return name + instance.activePlatformSettings.assetSuffix;
    }
}
