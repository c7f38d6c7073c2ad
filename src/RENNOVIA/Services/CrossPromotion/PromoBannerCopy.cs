using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
	/// <summary>
	/// Marks a shown copy of a promo banner; destroying its GameObject closes the banner.
	/// </summary>
	public class PromoBannerCopy : MonoBehaviour
	{
	}
}
