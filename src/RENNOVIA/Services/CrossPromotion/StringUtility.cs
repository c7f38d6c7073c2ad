namespace RENNOVIA.Services.CrossPromotion
{
	public static class StringUtility
	{
		public static string GetIconObjName(string appTag, MageAppUILang lang)
		{
			return "Icon_" + appTag + "_" + lang.ConvertToString();
		}

		public static string GetBannerObjName(string appTag, MageAppUILang lang)
		{
			return "Banner_" + appTag + "_" + lang.ConvertToString();
		}

		public static string GetInappBundleLoaderName(string bundleName)
		{
			return "BundleLoader_" + bundleName;
		}

		/// <summary>
		/// The language of a bundle name of AppBundleInfo: its variant, after the last dot.
		/// </summary>
		public static MageAppUILang GetLangFromBundleName(string bundleName)
		{
			return bundleName.Substring(bundleName.LastIndexOf('.') + 1).ConvertToEnum(MageAppUILang.ML_ANY);
		}
	}
}
