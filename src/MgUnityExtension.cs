using System;
using System.Collections.Generic;

public static class MgUnityExtension
{
    public static TValue SafeGet<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue defValue)
    {
        TValue value;
        return dict.TryGetValue(key, out value) ? value : defValue;
    }

    public static void SafeSet<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
    {
        dict[key] = value;
    }

    /// <summary>
    /// Puts defValue under every value of the enum key; existing entries are replaced only when
    /// overwrite is set.
    /// </summary>
    public static Dictionary<TKey, TValue> DefValueForEnumKey<TKey, TValue>(this Dictionary<TKey, TValue> dict,
        TValue defValue, bool overwrite) where TKey : struct, Enum
    {
        foreach (TKey key in Enum.GetValues(typeof(TKey)))
        {
            if (overwrite || !dict.ContainsKey(key))
            {
                dict[key] = defValue;
            }
        }
        return dict;
    }

    /// <summary>
    /// The value for key, else the value for defKey, else the type's default.
    /// </summary>
    public static TValue SafeGetByDefKey<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TKey defKey)
    {
        TValue value;
        if (dict.TryGetValue(key, out value))
        {
            return value;
        }
        return dict.SafeGet(defKey, default(TValue));
    }

    public static string ConvertToString<T>(this T value) where T : struct, Enum
    {
        return value.ToString();
    }

    /// <summary>
    /// Parses an enum name, ignoring case; anything else gives defValue.
    /// </summary>
    public static T ConvertToEnum<T>(this string value, T defValue) where T : struct, Enum
    {
        T result;
        if (Enum.TryParse(value, true, out result) && Enum.IsDefined(typeof(T), result))
        {
            return result;
        }
        return defValue;
    }

    public static string AddTime(string message)
    {
        return "[" + DateTime.Now.ToString("HH:mm:ss.fff") + "] " + message;
    }
}
