using UnityEngine;

public static class MgUnityHelper
{
    public static MageAppPlatform platform
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android: return MageAppPlatform.Android;
                case RuntimePlatform.IPhonePlayer: return MageAppPlatform.iOS;
                default: return MageAppPlatform.Standalone;
            }
        }
    }

    /// <summary>
    /// Loads the asset "subPath + name" from Resources, or makes a new instance where there is
    /// none. ext is the extension of the asset's file, which Resources paths leave out.
    /// </summary>
    public static T CreateFromResources<T>(string subPath, string name, string ext) where T : ScriptableObject
    {
        var asset = Resources.Load<T>(subPath + name);
        if (asset == null)
        {
            asset = ScriptableObject.CreateInstance<T>();
        }
        return asset;
    }
}
