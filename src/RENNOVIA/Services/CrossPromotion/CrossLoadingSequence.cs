#region Using Statements

using System;
using System.Collections;
using System.Collections.Generic;
using RENNOVIA.RemoteAssets;
using UnityEngine;

#endregion

namespace RENNOVIA.Services.CrossPromotion
{
	/// <summary>
	/// Promotion icons and banners is downloaded and placed here. You should have only one icons loader for common cases. You should run LoadingSequence for each language only once. If you want to redownload content, please host one app updates bundles in the separate place and load icons and banners from it.
	/// </summary>
	public class CrossLoadingSequence : MonoBehaviour
	{
		/// <summary>
		/// Raised once for each icon that loads, before that icon's banner is requested.
		/// </summary>
		public delegate void IconDownloadEventHandler(PromoIconOriginal iconCtrlComp);

		public event IconDownloadEventHandler DownloadedIconEvent;

		private CrossBundleManager _bundleLoader;
		/// <summary>
		/// Per language, true while an icon download is in flight; the presence of the key alone
		/// means a sequence was already started for that language.
		/// </summary>
		private Dictionary<MageAppUILang, bool> _requestedLangsLoaderState;

		/// <summary>
		/// Call this function every time you want update your promotions. Then it cascadednly uploads all available icons and banners.
		/// </summary>
		public void RunDownloader(MageAppUILang lang, int numberOfPlaces)
		{
			if (_requestedLangsLoaderState == null)
			{
				_requestedLangsLoaderState = new Dictionary<MageAppUILang, bool>();
			}
			if (AppSettings.instance.promo.logCP)
			{
				Debug.Log("CrossManager/loading: building sequence for lang = " + lang + " and for " + numberOfPlaces + " places " +
				          (numberOfPlaces <= 0) + " || " + _requestedLangsLoaderState.ContainsKey(lang) + " at " + Time.time);
			}
			// Each language runs only once until ClearLangData removes its key.
			if (numberOfPlaces <= 0 || _requestedLangsLoaderState.ContainsKey(lang))
			{
				return;
			}
			_requestedLangsLoaderState.Add(lang, false);

			StartCoroutine(LoadAllPromosConsequentially(lang, numberOfPlaces));
		}

		/// <summary>
		/// Removing the key lets RunDownloader start again for the language and makes a running
		/// sequence break out at its next step.
		/// </summary>
		public void ClearLangData(MageAppUILang lang)
		{
			if (_requestedLangsLoaderState == null)
			{
				_requestedLangsLoaderState = new Dictionary<MageAppUILang, bool>();
			}
			if (_requestedLangsLoaderState.ContainsKey(lang))
			{
				_requestedLangsLoaderState.Remove(lang);
			}
		}

		private IEnumerator LoadAllPromosConsequentially(MageAppUILang lang, int numberOfPlaces)
		{
			//While CrossPromotion isn't initialized we have to wait for it
			while (!GlobalSingletonBehaviour<CrossManager>.instance.initialized)
			{
				yield return new WaitForEndOfFrame();
			}

			List<AppBundleInfo> availableTags = GlobalSingletonBehaviour<CrossPromoStateController>.instance.GetPromoAppList(lang);

			for (int i = 0; i < numberOfPlaces; ++i)
			{
				// Places beyond the available apps are skipped, so fewer than numberOfPlaces icons
				// may load.
				if (i >= availableTags.Count)
				{
					continue;
				}
				// Waits until the previous icon finishes or fails, so icons download one after
				// another.
				while (_requestedLangsLoaderState.ContainsKey(lang) && _requestedLangsLoaderState[lang])
				{
					yield return new WaitForEndOfFrame();
				}
				if (!_requestedLangsLoaderState.ContainsKey(lang))
				{
					// something wrong with the lang
					break;
				}
				_requestedLangsLoaderState[lang] = true;
				// The flag is cleared in ProcessIcon, in OnDownloadFailed, or by LoadItemAsync when
				// an icon's bundle or asset comes back null, so the next app is tried.
				LoadIcon(lang, availableTags[i]);
			}
		}

		/// <summary>
		/// Download failed. Continue progress
		/// </summary>
		private void OnDownloadFailed(BundleDownloadEventArgs args)
		{
			// The language is recovered from the bundle name, so a failure clears the flag only
			// for that language, and only an icon's failure does (see AppBundleInfo's names).
			ReleaseLang(StringUtility.GetLangFromBundleName(args.bundleName), args.bundleName.StartsWith("icon_"));
		}

		/// <summary>
		/// Frees the language for its next icon; a banner's end leaves the flag, as banners load
		/// beside the next icon.
		/// </summary>
		private void ReleaseLang(MageAppUILang lang, bool isIcon)
		{
			if (isIcon && _requestedLangsLoaderState.ContainsKey(lang))
			{
				_requestedLangsLoaderState[lang] = false;
			}
		}

