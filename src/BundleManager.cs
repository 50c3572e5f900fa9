/*
 * Downloads asset bundles inside coroutines using UnityWebRequest and keeps them in a dictionary
 * by name. LoadManifest should finish, signalled by isReady, before LoadBundle runs. With the
 * manifest, LoadBundle can also fetch dependencies and request bundles by hash. Callers then check
 * IsBundleLoaded before GetAssetFromBundle and release bundles with UnloadAssetBundle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

// Asset bundles of the episode maps, downloaded from ConfigData.BundleUrl.
public class BundleManager
{
	public static BundleManager instance { get { return Singleton<BundleManager>.Instance; } }

	/// <summary>
	/// Set even when the manifest download fails, so it marks that the attempt finished, not that
	/// it succeeded.
	/// </summary>
	public bool isReady;
	public AssetBundleManifest Manifest;

	private readonly Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();

	public string GetBundleUrl()
	{
		return GlobalSetting.ConfigData.BundleUrl;
	}

	public IEnumerator LoadManifest()
	{
		// The name is appended straight onto BundleUrl, so the configured URL must end with its
		// separator.
		UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(GetBundleUrl() + "Android");
		yield return request.SendWebRequest();
		AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);
		if (bundle != null)
			Manifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
		// Without a manifest bundles are still loaded, uncached and by name only.
		isReady = true;
	}

	// Loads the bundle and its dependencies; a bundle the server lacks stays not loaded.
	public IEnumerator LoadBundle(string name)
	{
		List<string> names = new List<string>();
		if (Manifest != null)
			names.AddRange(Manifest.GetAllDependencies(name));
		names.Add(name);

		foreach (string bundleName in names)
		{
			// Names already loaded are skipped, so a dependency shared by several bundles
			// downloads only once.
			if (loadedBundles.ContainsKey(bundleName))
				continue;

			string url = GetBundleUrl() + bundleName;
			// With a manifest, the hash lets Unity cache the bundle by version, and a CRC of 0
			// turns off the CRC check.
			UnityWebRequest request = Manifest != null ? UnityWebRequestAssetBundle.GetAssetBundle(url, Manifest.GetAssetBundleHash(bundleName), 0) : UnityWebRequestAssetBundle.GetAssetBundle(url);
			yield return request.SendWebRequest();
			AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);
			// A failed download adds no entry, so a later LoadBundle call tries that bundle again.
			if (bundle != null)
				loadedBundles[bundleName] = bundle;
		}
	}

	public bool IsBundleLoaded(string name)
	{
		return loadedBundles.ContainsKey(name);
	}

	public Object GetAssetFromBundle(string bundle, string asset)
	{
		// Throws KeyNotFoundException when the bundle is not loaded.
		return loadedBundles[bundle].LoadAsset(asset);
	}

	public void UnloadAssetBundle(string name)
	{
		if (loadedBundles.ContainsKey(name))
		{
			// Unload(false) keeps alive any assets already loaded from the bundle.
			loadedBundles[name].Unload(false);
			loadedBundles.Remove(name);
		}
	}
}
