using System;
using System.Collections.Generic;

namespace RENNOVIA.Services.CrossPromotion
{
	/// <summary>
	/// A promoted app: its tag, which names its assets, and the languages it has promos in.
	/// </summary>
	[Serializable]
	public class AppBundleInfo
	{
		public string appTag;

		public List<MageAppUILang> langs = new List<MageAppUILang>();

		public bool IsLegit(MageAppUILang lang)
		{
			return langs.Contains(lang);
		}

		/// <summary>
		/// Bundle names are lower case, with the language as the variant: "icon_tag.en".
		/// </summary>
		public string GetIconAssetBundleName(MageAppUILang lang)
		{
			return ("icon_" + appTag + "." + lang.ConvertToString()).ToLowerInvariant();
		}

		public string GetBannerAssetBundleName(MageAppUILang lang)
		{
			return ("banner_" + appTag + "." + lang.ConvertToString()).ToLowerInvariant();
		}
	}
}
