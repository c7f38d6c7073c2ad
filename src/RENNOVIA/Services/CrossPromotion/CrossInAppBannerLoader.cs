namespace RENNOVIA.Services.CrossPromotion
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using RENNOVIA.RemoteAssets;
	using UnityEngine;

	/// <summary>
	/// Base loading class for inapp promotion. Should be added as a component of CrossPromoGameObject.
	/// </summary>
	public class CrossInAppBannerLoader : MonoBehaviour
	{
		/// <summary>
		/// We need to have some delay between downloading banners for different languages because bundles and AB DB can conflict with each other. Changing language too quick can lead to loading corruption. So we have banners list counter for each language and keeping loading downloaded banners in progress for defined period of time between requests to download.
		/// </summary>
		private class LangDataSet
		{
			/// <summary>
			/// Apps for this language, walked in order by appCounter; GetNextApp skips entries that
			/// are not legit for the language.
			/// </summary>
			public List<AppBundleInfo> appList;
			public int appCounter;
			/// <summary>
			/// True while a download for this language is in flight; its callbacks clear it before
			/// moving on, so no other call starts a second download meanwhile.
			/// </summary>
			public bool inProgress;
			public PromoBannerOriginal banner;
			private MageAppUILang _lang;

			public LangDataSet(MageAppUILang lang)
			{
				_lang = lang;
				appList = GlobalSingletonBehaviour<CrossPromoStateController>.instance.GetInappAppList(lang);
				// Starts at -1 so the first GetNextApp call moves to index 0.
				appCounter = -1;
				inProgress = true;
				banner = null;
				if (AppSettings.instance.promo.logInappBanner)
				{
					Debug.Log("CP/Inapp banner: Added new data set for lang " + lang + " at " + Time.time);
				}
			}

			public bool isCompleted
			{
				get
				{
					if (AppSettings.instance.promo.logInappBanner)
						Debug.Log("CP/Inapp banner: isCompleted: " + (banner != null) + " || " + (appCounter >= appList.Count) + " at " +
						          Time.time);
					// Done once a banner exists or every app has been tried; a set with an empty
					// list is done as soon as the counter reaches 0, and one still at -1 is not.
					return banner != null || appCounter >= appList.Count;
				}
			}

			public AppBundleInfo GetNextApp()
			{
				// Moves forward at least one step each call and stops at the first legit app; once
				// past the end it leaves appCounter at appList.Count, which isCompleted reads as
				// finished.
				while (appCounter < appList.Count)
				{
					++appCounter;
					if (appCounter < appList.Count && appList[appCounter].IsLegit(_lang))
					{
						break;
					}
				}
				if (appCounter >= appList.Count)
				{
					return null;
				}
				return appList[appCounter];
			}
		}

		private CrossBundleManager _bundleLoader;
		private Dictionary<MageAppUILang, LangDataSet> _loadingData = new Dictionary<MageAppUILang, LangDataSet>();
		private PromoBannerCopy _activeBannerCopy;
		private const string _productNameKey = "banner.inapp.product";
		private const string _bannerIsDisabledKey = "banner.inapp.disabled";
		private const string _timerKey = "banner.inapp.timer";
		/// <summary>
		/// Seconds counted while the timer runs, read back in Awake and sent with the shown-banner
		/// event, so the count carries over across sessions.
		/// </summary>
		private int _seconds;
		private float _ticker;
		private bool _runTimer;

		public bool BannerDisplayIsDisabled
		{
			get
			{
				return CPMgLocalPrefsWrapper.GetBool(_bannerIsDisabledKey, false);
			}
		}

		/// <summary>
		/// This function checks if we have any inapp promo to display. Use this at the very beginning of your game to start downloading of needed bundles and be ready to show banner later on request.
		/// </summary>
		public void Prewarm()
		{
			if (AppSettings.instance.promo.logInappBanner)
			{
				Debug.Log("CP/Inapp banner: Called Prewarm At " + Time.time);
			}
			ProcessInputData();
		}

		/// <summary>
		/// Using this method you can start a timer which will trigger downloading of inapp banner. Please, note that you should call this function no later than 30 minutes before showing any content, provided by the RequestBanner method, because promo is downloaded from the Net.
		/// </summary>
		public void Run(string productName)
		{
			if (AppSettings.instance.promo.logInappBanner)
			{
				Debug.Log("CP/Inapp banner: Called Run(" + productName + ") At " + Time.time);
			}
			ProcessInputData(productName);
		}

		/// <summary>
		/// This method will return you a game object with inapp promo which you should place somewhere on your store screen.
		/// </summary>
		public PromoBannerCopy RequestBanner()
		{
			if (AppSettings.instance.promo.logInappBanner)
			{
				Debug.Log("CP/Inapp banner: RequestBanner() at " + Time.time);
			}
			if (BannerDisplayIsDisabled)
			{
				if (AppSettings.instance.promo.logInappBanner)
				{
					Debug.Log("CP/Inapp banner: banner is disabled! At " + Time.time);
				}
				return null;
			}

			// The product is read from prefs, not passed in, so only a product already recorded by
			// Run can let the banner show.
			var productName = CPMgLocalPrefsWrapper.GetString(_productNameKey, String.Empty);
			if (!VerifyInappProduct(productName))
			{
				if (AppSettings.instance.promo.logInappBanner)
				{
					Debug.Log("CP/Inapp banner: ProcessInputData - product name is wrong! At " + Time.time);
				}
				return null;
			}

			var lang = GlobalSingletonBehaviour<AppState>.instance.currentLang;

			//	Load banner or wait for load completion
			if (!_loadingData.ContainsKey(lang))
			{
				LoadBanner(lang);
				return null;
			}

			if (!_loadingData[lang].isCompleted)
			{
				return null;
			}

			//	If we ever show the banner, then close it for ever. We need to use this dirty method because AB DB can easily got corrupted.
			CPMgLocalPrefsWrapper.SetBool(_bannerIsDisabledKey, true);
			CPMgLocalPrefsWrapper.TriggerSaveToFile();
			// Stops the timer so the seconds sent with the event cover only the time up to this
			// request.
			_runTimer = false;

			//	Request and return banner copy
			_activeBannerCopy = _loadingData[lang].banner != null
				? _loadingData[lang].banner.ShowInAppBanner()
				: null;
			if (AppSettings.instance.promo.logInappBanner)
				Debug.Log("CP/Inapp banner: Final request " + (_activeBannerCopy != null) + ". At " + Time.time);

			if (_activeBannerCopy != null)
			{
				const string evtTag = "banner.inapp.";
				var productEvtArgs = new Dictionary<string, object>{
					{"tag", _loadingData[lang].banner.appTag},
					{"product", productName},
					{"timer", _seconds.ToString()}
				};
				CPUnityAnalyticsWrapper.SendEvent(evtTag, productEvtArgs);
			}
			else
			{
				const string evtTag = "banner.inapp.";
				var productEvtArgs = new Dictionary<string, object>{
					{"action", "noApps"},
					{"product", productName}
				};
				CPUnityAnalyticsWrapper.SendEvent(evtTag, productEvtArgs);
			}

			// Loaded originals stay alive until the copy returned here is destroyed, and are
			// removed only after that.
			StartCoroutine(WaitAndRelease());
			// After the one showing, language changes no longer start new loads.
			GlobalSingletonBehaviour<AppState>.instance.AppLanguageChanged -= OnAppLanguageChanged;
			return _activeBannerCopy;
		}

		private bool VerifyInappProduct(string productName)
		{
			return !String.IsNullOrEmpty(InAppProducts.instance.GetInAppProductID(productName));
		}

		/// <summary>
		/// Check if product is correct and start timer
		/// </summary>
		private void ProcessInputData(string productName = "")
		{
			if (BannerDisplayIsDisabled)
			{
				if (AppSettings.instance.promo.logInappBanner)
				{
					Debug.Log("CP/Inapp banner: ProcessInputData - banner is disabled! At " + Time.time);
				}
				return;
			}

			// The first valid product passed in is stored once and its "buy" event is sent once;
			// later calls keep the stored product and only restart the timer and loading.
			var productKey = CPMgLocalPrefsWrapper.GetString(_productNameKey, String.Empty);
			// Prewarm passes an empty name, so before Run has recorded a product it fails the
			// check and loads nothing.
			if (String.IsNullOrEmpty(productKey))
			{
				if (!VerifyInappProduct(productName))
				{
					if (AppSettings.instance.promo.logInappBanner)
					{
						Debug.Log("CP/Inapp banner: ProcessInputData - product name is wrong! At " + Time.time);
					}
					return;
				}
				CPMgLocalPrefsWrapper.SetString(_productNameKey, productName);
				CPMgLocalPrefsWrapper.TriggerSaveToFile();
				const string evtTag = "banner.inapp.";
				var productEvtArgs = new Dictionary<string, object>{{"action", "buy"}, {"product", productName}};
				CPUnityAnalyticsWrapper.SendEvent(evtTag, productEvtArgs);
			}

			_runTimer = true;
			LoadBanner(GlobalSingletonBehaviour<AppState>.instance.currentLang);
		}

		/// <summary>
		/// Routine for downloading inapp promo bundles
		/// </summary>
		private void LoadBanner(MageAppUILang lang)
		{
			if (AppSettings.instance.promo.logInappBanner)
			{
				Debug.Log("CP/Inapp banner: LoadBanner(" + lang + ") at " + Time.time);
			}
			if (!_loadingData.ContainsKey(lang))
			{
				_loadingData.Add(lang, new LangDataSet(lang));
			}
			else if (_loadingData[lang].inProgress)
			{
				return;
			}

			// A language is loaded one app at a time: each failure or empty result calls back here
			// for the next app, until a banner exists or the list is used up.
			if (_loadingData[lang].isCompleted)
			{
				return;
			}

			if (_bundleLoader == null)
			{
				_bundleLoader = CrossBundleManager.GetInstance();
			}

			var appData = _loadingData[lang].GetNextApp();
			if (appData == null)
			{
				return;
			}

			if (AppSettings.instance.promo.logInappBanner)
			{
				Debug.Log("CP/Inapp banner: Loading(" + appData.appTag + ") at " + Time.time);
			}
			_loadingData[lang].inProgress = true;

			_bundleLoader.GetAssetBundleWithCallbacks(
				appData.GetBannerAssetBundleName(lang),
				delegate(BundleDownloadEventArgs args)
				{
					// Both callbacks, success and failure, lead back into LoadBanner, so the chain
					// keeps going without an outside loop.
					StartCoroutine(LoadItemAsync(lang, appData, args.bundle));
				},
				delegate(BundleDownloadEventArgs args)
				{
					OnDownloadFailed(lang, appData);
				}
			);
		}

		/// <summary>
		/// Load bundle by Coroutine
		/// </summary>
		private IEnumerator LoadItemAsync(MageAppUILang lang, AppBundleInfo appData, AssetBundle bundle)
		{
			if (AppSettings.instance.promo.logInappBanner)
			{
				Debug.Log("CP/Inapp banner: LoadItemAsync(" + lang + ") at " + Time.time);
			}

			if (bundle == null)
			{
				// A null bundle, a missing asset or a failed instantiate each move on to the next
				// app in place of stopping the chain.
				_loadingData[lang].inProgress = false;
				LoadBanner(lang);
				yield break;
			}

			// Load the AssetBundle file from Cache after it is downloaded.
			var request = bundle.LoadAssetAsync<GameObject>(appData.appTag);
			yield return request;
			_loadingData[lang].inProgress = false;

			if (request.asset == null)
			{
				LoadBanner(lang);
				yield break;
			}

			var prefab = Instantiate(request.asset) as GameObject;
			if (prefab == null)
			{
				LoadBanner(lang);
				yield break;
			}

			CrossUtils.SetParent(prefab.transform, transform);

			var bannerName = StringUtility.GetBannerObjName(appData.appTag, lang);
			prefab.name = bannerName;
			// The prefab is wrapped in a new holder object named like it, and the
			// PromoBannerOriginal component goes on that holder.
			GameObject bannerObj = new GameObject(bannerName);
			CrossUtils.SetParent(bannerObj.transform, transform);
			CrossUtils.SetParent(prefab.transform, bannerObj.transform);
			var ctrlComp = CrossUtils.SafeAddComponent<PromoBannerOriginal>(bannerObj);
			ctrlComp.appTag = appData.appTag;

			// Setting the banner marks this language as completed for RequestBanner.
			_loadingData[lang].banner = ctrlComp;

			if (AppSettings.instance.promo.logInappBanner)
				Debug.Log("CP/Inapp banner: Banner is ready for lang = " + lang + " at " + Time.time);
		}

		/// <summary>
		/// Wait and destory everything
		/// </summary>
		private IEnumerator WaitAndRelease()
		{
			// Polls once a second, which relies on a destroyed Unity object comparing equal to
			// null.
			while (_activeBannerCopy != null)
			{
				yield return new WaitForSeconds(1.0f);
			}
			_bundleLoader = null;
			if (AppSettings.instance.promo.logInappBanner)
				Debug.Log("CP/Inapp banner: Destroy everything! At " + Time.time);

			foreach (var record in _loadingData)
			{
				if (record.Value.banner != null)
				{
					Destroy(record.Value.banner.gameObject);
				}
			}
		}

		/// <summary>
		/// Handle app lang change
		/// </summary>
		void OnAppLanguageChanged(LanguageChangedEventArgs args)
		{
			// A change away from ML_ANY restarts loading for the new language; one coming from
			// ML_ANY is ignored.
			if (args.PreviousLanguage != MageAppUILang.ML_ANY)
			{
				if (AppSettings.instance.promo.logInappBanner)
				{
					Debug.Log("CP/Inapp banner: Language has changed!! At " + Time.time);
				}
				Prewarm();
			}
		}

		/// <summary>
		/// Download failed. Skip it
		/// </summary>
		void OnDownloadFailed(MageAppUILang lang, AppBundleInfo appData)
		{
			if (AppSettings.instance.promo.logInappBanner)
			{
				Debug.Log("CP/Inapp banner: OnDownloadFailed(" + lang + ") at " + Time.time);
			}
			// Removes the loader object left by the failed download, found by name, before the
			// next app is tried.
			var loaderName = StringUtility.GetInappBundleLoaderName(appData.GetBannerAssetBundleName(lang));
			GameObject loader = GameObject.Find(loaderName);
			if (loader != null)
			{
				Destroy(loader);
			}
			_loadingData[lang].inProgress = false;
			LoadBanner(lang);
		}

		void Awake()
		{
			GlobalSingletonBehaviour<AppState>.instance.AppLanguageChanged += OnAppLanguageChanged;
			_seconds = PlayerPrefs.GetInt(_timerKey, 0);
		}

		void Update()
		{
			if (!_runTimer)
			{
				return;
			}
			_ticker += Time.deltaTime;
			if (_ticker >= 1.0f)
			{
				++_seconds;
				// Saved every second so the count lasts past a restart; it is not forced to disk
				// here.
				PlayerPrefs.SetInt(_timerKey, _seconds);
				_ticker = 0.0f;
			}
		}

		void OnDestroy()
		{
			GlobalSingletonBehaviour<AppState>.instance.AppLanguageChanged -= OnAppLanguageChanged;
		}
	}
}
