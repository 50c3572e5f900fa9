// The host: plays the part of the Unity scenes and prefabs (objects, components and the references they hold).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServerStandIn;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class GameHost
{
	public const string TestGrowAnimationScene = "TestGrowAnimation";

	public static StandInServer Server;
	public static string DataPath;

	// A fresh world: clean engine, an emulated Android phone, the persistent folder (a new temp one by
	// default; emptied unless keepData), every scene and prefab registered, the game server running.
	public static void Setup(string dataPath = null, bool keepData = false)
	{
		Engine.Reset();
		Engine.Platform = RuntimePlatform.Android;
		Engine.ScreenWidth = 720;
		Engine.ScreenHeight = 1280;
		Engine.SystemLanguage = SystemLanguage.English;
		DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "GameHost-" + Guid.NewGuid().ToString("N"));
		if (!keepData && Directory.Exists(DataPath))
		{
			Directory.Delete(DataPath, true);
		}
		Engine.PersistentDataPath = DataPath;
		GlobalSetting.LoadConfigData();
		if (Server == null)
		{
			Server = new StandInServer();
		}
		if (!Server.IsRunning)
		{
			Server.Start(GlobalSetting.ConfigData.ServerUrl);
		}
		RegisterScenes();
		RegisterPrefabs();
	}

	// What Unity does on launch: loads the first scene.
	public static void Start()
	{
		Engine.LoadScene(SceneType.FirstLoad.ToString());
	}

	// The popups open under the popup layer, bottom first, by PopupType name.
	public static List<string> OpenPopups()
	{
		Transform layer = MonoSingleton<PopupManager>.Instance.popupLayer;
		var names = new List<string>();
		if (layer != null)
		{
			foreach (Transform t in layer)
			{
				if (t.GetComponent<Popup>() != null)
				{
					names.Add(t.name.Replace("(Clone)", ""));
				}
			}
		}
		return names;
	}

	public static void RegisterScenes()
	{
		Engine.RegisterScene(SceneType.FirstLoad.ToString(), BuildFirstLoad);
		Engine.RegisterScene(SceneType.Title.ToString(), () => new GameObject("SceneTitle").AddComponent<SceneTitle>());
		Engine.RegisterScene(SceneType.Lobby.ToString(), BuildLobby);
		Engine.RegisterScene(SceneType.GretelsTree.ToString(), BuildGretelsTree);
		Engine.RegisterScene(SceneType.ChristmasTree.ToString(), BuildChristmasTree);
		Engine.RegisterScene(TestGrowAnimationScene, BuildTestGrowAnimation);
	}

	// ---- helpers --------------------------------------------------------------------------------

	// A new object under parent (a prefab's object when parent belongs to a prefab).
	public static GameObject Obj(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	public static GameObject Obj<T>(Transform parent, string name) where T : Component
	{
		GameObject go = Obj(parent, name);
		Fill(go.AddComponent<T>());
		return go;
	}

	// A prefab asset whose root carries the given components, their fields filled.
	public static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = Engine.CreatePrefab(name);
		foreach (Type t in components)
		{
			Fill(go.AddComponent(t));
		}
		return go;
	}

	public static Sprite[] Sprites(string name, int count)
	{
		return Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();
	}

	// Fills the null serialized public fields a scene or prefab would have set: a GameObject or a
	// component gets a fresh child object (a field named *Prefab* gets a blank prefab asset), a Sprite
	// or Font a blank placeholder. Arrays keep their length (a null array gets 3) and get their null
	// entries filled. Components made here of the game's own classes are filled in turn.
	public static T Fill<T>(T component) where T : Component
	{
		foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(HideInInspector), false))
			{
				continue;
			}
			Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			if (!Fillable(type))
			{
				continue;
			}
			if (f.FieldType.IsArray)
			{
				Array array = (Array)f.GetValue(component) ?? Array.CreateInstance(type, 3);
				for (int i = 0; i < array.Length; i++)
				{
					if ((Object)array.GetValue(i) == null)
					{
						array.SetValue(Make(component.transform, f.Name + "_" + i, type), i);
					}
				}
				f.SetValue(component, array);
			}
			else if ((Object)f.GetValue(component) == null)
			{
				f.SetValue(component, Make(component.transform, f.Name, type));
			}
		}
		return component;
	}

	static bool Fillable(Type t)
	{
		return t == typeof(GameObject) || t == typeof(Sprite) || t == typeof(Font) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
	}

	static Object Make(Transform parent, string name, Type type)
	{
		if (type == typeof(Sprite) || type == typeof(Font))
		{
			Object asset = (Object)Activator.CreateInstance(type);
			asset.name = name;
			return asset;
		}
		if (type == typeof(GameObject) && name.Contains("Prefab"))
		{
			return Engine.CreatePrefab(name);
		}
		GameObject go = Obj(parent, name);
		if (type == typeof(GameObject))
		{
			return go;
		}
		if (typeof(Transform).IsAssignableFrom(type))
		{
			return go.transform;
		}
		Component c = go.AddComponent(type);
		return type.Assembly == typeof(Popup).Assembly ? Fill(c) : c;
	}

	// ---- scenes ---------------------------------------------------------------------------------

	// The first scene: the scene script and the kept managers the game finds (UI, popups, banners, net check).
	public static void BuildFirstLoad()
	{
		new GameObject("SceneFirstLoad").AddComponent<SceneFirstLoad>();

		// The currency layers and the popup layer are siblings under one UI root.
		GameObject ui = new GameObject("UIRoot");
		ui.AddComponent<EventSystem>();
		UIManager uiManager = ui.AddComponent<UIManager>();
		uiManager.sprServerRewardItemTypes = Sprites("ItemIcon_", 36);
		uiManager.sprChristmasDecos = Sprites("ChristmasDeco_", 20);
		uiManager.sprSocks = Sprites("Sock_", 2);
		uiManager.couponPositions = new[] { new Vector3(0, 560, 0), new Vector3(0, 480, 0), new Vector3(-220, 560, 0) };
		uiManager.decoEffectGood = Prefab("DecoEffectGood", typeof(Animator));
		Fill(uiManager);
		uiManager.objLoading.SetActive(false);
		uiManager.imageSceneFade.gameObject.SetActive(false);
		uiManager.tutorialBlockerEvent.objTouchBlocker.SetActive(false);
		Fill(ui.AddComponent<PopupManager>());
		Fill(ui.AddComponent<BannerManager>());

		IRVManager irv = Fill(new GameObject("IRVManager").AddComponent<IRVManager>());
		irv.internetReachabilityVerifier.customMethodURL = GlobalSetting.ConfigData.ServerUrl;
	}

	static readonly Dictionary<LobbyIconType, Type> IconClasses = new Dictionary<LobbyIconType, Type>
	{
		{ LobbyIconType.SweetGarden, typeof(LobbyIconSweetGarden) },
		{ LobbyIconType.ChristmasEvent, typeof(LobbyIconChristmasEvent) },
		{ LobbyIconType.StepSpin, typeof(LobbyIconStepSpin) },
		{ LobbyIconType.CommonSeasonEventSpin, typeof(LobbyIconSeasonEventSpin) },
		{ LobbyIconType.CrossPromotion, typeof(LobbyIconCrossPromotion) },
		{ LobbyIconType.SeasonEventSalePackage, typeof(LobbyIconSeasonEventPack) },
	};

	// The lobby: a kept scene root with its cameras, and LobbyManager under it (not a root, so not kept by MonoSingleton).
	public static void BuildLobby()
	{
		GameObject root = new GameObject("Lobby");
		SceneLobby scene = Fill(root.AddComponent<SceneLobby>());
		scene.DontDestroyAtSceneChange = true;

		LobbyManager lobby = Obj(root.transform, "LobbyManager").AddComponent<LobbyManager>();
		lobby.LobbyCamera = scene.LobbyCamera;

		// The map's scroll view (LimitScrollRect) holds the scrolled content; maps load into it.
		GameObject view = Obj(root.transform, "MapScrollView");
		((RectTransform)view.transform).sizeDelta = new Vector2(Engine.ScreenWidth, Engine.ScreenHeight);
		GameObject content = Obj(view.transform, "MapContent");
		lobby.mapScrollContent = (RectTransform)content.transform;
		lobby.mapScrollContent.sizeDelta = new Vector2(2990, 10);
		LimitScrollRect scroll = view.AddComponent<LimitScrollRect>();
		scroll.content = lobby.mapScrollContent;
		scroll.viewport = (RectTransform)view.transform;
		lobby.PositionMap = content.transform;
		lobby.PositionProfileParent = Obj(content.transform, "ProfileFrames").transform;
		lobby.ComingSoonCloud = new[] { Obj(content.transform, "ComingSoonCloud_0"), Obj(content.transform, "ComingSoonCloud_1") };
		lobby.ComingSoonCloud[0].transform.localPosition = new Vector3(900, 40, 0);
		lobby.ComingSoonCloud[1].transform.localPosition = new Vector3(1300, -40, 0);
		lobby.ButtonComingSoon = Obj<Button>(content.transform, "ButtonComingSoon");

		lobby.SideIconLocation = Obj(root.transform, "SideIconLocation").transform;
		lobby.BottomIconLocation = Obj(root.transform, "BottomIconLocation").transform;
		for (int i = 0; i < lobby.listLobbyIcons.Length; i++)
		{
			LobbyIconType type = (LobbyIconType)i;
			GameObject icon = Obj(lobby.SideIconLocation, "LobbyIcon" + type);
			Fill(icon.AddComponent(IconClasses.TryGetValue(type, out Type t) ? t : typeof(LobbyIcon)));
			icon.GetComponent<LobbyIcon>().ObjNotice.SetActive(false);	// the badge is off until the lobby turns it on
			lobby.listLobbyIcons[i] = icon;
		}
		lobby.AmazonChallengeIcon = Obj(lobby.SideIconLocation, "AmazonChallengeIcon");
		lobby.TextMessageAlarmCount = Obj(Obj(root.transform, "MessageAlarm").transform, "TextMessageAlarmCount").AddComponent<Text>();

		lobby.PrefabLevelBallButtonNormal = Prefab("LevelBallButtonNormal", typeof(UILevelBallButton));
		lobby.PrefabLevelBallButtonBonus = Prefab("LevelBallButtonBonus", typeof(UILevelBallButton));
		lobby.PrefabLevelBallButtonBonus.GetComponent<UILevelBallButton>().m_LevelBallType = UILevelBallButton.LevelBallType.Bonus;
		lobby.PrefabProfileFrameUser = Prefab("ProfileFrameUser", typeof(FacebookPopup.UILobbyProfileFrame), typeof(TweenPosition));
		lobby.PrefabProfileFrameFriend = Prefab("ProfileFrameFriend", typeof(FacebookPopup.UILobbyProfileFrame));
		lobby.PrefabUIDownloadEpisode = Prefab("UIDownloadEpisode", typeof(UIDownloadEpisode));
		lobby.SpriteLevelBallModeType = Sprites("LevelBall_", 4);
		// The rest: the sub-menu and its toggles, the option button, the effect prefabs.
		Fill(lobby);
	}

	public static void BuildGretelsTree()
	{
		SceneGretelsTree scene = new GameObject("GretelsTree").AddComponent<SceneGretelsTree>();
		for (int i = 0; i < 3; i++)
		{
			// The collect effect's Animator gets the "End" trigger; the fruit button is bound to a reward.
			scene.EffectPrefabFruitsGet[i] = Prefab("EffectPrefabFruitsGet_" + i, typeof(Animator));
			scene.PrefabButtonFruits[i] = Prefab("ButtonFruit_" + i, typeof(ButtonFruitReward));
		}
		Fill(scene);
	}

	public static void BuildChristmasTree()
	{
		SceneChristmasTree scene = new GameObject("ChristmasTree").AddComponent<SceneChristmasTree>();
		Transform t = scene.transform;
		scene.rewardMileStones = new GameObject[3];
		scene.rewardMileStoneTexts = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			scene.rewardMileStones[i] = Obj<Image>(t, "RewardMileStone_" + i);
			scene.rewardMileStoneTexts[i] = Obj<Text>(scene.rewardMileStones[i].transform, "Score").GetComponent<Text>();
		}
		// One slot per decoration of the event (the event data has 8).
		scene.decoObjs = Enumerable.Range(0, 8).Select(i => Obj<Image>(t, "Deco_" + i)).ToArray();
		Fill(scene);
	}

	public static void BuildTestGrowAnimation()
	{
		Fill(new GameObject(TestGrowAnimationScene).AddComponent<TestGrowAnimationSceneGretelsTree>());
	}

	// ---- prefabs and bundles --------------------------------------------------------------------

	static readonly Dictionary<PopupType, Type> PopupClasses = new Dictionary<PopupType, Type>
	{
		{ PopupType.PopupInductFacebookLogin, typeof(PopupFacebookLogin) },
		{ PopupType.PopupSecretSale, typeof(PopupShopSalesCoinByPush) },
		{ PopupType.PopupBoosterPack2, typeof(PopupBoosterPack) },
		{ PopupType.PopupUpdate, typeof(PopupCombination) },
		{ PopupType.PopupUpdateForce, typeof(PopupCombination) },
		{ PopupType.PopupCommonAlarm, typeof(PopupCombination) },
		{ PopupType.PopupEventStepSpinReward, typeof(PopupStepSpinReward) },
	};

	public static void RegisterPrefabs()
	{
		foreach (PopupType type in Enum.GetValues(typeof(PopupType)))
		{
			if (type != PopupType.PopupNone)
			{
				Engine.RegisterAsset("Popup/" + type, BuildPopup(type));
			}
		}

		foreach (int episode in new[] { 1, 2, 3, LobbyManager.EXTRA_STAGE_EPISODE })
		{
			Engine.RegisterAsset("PrefabEpisodeMap/Episode_" + episode, Prefab("Episode_" + episode, typeof(UIEpisodeMap)));
		}
		// The bundle episodes carry a Resources level-ball file's text under their own name.
		string levelBalls = Utils.GetResourcesStringFile("LevelBallPoint/LevelBall_1");
		for (int n = LobbyManager.BASE_EPISODE_RES_DATA + 1; n <= LobbyManager.MAX_EPISODE_BUNDLE; n++)
		{
			Engine.RegisterBundle("ep_" + n, Hash128.Parse(n.ToString("x32")), new Dictionary<string, Object>
			{
				{ "Episode_" + n, Prefab("Episode_" + n, typeof(UIEpisodeMap)) },
				{ "LevelBall_" + n, new TextAsset(levelBalls) { name = "LevelBall_" + n } },
			});
		}
		Engine.RegisterBundle("Android", Hash128.Parse("a0".PadLeft(32, '0')), new Dictionary<string, Object> { { "AssetBundleManifest", Engine.BuildManifest() } });

		// Gretel's trees: one step object with an Animator per growth step of the server's tree table.
		var steps = ((JArray)Server.Tables["m_SPEC_TREE"]).GroupBy(r => (int)r["tree_code"]).ToDictionary(g => g.Key, g => g.Max(r => (int)r["step"]));
		foreach (KeyValuePair<int, int> tree in steps)
		{
			Engine.RegisterAsset("UI/GretelsTree/Tree/Tree_" + tree.Key, BuildTree(tree.Key, tree.Value));
		}

		Engine.RegisterAsset("LobbyMapWitchAnimation", Prefab("LobbyMapWitchAnimation", typeof(Animator)));
		Engine.RegisterAsset("Banner/" + BannerType.BannerUpdate, Prefab(BannerType.BannerUpdate.ToString(), typeof(BannerUpdateNotification)));
	}

	// Popup/<type>: the popup class of that name, else the class the scripts cast it to, else a plain Popup.
	public static GameObject BuildPopup(PopupType type)
	{
		Type cls;
		if (!PopupClasses.TryGetValue(type, out cls))
		{
			cls = typeof(Popup).Assembly.GetType(type.ToString());
			if (cls == null || !typeof(Popup).IsAssignableFrom(cls))
			{
				cls = typeof(Popup);
			}
		}
		GameObject go = Prefab(type.ToString(), cls);
		Popup popup = go.GetComponent<Popup>();
		// Rows and slots the popups fill by looking into their children.
		if (popup is PopupTreeList treeList)
		{
			Obj<Text>(treeList.ObjBaseTreeItem.transform, "TextCost");
			Obj<Button>(treeList.ObjBaseTreeItem.transform, "ButtonPlant");
		}
		else if (popup is PopupFortuneCookie cookie)
		{
			Fill(cookie.ObjBaseQuestList.AddComponent<ItemsQuestList>());
		}
		else if (popup is PopupGacha gacha)
		{
			foreach (GameObject reward in gacha.Rewards1.Concat(gacha.Rewards2))
			{
				Obj<Image>(reward.transform, "ImageItem");
				Obj<Text>(reward.transform, "TextCount");
			}
		}
		return go;
	}

	public static GameObject BuildTree(int treeCode, int stepCount)
	{
		GameObject go = Engine.CreatePrefab("Tree_" + treeCode);
		TreeObject tree = go.AddComponent<TreeObject>();
		tree.TreeCode = treeCode;
		tree.MaxGrowStep = stepCount;
		tree.StepObjects = new GameObject[stepCount];
		tree.PosFruits = new Vector2[stepCount];
		tree.PosPlantOrGrowButton = new Vector2[stepCount];
		for (int i = 0; i < stepCount; i++)
		{
			tree.StepObjects[i] = Obj<Animator>(go.transform, "Step_" + (i + 1));
			tree.StepObjects[i].SetActive(false);
			tree.PosFruits[i] = new Vector2(-90 + 60 * i, 120 + 40 * i);
			tree.PosPlantOrGrowButton[i] = new Vector2(0, -60 - 20 * i);
		}
		return go;
	}
}
