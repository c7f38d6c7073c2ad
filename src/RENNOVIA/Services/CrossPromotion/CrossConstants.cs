namespace RENNOVIA.Services.CrossPromotion
{
	public static class CrossConstants
	{
		public const bool defaultAnimAutoIntro = true;
		public const bool defaultAnimAutoBackground = true;
		public const float defaultAnimMinDelay = 3f;
		public const float defaultAnimMaxDelay = 6f;

		/// <summary>
		/// Remote Settings keys that override the promo delays.
		/// </summary>
		public const string loadNewLangDelayRSKey = "cp_load_new_lang_delay";
		public const string unloadUnusedPromoDelayRSKey = "cp_unload_unused_promo_delay";

		/// <summary>
		/// The list of promoted apps in Resources.
		/// </summary>
		public const string appListResource = "CrossPromo/apps";
	}
}
