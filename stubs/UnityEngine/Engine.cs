// Stand-in for the Unity engine: the host-facing driver (frames, scenes, assets, input, platform)
//
// Host API (everything marked "// host"):
//   Engine.RegisterScene(name, build)          scene builder run by SceneManager.LoadScene(name); Awake/OnEnable of
//                                              what it builds run when it returns, as after a Unity scene load
//   Engine.LoadScene(name)                     loads a scene now (the next frame runs Start)
//   Engine.CreatePrefab(name)                  root of a prefab asset; objects parented under it are assets too
//                                              (set the parent before adding components)
//   Engine.RegisterAsset(path, asset)          what Resources.Load(path) returns
//   Engine.RegisterBundle(name, hash, assets, dependencies...)   an asset bundle the web requests can fetch
//   Engine.BuildManifest()                     AssetBundleManifest over the registered bundles
//   Engine.RunFrame() / RunFrames(n) / RunSeconds(s) / RunUntil(condition, maxFrames)
//   Engine.PressKey(key), Engine.ClickGuiButton(label)     input for the next frame; GuiButtons: labels drawn last frame
//   Engine.Platform, SystemLanguage, ScreenWidth, ScreenHeight, DeviceUniqueIdentifier, PersistentDataPath
//   Engine.OpenedUrls, Engine.QuitCalled, Engine.Exceptions     what the game did (read by the host)
//   Engine.Reset()                             a clean engine for the next test in the same process
//                                              (the platform, screen, language, device id and folder settings stay)
//   event Engine.FrameUpdate                   raised once a frame after Update and coroutines (tweens advance there)
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 30f; // host: the fixed step of a frame

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static double now;
		internal static int frame;
		internal static bool suspendActivation;
		static string pendingScene;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, AssetBundleManifest.Entry> bundles = new Dictionary<string, AssetBundleManifest.Entry>();
		internal static readonly HashSet<string> cachedBundles = new HashSet<string>();
		static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly List<string> guiClicks = new List<string>();
		static string persistentDataPath;

		public static event Action FrameUpdate; // host
		public static readonly List<string> GuiButtons = new List<string>(); // host
		public static readonly List<string> OpenedUrls = new List<string>(); // host
		public static bool QuitCalled; // host
		public static readonly List<Exception> Exceptions = new List<Exception>(); // host: exceptions thrown by scripts (also logged)
		public static RuntimePlatform Platform = RuntimePlatform.Android; // host
		public static SystemLanguage SystemLanguage = SystemLanguage.English; // host
		public static int ScreenWidth = 720, ScreenHeight = 1280; // host
		public static string DeviceUniqueIdentifier = "standin-device-0001"; // host

		// host: the folder behind Application.persistentDataPath; setting it reloads PlayerPrefs from there.
		public static string PersistentDataPath
		{
			get
			{
				if (persistentDataPath == null) PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
				return persistentDataPath;
			}
			set
			{
				persistentDataPath = value;
				Directory.CreateDirectory(value);
				PlayerPrefs.Load();
			}
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; } // host
		public static void RegisterAsset(string path, Object asset) { assets[path] = asset; } // host

		// host: root of a prefab asset (not live: no messages, not in the scene, not found by FindObjectOfType).
		public static GameObject CreatePrefab(string name) { return new GameObject(name, true); }

		// host: a bundle fetched by UnityWebRequestAssetBundle when the url's last path segment is its name.
		public static void RegisterBundle(string name, Hash128 hash, IDictionary<string, Object> bundleAssets, params string[] dependencies)
		{
			bundles[name] = new AssetBundleManifest.Entry
			{
				hash = hash,
				assets = new Dictionary<string, Object>(bundleAssets, StringComparer.OrdinalIgnoreCase),
				dependencies = dependencies,
			};
		}
		public static AssetBundleManifest BuildManifest() { return new AssetBundleManifest(); } // host

		// host: loads the scene now (what the next frame would do after SceneManager.LoadScene).
		public static void LoadScene(string name)
		{
			pendingScene = null;
			DoLoadScene(name);
		}
		internal static void RequestScene(string name) { pendingScene = name; }

		static void DoLoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because the host registered no such scene.");
				return;
			}
			foreach (GameObject root in roots.ToArray()) if (!root.keepOnLoad) DestroyNow(root);
			Debug.Log("[Engine] scene loaded: " + name);
			suspendActivation = true; // like Unity, Awake/OnEnable run after the whole scene is built
			try { build(); }
			catch (Exception e) { Report(e); }
			finally { suspendActivation = false; }
			foreach (GameObject root in roots.ToArray()) root.Refresh();
		}

		public static void PressKey(KeyCode key) { keys.Add(key); } // host: down, held and up in the next frame
		public static void ClickGuiButton(string label) { guiClicks.Add(label); } // host: GUILayout.Button(label) is true in the next frame

		public static void RunFrames(int count) { for (int i = 0; i < count; i++) RunFrame(); } // host
		public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds / FrameTime - 1e-4)); } // host
		// host: runs frames until the condition holds (checked before each frame); false if maxFrames ran out.
		public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				RunFrame();
			}
			return condition();
		}

		// host: one frame of fixed length.
		public static void RunFrame()
		{
			frame++;
			now += FrameTime;
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				DoLoadScene(name);
			}
			foreach (Behaviour b in RunningBehaviours())
				if (!b.started && b.enabledCalled) { b.started = true; Send(b, "Start"); }
			foreach (Behaviour b in RunningBehaviours())
				if (b.started && b.enabledCalled) Send(b, "Update");
			Coroutines.Run(false);
			try { FrameUpdate?.Invoke(); }
			catch (Exception e) { Report(e); }
			GuiButtons.Clear();
			foreach (Behaviour b in RunningBehaviours())
				if (b.started && b.enabledCalled) Send(b, "OnGUI");
			guiClicks.Clear();
			Coroutines.Run(true);
			ProcessDestroys();
			keys.Clear();
		}

		static List<Behaviour> RunningBehaviours()
		{
			var list = new List<Behaviour>();
			foreach (GameObject go in LiveObjects())
				if (go.running)
					foreach (Component c in go.components)
						if (c is MonoBehaviour b && b.enabledCalled) list.Add(b);
			return list;
		}

		// Every live object, inactive ones too, roots in order and each tree depth-first.
		internal static List<GameObject> LiveObjects()
		{
			var list = new List<GameObject>();
			foreach (GameObject root in roots.ToArray()) list.AddRange(root.Tree(true));
			return list;
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, double>(obj, now + delay));
		}

		static void ProcessDestroys()
		{
			while (true)
			{
				var due = pendingDestroys.Where(p => p.Value <= now + 1e-6).ToList();
				if (due.Count == 0) return;
				pendingDestroys.RemoveAll(p => due.Contains(p));
				foreach (var p in due) DestroyNow(p.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = go.Tree(true);
				foreach (GameObject g in tree) g.destroying = true;
				go.Refresh(); // OnDisable and coroutines stopped, as the object stops running
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components.ToArray())
					{
						if (c is Behaviour b && b.awoken) Send(b, "OnDestroy");
						c.destroyed = true;
					}
					g.destroyed = true;
					g.running = false;
				}
				Transform parent = go.transform.parentT;
				if (parent != null) parent.children.Remove(go.transform); else roots.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the Transform component is not permitted."); return; }
				c.Deactivate();
				if (c is Behaviour b && b.awoken) Send(b, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		// host: destroys every object (kept ones too), stops coroutines, clears input, time and registries.
		public static void Reset()
		{
			foreach (GameObject root in roots.ToArray()) DestroyNow(root);
			roots.Clear();
			pendingDestroys.Clear();
			Coroutines.Clear();
			keys.Clear();
			guiClicks.Clear();
			GuiButtons.Clear();
			now = 0;
			frame = 0;
			pendingScene = null;
			scenes.Clear();
			assets.Clear();
			bundles.Clear();
			cachedBundles.Clear();
			OpenedUrls.Clear();
			QuitCalled = false;
			Exceptions.Clear();
			UnityEngine.EventSystems.EventSystem.enabledSystems.Clear();
			PlayerPrefs.Load();
		}

		// Messages are found by name, public or not, the most derived declaration first (cached per type).
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void Send(Component target, string message)
		{
			var key = new KeyValuePair<Type, string>(target.GetType(), message);
			if (!messages.TryGetValue(key, out MethodInfo method))
			{
				for (Type t = key.Key; t != null && t != typeof(Component) && method == null; t = t.BaseType)
					method = t.GetMethod(message, Methods, null, Type.EmptyTypes, null);
				messages[key] = method;
			}
			if (method == null) return;
			try
			{
				object result = method.Invoke(target, null);
				if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		// Like Unity: an exception in a script is logged and the frame goes on.
		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Console.Error.WriteLine("[Exception] " + e);
		}
	}
}
