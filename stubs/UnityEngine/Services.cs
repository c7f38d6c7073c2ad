// Stand-in for Unity's runtime services: Debug, Time, Application, Vector3, PlayerPrefs (kept in a
// file under Application.persistentDataPath), RemoteSettings (its values stand for the remote
// dashboard and are set by the host) and the analytics service (it logs each event).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Log
    }

    public enum RuntimePlatform
    {
        Android,
        IPhonePlayer,
        LinuxPlayer
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message, LogType.Log);
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error);
        }

        private static void Write(object message, LogType type)
        {
            Console.WriteLine((type == LogType.Error ? "Error: " : string.Empty) + message);
            Application.RaiseLog(Convert.ToString(message, CultureInfo.InvariantCulture), type);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Set by the host; the game's platform by default.</summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;

        /// <summary>Set by the host; a folder beside the program by default.</summary>
        public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        internal static void RaiseLog(string message, LogType type)
        {
            if (logMessageReceived != null)
            {
                // The stack trace is always empty here, where Unity passes the logged call's stack
                // trace.
                logMessageReceived(message, string.Empty, type);
            }
        }
    }

    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }
    }

    public static class PlayerPrefs
    {
        private static string _file;
        private static Dictionary<string, int> _values;

        private static Dictionary<string, int> values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (_file != file)
                {
                    _file = file;
                    _values = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(file))
                        : new Dictionary<string, int>();
                }
                return _values;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            // Every SetInt writes the whole file at once. Unity keeps changes in memory until Save
            // or quit.
            values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(_file, JsonConvert.SerializeObject(_values));
        }
    }

    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        /// <summary>
        /// Nothing in this stub raises Updated, whereas Unity raises it when remote settings
        /// arrive.
        /// </summary>
        public static event UpdatedEventHandler Updated;

        /// <summary>The remote dashboard's keys and values, as the host sets them.</summary>
        public static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : string.Empty;
        }

        public static int GetInt(string key)
        {
            int value;
            return int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public static float GetFloat(string key)
        {
            float value;
            return float.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// This returns nothing and only logs, where Unity's CustomEvent returns an AnalyticsResult
        /// and sends the event.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics: " + customEventName + " {" +
                string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value)) + "}");
        }
    }
}
