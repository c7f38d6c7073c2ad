// Stand-in for the device bridge: it answers from values the host sets (by default not a TV,
// a current API level, and no other app installed).
using System.Collections.Generic;

public static class SysUtilsProxy
{
    public static bool isTV;

    public static int apiLevel = 34;

    /// <summary>The ids of the apps installed on the device, as the host sets them.</summary>
    public static readonly HashSet<string> installedApps = new HashSet<string>();

    public static bool AppIsInstalled(string appId)
    {
        return installedApps.Contains(appId);
    }
}
