// Stand-in for the Unity engine: Time, Application, Screen, SystemInfo, PlayerPrefs, Debug, JsonUtility, attributes
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)Engine.now; } }
		public static float deltaTime { get { return Engine.FrameTime; } }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, IPhonePlayer, Android }

	public enum SystemLanguage
	{
		Arabic, Chinese, Dutch, English, French, German, Indonesian, Italian, Japanese, Korean, Portuguese,
		Russian, Spanish, Thai, Turkish, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public enum ScreenOrientation { Portrait, Landscape }

	public static class Application
	{
		public static RuntimePlatform platform { get { return Engine.Platform; } }
		public static bool isMobilePlatform { get { return Engine.Platform == RuntimePlatform.Android || Engine.Platform == RuntimePlatform.IPhonePlayer; } }
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
		public static SystemLanguage systemLanguage { get { return Engine.SystemLanguage; } }
		public static int targetFrameRate { get; set; } = -1;
		public static void OpenURL(string url)
		{
			Engine.OpenedUrls.Add(url);
			Debug.Log("[Application] OpenURL " + url);
		}
		public static void Quit()
		{
			Engine.QuitCalled = true;
			Debug.Log("[Application] Quit");
		}
	}

	public static class Screen
	{
		public static int width { get { return Engine.ScreenWidth; } }
		public static int height { get { return Engine.ScreenHeight; } }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Engine.DeviceUniqueIdentifier; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
		public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
	}

	// Kept in <persistentDataPath>/PlayerPrefs.json, written on every change.
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}
		static Store store;
		static Store Data { get { if (store == null) Load(); return store; } }
		static string FilePath { get { return Path.Combine(Engine.PersistentDataPath, "PlayerPrefs.json"); } }

		internal static void Load()
		{
			string file = FilePath;
			store = File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
		}
		public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data)); }

		public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
		/// <summary>
		/// Each setter writes the file at once, unlike Unity, which writes prefs to disk only on
		/// Save or when the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { DeleteKey(key); Data.ints[key] = value; Save(); }
		public static void SetString(string key, string value) { DeleteKey(key); Data.strings[key] = value; Save(); }
		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key); }
		static void DeleteKey(string key)
		{
			Data.ints.Remove(key);
			Data.strings.Remove(key);
		}
	}

	// Through Newtonsoft: public fields by their names (the game's JSON data classes use public fields).
	public static class JsonUtility
	{
		/// <summary>
		/// Newtonsoft also fills public properties and skips private [SerializeField] fields.
		/// Unity's JsonUtility uses public fields and [SerializeField] fields only.
		/// </summary>
		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
}
