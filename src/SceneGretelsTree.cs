/*
 * Runs a tree-growing screen. The player plants a tree with star candy, waters it step by step,
 * and collects fruit rewards that can appear as it grows. Persistent state lives in
 * PlayerDataManager: tree code, depth, water, star candy and the list of opened fruit rewards.
 * Per-step costs and reward weights come from ServerDataTable.m_dicTableTree, keyed by tree code.
 * OnSceneShow loads or resets the tree, and both planting and growing end in the PlayTreeGrow
 * coroutine, which rolls fruit through GrowTree. Collecting a fruit runs
 * ReceiveCompleteFruitsReward, then CompleteReceiveRewardItem (for coins, after a network reply),
 * and at max depth the popup's close handler resets the tree.
 */
using System.Collections;
using dorteria;
using UnityEngine;
using UnityEngine.UI;

public class SceneGretelsTree : SceneClass
{
	/// <summary>
	/// Upper bound for tree codes; PlantTree clamps its argument to this, so a code of 10 becomes
	/// 8.
	/// </summary>
	public static readonly int MaxTree = 8;

	/// <summary>
	/// Tree code loaded when the player's tree prefab is missing, and the tree the first-time
	/// tutorial forces.
	/// </summary>
	public static readonly int BaseTreeCode = 1;

	public ButtonPlantStatus ButtonTreePlantOrGrow;

	[HideInInspector]
	public ButtonFruitReward[] ButtonFruits = new ButtonFruitReward[3];

	/// <summary>
	/// Collect effects, indexed by the reward's step minus 2 and clamped to the last element.
	/// </summary>
	public GameObject[] EffectPrefabFruitsGet = new GameObject[3];

	/// <summary>
	/// Produce effects, indexed by depth minus 2 and clamped to the last element; PlayOpenFruits
	/// spawns them.
	/// </summary>
	public GameObject[] EffectPrefabFruitsProduce = new GameObject[3];

	public GameObject[] PrefabButtonFruits = new GameObject[3];

	/// <summary>
	/// Animator of the collect effect spawned in ReceiveCompleteFruitsReward. When it is null,
	/// CompleteReceiveRewardItem skips the whole end animation and reward popup.
	/// </summary>
	private Animator CurrentReceiveFruitsRewardAnimator;

	[HideInInspector]
	public TreeObject CurrentTreeObject;

	/// <summary>
	/// True while grow, fruit and collect animations run; OnPressButtonBack ignores presses while
	/// it is set.
	/// </summary>
	private bool DisableBackKey;

	public GameObject HideObjPlant1;

	public GameObject HideObjPlant2;

	public GameObject HideObjWater;

	/// <summary>
	/// Looping collect sound, started in ReceiveCompleteFruitsReward and stopped in
	/// CompleteReceiveRewardItem.
	/// </summary>
	private AudioSource loopSound;

	public Transform MainPanelTransform;

	/// <summary>
	/// Shown from the start of a fruit collect until CompleteReceiveRewardItem finishes.
	/// OnSceneShow hides it.
	/// </summary>
	public GameObject ObjBlocker;

	public GameObject ObjMenuBarStarCandy;

	public GameObject ObjMenuBarWater;

	public UpdateStarCandy objStarCandyMenu;

	public UpdateWater objWaterMenu;

	public Camera UICamera;

	public CanvasScaler UICanvasScalar;

	public Animator WateringAnimator;

	public Camera WaterCurrencyCamera;

	public Camera StarCandyCurrencyCamera;

	public GretelsTreeGage TreeGage;

	public Image bgImage;

	/// <summary>
	/// Static, so shower state outlives this instance; OnSceneShow calls TurnOffRainShower on every
	/// show.
	/// </summary>
	public static bool isRainShower;

	/// <summary>
	/// Grows finished since the last shower start or stop, counted at the end of PlayTreeGrow.
	/// </summary>
	public static int rainShowerCount;

	/// <summary>
	/// Grows allowed in one shower, set by TurnOnRainShower.
	/// </summary>
	public static int maxRainShowerCount;

	public override void Awake()
	{
		base.Awake();
	}

	private void Start()
	{
	}

	public override void SetCoinCurrencyUI()
	{
		// Hides the coin layer on this scene; the coupon and cookie overrides below do the same
		// for their own layers.
		MonoSingleton<UIManager>.Instance.HideCoinCurrentMenuLayer();
	}

