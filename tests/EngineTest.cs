using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as the program does: an empty scene, fresh device and dashboard values, and
/// an empty data folder of its own.
/// </summary>
public abstract class EngineTest : IDisposable
{
    private static readonly string defaultResources = Resources.rootPath;

    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "engine-tests", Guid.NewGuid().ToString("N"));

    protected readonly List<string> logs = new List<string>();

    protected EngineTest()
    {
        EngineHost.ClearScene();
        Messenger.eventTable.Clear();
        RemoteSettings.values.Clear();
        SysUtilsProxy.isTV = false;
        SysUtilsProxy.apiLevel = 34;
        SysUtilsProxy.installedApps.Clear();
        Application.platform = RuntimePlatform.Android;
        Application.persistentDataPath = dataPath;
        Resources.rootPath = defaultResources;
        Application.logMessageReceived += OnLog;
    }

    private void OnLog(string message, string stackTrace, LogType type)
    {
        logs.Add(message);
    }

    /// <summary>
    /// Sets a member as the inspector does, private setters included.
    /// </summary>
    protected static void Inspect(object target, string member, object value)
    {
        var type = target.GetType();
        var property = type.GetProperty(member);
        if (property != null)
        {
            property.SetValue(target, value);
            return;
        }
        type.GetField(member, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic |
            System.Reflection.BindingFlags.Public).SetValue(target, value);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        EngineHost.ClearScene();
        if (Directory.Exists(dataPath))
        {
            Directory.Delete(dataPath, true);
        }
    }
}
