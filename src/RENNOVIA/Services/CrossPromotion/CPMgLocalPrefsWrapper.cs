/*
 * Stores the cross promotion's flags and strings in MgLocalPrefs, with bools kept as the integers
 * 1 and 0. Nothing reaches the file until TriggerSaveToFile.
 */
namespace RENNOVIA.Services.CrossPromotion
{
	/// <summary>
	/// The cross promotion's values in the app's MgLocalPrefs.
	/// </summary>
	public static class CPMgLocalPrefsWrapper
	{
		public static bool GetBool(string key, bool defValue)
		{
			// A missing or unparsable key leaves the default's 1 or 0 in place, and any nonzero
			// stored number reads as true.
			int value = defValue ? 1 : 0;
			MgLocalPrefs.instance.GetInt(key, ref value);
			return value != 0;
		}

		public static void SetBool(string key, bool value)
		{
			MgLocalPrefs.instance.SetInt(key, value ? 1 : 0);
		}

		public static string GetString(string key, string defValue)
		{
			string value = defValue;
			MgLocalPrefs.instance.GetValue(key, ref value);
			return value;
		}

		public static void SetString(string key, string value)
		{
			MgLocalPrefs.instance.SetValue(key, value);
		}

		public static void TriggerSaveToFile()
		{
			MgLocalPrefs.instance.Save(synced: true);
		}
	}
}
