using System.Collections.Generic;
using UnityEngine;

namespace RENNOVIA.Services.CrossPromotion
{
	/// <summary>
	/// Holds the promoted apps, read from the list shipped in Resources.
	/// </summary>
	public class CrossPromoStateController : GlobalSingletonBehaviour<CrossPromoStateController>
	{
		[SerializeField]
		private List<AppBundleInfo> _apps = new List<AppBundleInfo>();

		protected override void DoAwake()
		{
			var appList = Resources.Load<TextAsset>(CrossConstants.appListResource);
			if (appList != null)
			{
				JsonUtility.FromJsonOverwrite(appList.text, this);
			}
		}

		/// <summary>
		/// The apps that have promos in the language.
		/// </summary>
		public List<AppBundleInfo> GetPromoAppList(MageAppUILang lang)
		{
			return _apps.FindAll(app => app.IsLegit(lang));
		}

		/// <summary>
		/// All apps; the in-app banner loader checks each for the language itself.
		/// </summary>
		public List<AppBundleInfo> GetInappAppList(MageAppUILang lang)
		{
			return new List<AppBundleInfo>(_apps);
		}
	}
}
