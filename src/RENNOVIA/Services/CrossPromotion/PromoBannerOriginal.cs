using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
	/// <summary>
	/// A loaded promo banner of an app, kept hidden; what is shown is a copy of it.
	/// </summary>
	public class PromoBannerOriginal : MonoBehaviour
	{
		public string appTag;

		/// <summary>
		/// Shows a copy of the banner; destroying the copy's GameObject closes it.
		/// </summary>
		public PromoBannerCopy ShowInAppBanner()
		{
			var copy = (GameObject)Instantiate(gameObject);
			copy.name = gameObject.name;
			return CrossUtils.SafeAddComponent<PromoBannerCopy>(copy);
		}
	}
}
