using System;

namespace RENNOVIA.Services.DynamicLinks
{
    /// <summary>
    /// Run-time state of the dynamic links service; the settings carry it unserialized.
    /// </summary>
    [Serializable]
    public class AppsIdentifiersState
    {
    }
}
