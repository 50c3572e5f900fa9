// Stand-in for the Unity engine: Resources, placeholder assets, asset bundles, manifest and Caching
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		// The host's registry first, else a TextAsset from <app folder>/Resources/<path>.json or .txt.
		public static Object Load(string path)
		{
			if (Engine.assets.TryGetValue(path, out Object asset)) return asset;
			foreach (string ext in new[] { ".json", ".txt" })
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}
	}

	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset(string text) { content = text ?? ""; }
		public string text { get { return content; } }
		public override string ToString() { return content; }
	}

	// Blank placeholders: the host makes them with new, e.g. new Sprite { name = "coin" }.
	public class Texture : Object { }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}
	public class Sprite : Object { }
	public class Font : Object { }
	public class AudioClip : Object
	{
		public float length { get; set; } = 1f; // host may set; AudioSource.isPlaying ends after it unless looping
	}

	public class AssetBundle : Object
	{
		internal Dictionary<string, Object> assets;
		public Object LoadAsset(string name)
		{
			if (assets.TryGetValue(name, out Object asset)) return asset;
			return assets.TryGetValue(Path.GetFileNameWithoutExtension(name), out asset) ? asset : null;
		}
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name) as T; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	// Reads the host's bundle registry as it is when asked.
	public class AssetBundleManifest : Object
	{
		internal class Entry
		{
			public Hash128 hash;
			public Dictionary<string, Object> assets;
			public string[] dependencies;
		}

		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			return Engine.bundles.TryGetValue(assetBundleName, out Entry e) ? e.hash : default(Hash128);
		}
		public string[] GetAllDependencies(string assetBundleName)
		{
			var all = new List<string>();
			AddDependencies(assetBundleName, all);
			return all.ToArray();
		}
		static void AddDependencies(string name, List<string> all)
		{
			if (!Engine.bundles.TryGetValue(name, out Entry e)) return;
			foreach (string d in e.dependencies)
				if (!all.Contains(d)) { all.Add(d); AddDependencies(d, all); }
		}
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		// True once GetAssetBundle(url, hash, crc) downloaded that version (keyed by the url's last path segment).
		public static bool IsVersionCached(string url, Hash128 hash) { return Engine.cachedBundles.Contains(CacheKey(url, hash)); }
		internal static string CacheKey(string url, Hash128 hash) { return BundleName(url) + "#" + hash; }
		internal static string BundleName(string url)
		{
			string path = url.Split('?')[0].TrimEnd('/');
			return path.Substring(path.LastIndexOf('/') + 1);
		}
	}
}
