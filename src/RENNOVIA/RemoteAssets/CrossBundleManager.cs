using System;
using System.Collections;
using RENNOVIA.Services.CrossPromotion;
using UnityEngine;

namespace RENNOVIA.RemoteAssets
{
	public class BundleDownloadEventArgs : EventArgs
	{
		public string bundleName { get; private set; }

		/// <summary>
		/// The downloaded bundle; null when the download failed.
		/// </summary>
		public AssetBundle bundle { get; private set; }

		public BundleDownloadEventArgs(string bundleName, AssetBundle bundle)
		{
			this.bundleName = bundleName;
			this.bundle = bundle;
		}
	}

	/// <summary>
	/// Downloads the cross promotion's asset bundles from the content server, each on a loader
	/// GameObject of its own: a success removes the loader, a failure leaves it to the caller.
	/// </summary>
	public class CrossBundleManager
	{
		private class Loader : MonoBehaviour
		{
		}

		private static CrossBundleManager _instance;

		/// <summary>
		/// Address of the content server; the host may point it elsewhere.
		/// </summary>
		public string contentUri = AppSettings.instance.dlc.suffixContentUri;

		public event Action<BundleDownloadEventArgs> DownloadFailed;

		public static CrossBundleManager GetInstance()
		{
			if (_instance == null)
			{
				_instance = new CrossBundleManager();
			}
			return _instance;
		}

		public void GetAssetBundleWithCallback(string bundleName, Action<BundleDownloadEventArgs> onLoaded)
		{
			GetAssetBundleWithCallbacks(bundleName, onLoaded, null);
		}

		public void GetAssetBundleWithCallbacks(string bundleName, Action<BundleDownloadEventArgs> onLoaded,
			Action<BundleDownloadEventArgs> onFailed)
		{
			var loader = new GameObject(StringUtility.GetInappBundleLoaderName(bundleName)).AddComponent<Loader>();
			loader.StartCoroutine(Download(loader.gameObject, bundleName, onLoaded, onFailed));
		}

		private IEnumerator Download(GameObject loader, string bundleName, Action<BundleDownloadEventArgs> onLoaded,
			Action<BundleDownloadEventArgs> onFailed)
		{
			var www = WWW.LoadFromCacheOrDownload(contentUri + "/" + bundleName, AppSettings.instance.appInfo.assetBundleCode);
			yield return www;
			var args = new BundleDownloadEventArgs(bundleName, www.assetBundle);
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log("CrossBundleManager: download of " + bundleName + " failed: " + www.error);
				if (DownloadFailed != null)
				{
					DownloadFailed(args);
				}
				if (onFailed != null)
				{
					onFailed(args);
				}
				yield break;
			}
			UnityEngine.Object.Destroy(loader);
			onLoaded(args);
		}
	}
}
