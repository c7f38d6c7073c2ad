using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
	/// <summary>
	/// A loaded promo icon of an app, with the app's banner once that is loaded.
	/// </summary>
	public class PromoIconOriginal : MonoBehaviour
	{
		public string appTag;

		public MageAppUILang lang;

		public PromoBannerOriginal banner;

		public void Init(string tag, MageAppUILang iconLang)
		{
			appTag = tag;
			lang = iconLang;
		}

		public void AssignLoadedBanner(PromoBannerOriginal loadedBanner)
		{
			banner = loadedBanner;
		}
	}
}