	public override void SetCouponCurrencyUI()
	{
		MonoSingleton<UIManager>.Instance.HideCouponCurrentMenuLayer();
	}

	public override void SetCookieCurrencyUI()
	{
		MonoSingleton<UIManager>.Instance.HideCookieCurrentMenuLayer();
	}

	/// <summary>
	/// A tree of a different code is destroyed before loading. The prefab path uses CurrentTreeCode
	/// from player data, not the treeCode argument. When the prefab is missing, the code falls back
	/// to tree 1.
	/// </summary>
	private void LoadTreeObject(int treeCode)
	{
		if (CurrentTreeObject && CurrentTreeObject.TreeCode != treeCode)
		{
			Object.Destroy(CurrentTreeObject.gameObject);
			CurrentTreeObject = null;
		}
		if (!CurrentTreeObject)
		{
			GameObject treeObj = Resources.Load("UI/GretelsTree/Tree/Tree_" + MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode) as GameObject;
			if (treeObj == null)
			{
				MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode = BaseTreeCode;
				treeObj = Resources.Load("UI/GretelsTree/Tree/Tree_" + MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode) as GameObject;
			}
			// Parents without keeping world position, then zeroes the local position so the tree
			// sits at the panel origin.
			treeObj = Object.Instantiate(treeObj);
			treeObj.gameObject.SetActive(true);
			treeObj.gameObject.transform.SetParent(MainPanelTransform, false);
			treeObj.transform.localPosition = Vector3.zero;
			CurrentTreeObject = treeObj.GetComponent<TreeObject>();
			// The max grow step comes from the table row of the tree actually loaded, which is
			// BaseTreeCode after a fallback.
			CurrentTreeObject.SetData(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode, MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode].MaxGrowStep);
			// Passes false here, while PlayTreeGrow passes true right after a grow.
			CurrentTreeObject.UpdateStatus(false);
		}
	}

	public override IEnumerator OnSceneShow()
	{
		Application.targetFrameRate = GlobalSetting.FPS;
		MonoSingleton<PopupManager>.Instance.CloseAllPopup(false);
		ObjBlocker.SetActive(false);
		SoundManager.PlayConnection("GretelsTree", false);
		// The pack popup opens with type 3 on every show except during the first-time tutorial.
		if (MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.currentBlockerType != TutorialBlockerType.GretelsTreeFirst)
		{
			PopupGretelsPack popupGretelsPack = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGretelsPack) as PopupGretelsPack;
			if (popupGretelsPack)
			{
				popupGretelsPack.SetPopup(3);
			}
		}
		// A tree object is loaded only once something is planted (depth above 0). The tutorial
		// branch below loads its own tree.
		if (MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth > 0 && MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.currentBlockerType != TutorialBlockerType.GretelsTreeFirst)
		{
			LoadTreeObject(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode);
		}
		// Tutorial setup replaces all pending fruit with one 220-water reward at step 4 and calls
		// SetGretelsTreeStatus with BaseTreeCode and 4, so a collectible fruit is on screen.
		if (MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.currentBlockerType == TutorialBlockerType.GretelsTreeFirst)
		{
			MonoSingleton<PlayerDataManager>.Instance.OpenedTreeFruitsRewards.Clear();
			MonoSingleton<PlayerDataManager>.Instance.OpenedTreeFruitsRewards.Add(new TreeFruitReward(4, (int)ServerItemIndex.Water, 220));
			MonoSingleton<PlayerDataManager>.Instance.SetGretelsTreeStatus(BaseTreeCode, 4);
			LoadTreeObject(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode);
			CurrentTreeObject.UpdateStatus(false);
			UpdateFruitsReward();
		}
		else if (MonoSingleton<PlayerDataManager>.Instance.OpenedTreeFruitsRewards.Count == 0 && CurrentTreeObject != null && MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth == CurrentTreeObject.MaxGrowStep)
		{
			MonoSingleton<PlayerDataManager>.Instance.ResetGretelsTree();
			if (CurrentTreeObject)
			{
				CurrentTreeObject.DiscardTree();
				TreeGage.ResetGage();
			}
		}
		else if (MonoSingleton<PlayerDataManager>.Instance.OpenedTreeFruitsRewards.Count > 0)
		{
			UpdateFruitsReward();
			if (CurrentTreeObject)
			{
				CurrentTreeObject.UpdateStatus(false);
			}
		}
		else if (CurrentTreeObject)
		{
			CurrentTreeObject.UpdateStatus(false);
		}
		TurnOffRainShower();
		UpdateTreePlantOrGrowButtonStatus();
		// The gage receives the step index depth minus 1, so depth 0 passes -1.
		TreeGage.Setdata(MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode], MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth - 1, false);
		yield return null;
	}

	public override void OnSceneHideStart()
	{
	}

	public override void OnSceneHideEnd()
	{
	}

	public void TurnOnRainShower()
	{
		isRainShower = true;
		// A blue background marks shower mode; TurnOffRainShower restores white.
		bgImage.color = Color.blue;
		rainShowerCount = 0;
		// With 7 star candy the shower allows 6 grows; with 15 it allows 3.
		if (MonoSingleton<PlayerDataManager>.Instance.StarCandyCount < 10)
		{
			maxRainShowerCount = 6;
		}
		else
		{
			maxRainShowerCount = 3;
		}
		UpdateTreePlantOrGrowButtonStatus();
	}

	public void TurnOffRainShower()
	{
		isRainShower = false;
		bgImage.color = Color.white;
		rainShowerCount = 0;
		UpdateTreePlantOrGrowButtonStatus();
	}

	private void Update()
	{
		// Polled each frame. While the button shows Disabled, it is refreshed as soon as
		// IsEnableUserAction reports a possible action, for example after water is added.
		if (ButtonTreePlantOrGrow.CurrentStatus == ButtonPlantStatus.Status.Disabled && IsEnableUserAction())
		{
			UpdateTreePlantOrGrowButtonStatus();
		}
	}

	/// <summary>
	/// Places the plant/grow button and sets its status from the current depth. The position is
	/// PosPlantOrGrowButton indexed by depth and clamped to the last entry: with 3 positions and
	/// depth 5, index 2 is used.
	/// </summary>
	public void UpdateTreePlantOrGrowButtonStatus()
	{
		ButtonTreePlantOrGrow.gameObject.SetActive(true);
		if (CurrentTreeObject && MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth < CurrentTreeObject.MaxGrowStep)
		{
			if (CurrentTreeObject)
			{
				ButtonTreePlantOrGrow.transform.SetLocalPosition(CurrentTreeObject.PosPlantOrGrowButton[Mathf.Min(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth, CurrentTreeObject.PosPlantOrGrowButton.Length - 1)].x, CurrentTreeObject.PosPlantOrGrowButton[Mathf.Min(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth, CurrentTreeObject.PosPlantOrGrowButton.Length - 1)].y, 0f);
			}
			else
			{
				ButtonTreePlantOrGrow.transform.SetLocalPositionY(-23f);
			}
		}
		// Depth 0 means nothing is planted: the button shows Plant at a fixed Y with cost 0.
		if (MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth == 0)
		{
			ButtonTreePlantOrGrow.transform.SetLocalPositionY(-23f);
			ButtonTreePlantOrGrow.SetStatus(0, false, ButtonPlantStatus.Status.Plant);
		}
		else if (CurrentTreeObject && MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth == CurrentTreeObject.MaxGrowStep)
		{
			ButtonTreePlantOrGrow.gameObject.SetActive(false);
		}
		else
		{
			// Pending fruit hides the button, but its status is still set below.
			if (MonoSingleton<PlayerDataManager>.Instance.OpenedTreeFruitsRewards.Count > 0)
			{
				ButtonTreePlantOrGrow.gameObject.SetActive(false);
			}
			// StepDatas is indexed by depth minus 1. At depth 2, entry 1's GrowWaterCost is
			// compared with the water count, and the result selects Disabled or Start.
			int index = MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth - 1;
			if (MonoSingleton<PlayerDataManager>.Instance.WaterCount < MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode].StepDatas[index].GrowWaterCost)
			{
				ButtonTreePlantOrGrow.SetStatus(MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode].StepDatas[index].GrowWaterCost, true, ButtonPlantStatus.Status.Disabled);
			}
			else
			{
				ButtonTreePlantOrGrow.SetStatus(MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode].StepDatas[index].GrowWaterCost, true, ButtonPlantStatus.Status.Start);
			}
		}
	}

	public void OnPressButtonBack()
	{
		// Goes to the lobby only when no animation holds DisableBackKey and the first tree
		// tutorial is not running.
		if (!DisableBackKey && MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.currentBlockerType != TutorialBlockerType.GretelsTreeFirst)
		{
			SoundSFX.Play(SFXIndex.ButtonClick);
			MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Lobby);
		}
	}

	public void OnPressButtonTreePlantOrGrow()
	{
		// During the first tutorial, presses count only while the tutorial waits for this button
		// or for tree selection.
		if (MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.currentBlockerType == TutorialBlockerType.GretelsTreeFirst && MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.currentBlockerEventScriptData.eventType != TutorialBlockerEventType.WaitGretelsTreePlanOrGrowButton && MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.currentBlockerEventScriptData.eventType != TutorialBlockerEventType.WaitGretelsTreeSelectTree)
		{
			return;
		}
		SoundSFX.Play(SFXIndex.ButtonClick);
		// Depth 0 opens the tree list with Init(false); ShowPopupTreeList opens the same popup
		// with Init(true).
		if (MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth == 0)
		{
			PopupTreeList popupTreeList = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupTreeList) as PopupTreeList;
			if (popupTreeList)
			{
				popupTreeList.Init(false);
			}
		}
		else
		{
			int stepIndex = MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth - 1;
			// A shower allows a grow regardless of water, and the event still reports the step's
			// cost.
			if (MonoSingleton<PlayerDataManager>.Instance.WaterCount >= MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode].StepDatas[stepIndex].GrowWaterCost || isRainShower)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventGretelsTreeWatered(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth, MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode, MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode].StepDatas[stepIndex].GrowWaterCost);
				// Water is charged only outside a shower.
				if (!isRainShower)
				{
					MonoSingleton<PlayerDataManager>.Instance.DecreaseWater(MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode].StepDatas[stepIndex].GrowWaterCost);
				}
				// stepIndex was taken before GrowGretelsTree runs, so PlayTreeGrow receives the
				// cost of the step just paid for.
				MonoSingleton<PlayerDataManager>.Instance.GrowGretelsTree();
				StartCoroutine(PlayTreeGrow(MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode].StepDatas[stepIndex].GrowWaterCost, true));
			}
			else
			{
				// Not enough water: the button plays its disabled animation and the pack popup
				// opens with type 1.
				ButtonTreePlantOrGrow.SetStatus(MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode].StepDatas[stepIndex].GrowWaterCost, true, ButtonPlantStatus.Status.DisabledAni);
				PopupGretelsPack popupGretelsPack = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGretelsPack) as PopupGretelsPack;
				popupGretelsPack.SetPopup(1);
			}
		}
	}

	public void PlantTree(int treeCode)
	{
		ButtonTreePlantOrGrow.gameObject.SetActive(false);
		// Table lookups below use the clamped code, so a code above MaxTree charges tree 8's
		// planting cost.
		treeCode = Mathf.Min(MaxTree, treeCode);
		MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode = treeCode;
		MonoSingleton<QuestManager>.Instance.Process(QuestType.GretelsTreePlantTree);
		MonoSingleton<AppEventManager>.Instance.SendAppEventGretelsTreePlanted(MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[treeCode].PlantingCostValue, treeCode);
		MonoSingleton<PlayerDataManager>.Instance.DecreaseStarCandy(MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[treeCode].PlantingCostValue);
		// The depth moves from 0 to the first step before the animation starts.
		MonoSingleton<PlayerDataManager>.Instance.GrowGretelsTree();
		StartCoroutine(PlayTreeGrow(MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[treeCode].PlantingCostValue, false));
	}

	/// <summary>
	/// Animates one plant or grow step, then rolls fruit and refreshes the UI. It runs after
	/// GrowGretelsTree, so CurrentTreeDepth is already the new depth. isWater chooses whether the
	/// water or star candy menu plays its hit effect, and it is passed on to the button status.
	/// </summary>
	private IEnumerator PlayTreeGrow(int value, bool isWater)
	{
		DisableBackKey = true;
		ButtonTreePlantOrGrow.gameObject.SetActive(true);
		ButtonTreePlantOrGrow.SetStatus(value, isWater, ButtonPlantStatus.Status.End);
		if (isWater)
		{
			objWaterMenu.SetHitEffect();
		}
		else
		{
			objStarCandyMenu.SetHitEffect();
		}
		yield return new WaitForSeconds(1f);
		// Depth 1 means a tree was just planted: the planting props are hidden and the current
		// local time is stored in PlayerPrefs under TreeDurationTime.
		if (MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth == 1)
		{
			HideObjPlant1.SetActive(false);
			HideObjPlant2.SetActive(false);
			PlayerPrefs.SetString("TreeDurationTime", System.DateTime.Now.ToString());
		}
		else
		{
			// Later steps play the watering animation for 1.8 seconds before the tree updates.
			HideObjWater.SetActive(false);
			SoundSFX.Play(SFXIndex.WaterSeed, false, 0.25f);
			WateringAnimator.gameObject.SetActive(true);
			WateringAnimator.Play(0, -1);
			yield return new WaitForSeconds(1.8f);
			WateringAnimator.gameObject.SetActive(false);
		}
		// After planting from depth 0 there is no tree object yet, so it is loaded here.
		if (!CurrentTreeObject)
		{
			LoadTreeObject(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode);
		}
		CurrentTreeObject.UpdateStatus(true);
		// Waits for the length of the current step object's animator state on layer 0, so the
		// follow-up runs after the grow clip.
		yield return new WaitForSeconds(CurrentTreeObject.ObjCurrentStep.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
		HideObjPlant1.SetActive(true);
		HideObjPlant2.SetActive(true);
		HideObjWater.SetActive(true);
		DisableBackKey = false;
		// GrowTree may start PlayOpenFruits, which then runs as its own coroutine.
		GrowTree();
		UpdateTreePlantOrGrowButtonStatus();
		TreeGage.Setdata(MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode], MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth - 1, true);
		// Every grow increments the counter. TurnOnRainShower zeroes it, so grows made before a
		// shower do not count toward its limit.
		rainShowerCount++;
		if (isRainShower && rainShowerCount >= maxRainShowerCount)
		{
			TurnOffRainShower();
		}
	}

	/// <summary>
	/// Rolls a fruit for the step just reached. Reward data is indexed by depth minus 2, so at
	/// depth 1 (just planted) nothing is rolled. The pick is weighted: a value in [0,
	/// TotalRewardWeight) is compared with running sums of RewardProbWeight. With weights 50, 30,
	/// 20 and a roll of 60, the sums are 50 and then 80, so entry 1 wins.
	/// </summary>
	private void GrowTree()
	{
		int itemIndex = 0;
		int rewardCount = 1;
		int stepIndex = MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth - 2;
		if (stepIndex >= 0)
		{
			int randomValue = Random.Range(0, 100);
			randomValue = Random.Range(0, MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode].StepDatas[stepIndex].TotalRewardWeight);
			if (MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.currentBlockerType == TutorialBlockerType.GretelsTreeFirst)
			{
				// The tutorial forces 0, which selects the first entry with a positive weight.
				randomValue = 0;
			}
			int accumulatedWeight = 0;
			for (int i = 0; i < TreeObjectSpecData.MaxRewardCount; i++)
			{
				accumulatedWeight += MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode].StepDatas[stepIndex].RewardDatas[i].RewardProbWeight;
				if (randomValue < accumulatedWeight)
				{
					itemIndex = MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode].StepDatas[stepIndex].RewardDatas[i].RewardTypeIndex;
					rewardCount = MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode].StepDatas[stepIndex].RewardDatas[i].RewardCount;
					break;
				}
			}
			// A RewardTypeIndex of 0, or a roll no sum exceeds, leaves itemIndex at 0, and no
			// fruit opens.
			if (itemIndex > 0)
			{
				OpenFruitsReward(itemIndex, rewardCount);
			}
		}
	}

	private void OpenFruitsReward(int rewardType, int rewardValue)
	{
		// The current depth is stored as the reward's step and the list is saved. OnSceneShow and
		// IsEnableUserAction read this list later.
		MonoSingleton<PlayerDataManager>.Instance.OpenedTreeFruitsRewards.Add(new TreeFruitReward(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth, rewardType, rewardValue));
		MonoSingleton<PlayerDataManager>.Instance.SaveTreeFruitsData();
		StartCoroutine(PlayOpenFruits(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth));
	}

	private IEnumerator PlayOpenFruits(int depth)
	{
		// The effect and its position both use depth minus 2, clamped to the last index: depth 4
		// with 3 prefabs picks index 2.
		GameObject effectObj = Object.Instantiate(EffectPrefabFruitsProduce[Mathf.Min(depth - 2, EffectPrefabFruitsProduce.Length - 1)]);
		if (effectObj)
		{
			effectObj.transform.SetParent(CurrentTreeObject.transform, false);
			effectObj.transform.SetLocalPosition(CurrentTreeObject.PosFruits[Mathf.Min(depth - 2, CurrentTreeObject.PosFruits.Length - 1)].x, CurrentTreeObject.PosFruits[Mathf.Min(depth - 2, CurrentTreeObject.PosFruits.Length - 1)].y, 0f);
			DisableBackKey = true;
			SoundSFX.Play(SFXIndex.CandyArrow);
			yield return new WaitForSeconds(1f);
			DisableBackKey = false;
			Object.Destroy(effectObj);
			// Once the effect ends, the fruit buttons are drawn from the saved list.
			UpdateFruitsReward();
		}
	}

	public void ReceiveCompleteFruitsReward(TreeFruitReward rewardData)
	{
		DisableBackKey = true;
		ObjBlocker.SetActive(true);
		// The collect effect is chosen by the reward's step minus 2, clamped, and placed 60 units
		// above the panel center.
		GameObject effectObj = Object.Instantiate(EffectPrefabFruitsGet[Mathf.Min(rewardData.step - 2, EffectPrefabFruitsGet.Length - 1)]);
		if (effectObj)
		{
			loopSound = SoundSFX.Play(SFXIndex.GetCandyLoop, true);
			effectObj.SetActive(true);
			effectObj.transform.SetParent(MainPanelTransform, false);
			effectObj.transform.localPosition = new Vector3(0f, 60f, 0f);
			CurrentReceiveFruitsRewardAnimator = effectObj.GetComponent<Animator>();
		}
		MonoSingleton<QuestManager>.Instance.Process(QuestType.GretelsTreeRecvFruit);
		AppEventManager.m_TempBox.lastRewardItemIndex = rewardData.rewardItemIndex;
		AppEventManager.m_TempBox.lastRewardCount = rewardData.rewardValue;
		// Only a coin reward with a positive value goes through the network request. Every other
		// reward completes locally, with the one-second delay enabled.
		if (rewardData.rewardValue > 0 && rewardData.rewardItemIndex == (int)ServerItemIndex.Coin)
		{
			NetRequestMetaGame.RequestRewardItem((int)ServerItemIndex.Coin, rewardData.rewardValue, WaitNetworkRewardItemCoin);
		}
		else
		{
			StartCoroutine(CompleteReceiveRewardItem(rewardData, true));
		}
	}

	/// <summary>
	/// Places one fruit button. index selects from PosFruits and is clamped to the last entry;
	/// fruitType selects the cached button and is clamped to the last prefab. With 3 prefabs, a
	/// fruitType of 5 uses slot 2. An existing button is moved, not duplicated.
	/// </summary>
	private ButtonFruitReward MakeFruitReward(int index, int fruitType)
	{
		float x = 0f;
		float y = 0f;
		if (index < CurrentTreeObject.PosFruits.Length)
		{
			x = CurrentTreeObject.PosFruits[index].x;
			y = CurrentTreeObject.PosFruits[index].y;
		}
		else
		{
			x = CurrentTreeObject.PosFruits[CurrentTreeObject.PosFruits.Length - 1].x;
			y = CurrentTreeObject.PosFruits[CurrentTreeObject.PosFruits.Length - 1].y;
		}
		fruitType = Mathf.Min(PrefabButtonFruits.Length - 1, fruitType);
		if (ButtonFruits[fruitType])
		{
			ButtonFruits[fruitType].transform.SetParent(CurrentTreeObject.transform, false);
			ButtonFruits[fruitType].transform.SetLocalPosition(x, y, 0f);
		}
		else
		{
			GameObject fruitObj = Object.Instantiate(PrefabButtonFruits[fruitType]);
			if (fruitObj)
			{
				fruitObj.transform.SetParent(CurrentTreeObject.transform, false);
				fruitObj.transform.SetLocalPosition(x, y, 0f);
				ButtonFruits[fruitType] = fruitObj.GetComponent<ButtonFruitReward>();
			}
		}
		return ButtonFruits[fruitType];
	}

	/// <summary>
	/// Draws each pending fruit reward through MakeFruitReward, using depth minus 2 as both
	/// position and type. Every entry targets the same button, so the last entry's data is what it
	/// shows. Below depth 2 nothing is drawn.
	/// </summary>
	private void UpdateFruitsReward()
	{
		for (int i = 0; i < MonoSingleton<PlayerDataManager>.Instance.OpenedTreeFruitsRewards.Count; i++)
		{
			if (MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth >= 2)
			{
				MakeFruitReward(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth - 2, MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth - 2).SetData(MonoSingleton<PlayerDataManager>.Instance.OpenedTreeFruitsRewards[i], this);
			}
		}
	}

	/// <summary>
	/// Finishes a collect. The pending list is cleared and saved first, so the fruit is gone even
	/// when the animation part is skipped. With a collect animator present, it waits 1 second if
	/// enableDelay is set, triggers End, stops the loop sound, waits one frame plus 1.44 seconds,
	/// destroys the effect and opens the reward popup, whose close calls OnClosePopupRewardItems.
	/// </summary>
	public IEnumerator CompleteReceiveRewardItem(TreeFruitReward rewardData, bool enableDelay, bool unexpectedError = false)
	{
		MonoSingleton<AppEventManager>.Instance.SendAppEventGretelsTreeReward(rewardData.step - 1, MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode, (ServerItemIndex)rewardData.rewardItemIndex, rewardData.rewardValue, unexpectedError);
		MonoSingleton<PlayerDataManager>.Instance.OpenedTreeFruitsRewards.Clear();
		MonoSingleton<PlayerDataManager>.Instance.SaveTreeFruitsData();
		if (CurrentReceiveFruitsRewardAnimator)
		{
			if (enableDelay)
			{
				yield return new WaitForSeconds(1f);
			}
			CurrentReceiveFruitsRewardAnimator.SetTrigger("End");
			if (loopSound)
			{
				loopSound.Stop();
			}
			SoundSFX.Play(SFXIndex.GetCandyEnd);
			yield return null;
			yield return new WaitForSeconds(1.44f);
			Object.Destroy(CurrentReceiveFruitsRewardAnimator.gameObject);
			CurrentReceiveFruitsRewardAnimator = null;
			if (MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.currentBlockerType == TutorialBlockerType.GretelsTreeFirst)
			{
				MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.ForceTurnOffTouch();
			}
			PopupRewardItems popupRewardItems = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems, onClose: OnClosePopupRewardItems) as PopupRewardItems;
			if (popupRewardItems)
			{
				popupRewardItems.SetData((ServerItemIndex)rewardData.rewardItemIndex, rewardData.rewardValue);
			}
		}
		// These steps run with or without the animator: refresh the button and gage, release the
		// blocker and the back key, and credit the item.
		UpdateTreePlantOrGrowButtonStatus();
		TreeGage.Setdata(MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode], MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth - 1, true);
		ObjBlocker.SetActive(false);
		DisableBackKey = false;
		MonoSingleton<PlayerDataManager>.Instance.RewardServerItem((ServerItemIndex)rewardData.rewardItemIndex, rewardData.rewardValue, AppEventManager.ItemEarnedBy.Metagame__x__Tree_Reward);
	}

	/// <summary>
	/// At max depth, closing the reward popup completes the tree: reset, discard, reset the gage,
	/// refresh the button and report the complete-tree quest. In the tutorial, touch is turned back
	/// on before this and the tutorial advances after it. Otherwise the remaining fruit is redrawn.
	/// </summary>
	private void OnClosePopupRewardItems()
	{
		if (MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth == CurrentTreeObject.MaxGrowStep)
		{
			if (MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.currentBlockerType == TutorialBlockerType.GretelsTreeFirst)
			{
				MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.ForceTurnOnTouch();
			}
			MonoSingleton<PlayerDataManager>.Instance.ResetGretelsTree();
			CurrentTreeObject.DiscardTree();
			TreeGage.ResetGage();
			UpdateTreePlantOrGrowButtonStatus();
			MonoSingleton<QuestManager>.Instance.Process(QuestType.GretelsTreeCompleteTree);
			if (MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.currentBlockerType == TutorialBlockerType.GretelsTreeFirst)
			{
				MonoSingleton<UIManager>.Instance.tutorialBlockerEvent.NextProcess();
			}
		}
		else
		{
			UpdateFruitsReward();
		}
	}

	/// <summary>
	/// Network callback for a coin fruit. On success, the coin balance is set from the response and
	/// the reward passed on is the difference: 1200 before and 1500 after gives 300. On a null or
	/// error reply, completion runs with one Life as the reward and unexpectedError set. Neither
	/// path uses the extra one-second delay.
	/// </summary>
	private void WaitNetworkRewardItemCoin(ResPacketMetaGameReward res)
	{
		int coinBefore = MonoSingleton<PlayerDataManager>.Instance.Coin;
		if (res != null && !res.IsError())
		{
			MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_META_REWARD.myinfo.coin);
			StartCoroutine(CompleteReceiveRewardItem(new TreeFruitReward(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth, (int)ServerItemIndex.Coin, MonoSingleton<PlayerDataManager>.Instance.Coin - coinBefore), false));
		}
		else
		{
			StartCoroutine(CompleteReceiveRewardItem(new TreeFruitReward(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth, (int)ServerItemIndex.Life, 1), false, true));
		}
	}

	public static bool IsEnableContents()
	{
		// Content opens only on levels strictly above the open level: with an open level of 10,
		// level 11 qualifies and level 10 does not.
		if (MonoSingleton<ServerDataTable>.Instance.EnableGretelsTreeContents && MonoSingleton<PlayerDataManager>.Instance.CurrentLevelNo >= MonoSingleton<ServerDataTable>.Instance.GretelsTreeContentsOpenLevel + 1)
		{
			return true;
		}
		return false;
	}

	public static bool DidTutorial()
	{
		// A server flag equal to 1 decides first; otherwise the locally stored ObscuredPrefs flag
		// decides.
		if (MonoSingleton<PlayerDataManager>.Instance.userExtraInfo.is_tree_tutorial == 1)
		{
			return true;
		}
		return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("GretelsTreeTutorial");
	}

	public static void SetTutorial()
	{
		// Writes both places DidTutorial reads: the local flag and the server's user extra info.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("GretelsTreeTutorial", true);
		NetRequestSetUserExtraInfo.Request("is_tree_tutorial", 1);
	}

	/// <summary>
	/// Reports whether the player can act now. Pending fruit counts first. A tree code with no
	/// table row gives false. At depth 0, the test is enough star candy for MinPlantCost; otherwise
	/// it is depth below max and enough water for the step at index depth minus 1. Update polls
	/// this to re-enable the button.
	/// </summary>
	public static bool IsEnableUserAction()
	{
		if (MonoSingleton<PlayerDataManager>.Instance.OpenedTreeFruitsRewards.Count > 0)
		{
			return true;
		}
		if (!MonoSingleton<ServerDataTable>.Instance.m_dicTableTree.ContainsKey(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode))
		{
			return false;
		}
		if (MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth == 0)
		{
			if (MonoSingleton<PlayerDataManager>.Instance.StarCandyCount >= TreeObjectSpecData.MinPlantCost)
			{
				return true;
			}
		}
		else if (MonoSingleton<ServerDataTable>.Instance.m_dicTableTree.ContainsKey(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode) && MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth < MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode].MaxGrowStep && MonoSingleton<PlayerDataManager>.Instance.WaterCount >= MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeCode].StepDatas[MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth - 1].GrowWaterCost)
		{
			return true;
		}
		return false;
	}

	public void ShowPopupGretelsPack(int packageType)
	{
		// An already open pack popup is closed first, so only one is shown, with the new type.
		if (MonoSingleton<PopupManager>.Instance.CurrentPopupType == PopupType.PopupGretelsPack)
		{
			MonoSingleton<PopupManager>.Instance.Close();
		}
		PopupGretelsPack popupGretelsPack = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGretelsPack) as PopupGretelsPack;
		popupGretelsPack.SetPopup(packageType);
	}

	public void ShowPopupTreeList()
	{
		PopupTreeList popupTreeList = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupTreeList) as PopupTreeList;
		if (popupTreeList)
		{
			popupTreeList.Init(true);
		}
	}

	/// <summary>
	/// Raises the water currency camera to depth 13 when it must draw above popups and returns it
	/// to 1 otherwise. Nothing happens when no camera is assigned. The star candy version below
	/// follows the same rule.
	/// </summary>
	public void SetWaterCurrencyMenuLayer(bool isPopupOverLayer)
	{
		if (!WaterCurrencyCamera)
		{
			return;
		}
		if (isPopupOverLayer)
		{
			WaterCurrencyCamera.depth = 13f;
		}
		else
		{
			WaterCurrencyCamera.depth = 1f;
		}
	}

	public void SetStarCandyCurrencyMenuLayer(bool isPopupOverLayer)
	{
		if (!StarCandyCurrencyCamera)
		{
			return;
		}
		if (isPopupOverLayer)
		{
			StarCandyCurrencyCamera.depth = 13f;
		}
		else
		{
			StarCandyCurrencyCamera.depth = 1f;
		}
	}
}