		#region Loading area

		private void LoadIcon(MageAppUILang lang, AppBundleInfo appData)
		{
			if (_bundleLoader == null)
			{
				_bundleLoader = CrossBundleManager.GetInstance();
			}

			// Only a success callback is passed here; failures come back through the
			// DownloadFailed event subscribed in Start.
			_bundleLoader.GetAssetBundleWithCallback(
				appData.GetIconAssetBundleName(lang),
				delegate(BundleDownloadEventArgs args)
				{
					StartCoroutine(LoadItemAsync(lang, appData, args.bundle, ProcessIcon));
				}
			);
		}

		private void LoadBanner(MageAppUILang lang, AppBundleInfo appData, PromoIconOriginal iconCtrlComp)
		{
			_bundleLoader.GetAssetBundleWithCallback(
				appData.GetBannerAssetBundleName(lang),
				delegate(BundleDownloadEventArgs args)
				{
					StartCoroutine(LoadItemAsync(lang, appData, args.bundle, ProcessBanner, iconCtrlComp));
				}
			);
		}

		/// <summary>
		/// Load bundle by Coroutine
		/// </summary>
		private IEnumerator LoadItemAsync(MageAppUILang lang, AppBundleInfo appData, AssetBundle bundle, Action<MageAppUILang, AppBundleInfo, GameObject, PromoIconOriginal> callback, PromoIconOriginal iconCtrlComp = null)
		{
			// An icon's load carries no icon; a banner's carries the icon it belongs to.
			if (bundle == null)
			{
				ReleaseLang(lang, iconCtrlComp == null);
				yield break;
			}

			// Load the AssetBundle file from Cache after it is downloaded.
			var request = bundle.LoadAssetAsync<GameObject>(appData.appTag);
			yield return request;

			if (request.asset == null)
			{
				ReleaseLang(lang, iconCtrlComp == null);
				yield break;
			}

			var prefab = Instantiate(request.asset) as GameObject;
			if (prefab == null)
			{
				ReleaseLang(lang, iconCtrlComp == null);
				yield break;
			}

			CrossUtils.SetParent(prefab.transform, transform);

			if (callback != null)
			{
				callback(lang, appData, prefab, iconCtrlComp);
			}
		}

		void ProcessIcon(MageAppUILang lang, AppBundleInfo appData, GameObject prefab, PromoIconOriginal iconCtrlComp)
		{
			var iconName = StringUtility.GetIconObjName(appData.appTag, lang);
			prefab.name = iconName;
			var iconObj = new GameObject(iconName);
			CrossUtils.SetParent(iconObj.transform, transform);
			CrossUtils.SetParent(prefab.transform, iconObj.transform);
			var iconCtrl = CrossUtils.SafeAddComponent<PromoIconOriginal>(iconObj);
			iconCtrl.Init(appData.appTag, lang);

			if (DownloadedIconEvent != null)
			{
				DownloadedIconEvent(iconCtrl);
			}
			// The banner download starts with no flag of its own, and the flag is freed right
			// after, so the next icon can start while this banner is still loading.
			LoadBanner(lang, appData, iconCtrl);

			ReleaseLang(lang, true);
		}

		void ProcessBanner(MageAppUILang lang, AppBundleInfo appData, GameObject prefab, PromoIconOriginal iconCtrlComp)
		{
			var bannerName = StringUtility.GetBannerObjName(appData.appTag, lang);
			prefab.name = bannerName;
			var bannerObj = new GameObject(bannerName);
			CrossUtils.SetParent(bannerObj.transform, transform);
			CrossUtils.SetParent(prefab.transform, bannerObj.transform);
			var bannerCtrl = CrossUtils.SafeAddComponent<PromoBannerOriginal>(bannerObj);
			bannerCtrl.appTag = appData.appTag;
			if (iconCtrlComp != null)
			{
				iconCtrlComp.AssignLoadedBanner(bannerCtrl);
			}
		}

		#endregion

		#region UNITY EVENTS

		void Start()
		{
			_bundleLoader = CrossBundleManager.GetInstance();
			_bundleLoader.DownloadFailed += OnDownloadFailed;

			if (Caching.cacheCount > 0)
			{
				Cache cache = Caching.GetCacheAt(0);
				if (cache.valid)
				{
					// 604800 seconds is seven days.
					cache.expirationDelay = 604800;
				}
			}
		}

		void OnDestroy()
		{
			if (_bundleLoader != null)
			{
				_bundleLoader.DownloadFailed -= OnDownloadFailed;
			}
		}

		#endregion
	}
}
