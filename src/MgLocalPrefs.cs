using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Key-value store of the app, kept in a file under Application.persistentDataPath, so that what
/// Save wrote is read back after a restart.
/// </summary>
public class MgLocalPrefs : ScriptableObject
{
    private const string fileName = "MgLocalPrefs.json";

    private static MgLocalPrefs _instance;

    [SerializeField]
    private Dictionary<string, string> _values = new Dictionary<string, string>();

    public static MgLocalPrefs instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateInstance<MgLocalPrefs>();
                if (File.Exists(filePath))
                {
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(filePath), _instance);
                }
            }
            return _instance;
        }
    }

    private static string filePath
    {
        get { return Path.Combine(Application.persistentDataPath, fileName); }
    }

    public bool HasKey(string key)
    {
        return _values.ContainsKey(key);
    }

    public void SetValue(string key, string value)
    {
        _values[key] = value;
    }

    /// <summary>
    /// False, leaving value as it is, when the key is missing.
    /// </summary>
    public bool GetValue(string key, ref string value)
    {
        string stored;
        if (!_values.TryGetValue(key, out stored))
        {
            return false;
        }
        value = stored;
        return true;
    }

    public void SetInt(string key, int value)
    {
        SetValue(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public bool GetInt(string key, ref int value)
    {
        string stored = null;
        int number;
        if (!GetValue(key, ref stored) || !int.TryParse(stored, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
        {
            return false;
        }
        value = number;
        return true;
    }

    /// <summary>
    /// Writes every value to the file; the write is always finished on return, synced or not.
    /// </summary>
    public void Save(bool synced)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(filePath, JsonUtility.ToJson(this));
    }
}
