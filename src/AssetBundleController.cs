using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Stage and map prefabs downloaded as asset bundles instead of shipping in Resources. A bundle's ID
/// and its one asset's name are the StageID or MapID name.
/// </summary>
public class AssetBundleController : Singleton<AssetBundleController>
{
	private const string BUNDLE_URL_VARIABLE = "GAME_ASSET_BUNDLE_URL";
	private const string DEFAULT_BUNDLE_URL = "http://localhost:8080/bundles/";
	private const int BUNDLE_VERSION = 1;

	private const string STAGE_FOLDER = "Prefabs/Stages/";
	private const string MAP_FOLDER = "Prefabs/Maps/";

	/// <summary>
	/// A stage or map is bundled when its prefab is not shipped in Resources.
	/// </summary>
	public static bool IsBundled(string bundleID)
	{
		string folder = Enum.IsDefined(typeof(MapID), bundleID) ? MAP_FOLDER : STAGE_FOLDER;
		return (Resources.Load(folder + bundleID) as GameObject) == null;
	}

	public static bool isCached(string bundleID)
	{
		return Caching.IsVersionCached(GetBundleURL(bundleID), BUNDLE_VERSION);
	}

	/// <summary>
	/// Downloads the bundle (or takes it from the cache); the callback gets null when that fails.
	/// </summary>
	public void DownloadAssetBundle(string bundleID, Action<AssetBundle> callback)
	{
		StartCoroutine(DownloadAssetBundleRoutine(bundleID, callback));
	}

	/// <summary>
	/// Loads the asset from the bundle and unloads the bundle; the callback gets null when either is
	/// missing.
	/// </summary>
	public void LoadAssetFromBundle(string bundleID, string assetName, Action<object> callback)
	{
		DownloadAssetBundle(bundleID, (AssetBundle assetBundle) =>
		{
			UnityEngine.Object asset = null;
			if (assetBundle != null)
			{
				asset = assetBundle.LoadAsset(assetName);
				assetBundle.Unload(false);
			}

			if (callback != null)
			{
				callback(asset);
			}
		});
	}

	private IEnumerator DownloadAssetBundleRoutine(string bundleID, Action<AssetBundle> callback)
	{
		WWW download = WWW.LoadFromCacheOrDownload(GetBundleURL(bundleID), BUNDLE_VERSION);
		yield return download;

		AssetBundle assetBundle = null;
		if (string.IsNullOrEmpty(download.error))
		{
			assetBundle = download.assetBundle;
		}
		else
		{
			Debug.LogError("Asset bundle " + bundleID + " could not be downloaded: " + download.error);
		}
		download.Dispose();

		if (callback != null)
		{
			callback(assetBundle);
		}
	}

	private static string GetBundleURL(string bundleID)
	{
		string url = Environment.GetEnvironmentVariable(BUNDLE_URL_VARIABLE);
		if (string.IsNullOrEmpty(url))
		{
			url = DEFAULT_BUNDLE_URL;
		}
		if (!url.EndsWith("/"))
		{
			url += "/";
		}
		return url + bundleID;
	}
}
