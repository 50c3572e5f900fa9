/*
 * Runs a three-box random reward popup. SetPopup must supply the item list, which is indexed by
 * box. Start resets every box to idle with a select button and reads the paid price from shop item
 * 36. The first box is free. The remaining boxes are then offered through an ad, and after the ad
 * box opens the last box can be bought with coins. Each stage goes to the server through
 * NetRequestGachaResult, or for free and ad picks is granted locally when the network isn't
 * verified. Every grant is added to rewardedList, which is reported on close. rewardedItemIndex
 * carries the chosen box from each press to its callback and effect coroutine.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Records one granted reward; used_coin is the coins spent on it and is 0 for free and ad picks.
/// </summary>
public class RewardedInfo
{
	public int used_coin;

	public int item_id;

	public int reward_count;
}

public class PopupGacha : Popup
{
	private enum ButtonState
	{
		Hide,
		Select,
		Purchase,
		AD
	}

	public Text[] TextItemPrice;

	public GameObject TextDesc01;

	public GameObject TextDesc02;

	public GameObject ExitButton;

	public GameObject[] ButtonsSelect;

	public GameObject[] ButtonsPurchase;

	public GameObject[] ButtonsAD;

	public GameObject[] ObjBoxesIdle;

	public GameObject[] ObjRewards;

	public GameObject[] ObjRestBoxes;

	/// <summary>
	/// Two display sets, filled identically from itemList by box index.
	/// </summary>
	public GameObject[] Rewards1;

	public GameObject[] Rewards2;

	/// <summary>
	/// Indexed by box. When offline, a coin entry is rewritten to one life before it is granted.
	/// </summary>
	private PacketDataGachaItemList[] itemList;

	/// <summary>
	/// Per box: 0 idle, 1 reward shown, 2 rest box, matching the cases in UpdateBoxStates.
	/// </summary>
	private int[] BoxStates = new int[3];

	private int[] ButtonStates = new int[3];

	/// <summary>
	/// The box being opened. It is set on press and read later by the network callbacks and effect
	/// coroutines, so it must not change in between.
	/// </summary>
	private int rewardedItemIndex;

	/// <summary>
	/// Set by ProcessSelectEffect so that the free box's buttons stay hidden in the later stages.
	/// </summary>
	private int firstOpenedBoxIndex;

	/// <summary>
	/// True while an open animation or the closing sequence runs; OnPressIdleBox and
	/// ShowEffectBeforeClose ignore input during that time. It is not set while a network request
	/// is pending.
	/// </summary>
	private bool EffectWaiting;

	/// <summary>
	/// Starts as an empty entry and is replaced only when shop item 36 exists. Its normal_price is
	/// the cost of the paid box.
	/// </summary>
	private PacketDataSpecItemData buyItem = new PacketDataSpecItemData();

	/// <summary>
	/// Incremented when each open effect starts. It selects the stage in OnPressIdleBox and
	/// OnPressXButton and is sent with every result event.
	/// </summary>
	private int openBoxCount;

	/// <summary>
	/// The price captured at the purchase request, so the callback can record what was spent.
	/// </summary>
	private int usedCoin;

	private List<RewardedInfo> rewardedList = new List<RewardedInfo>();

	public override void Start()
	{
		base.Start();
		openBoxCount = 0;
		SoundSFX.Play(SFXIndex.RandomBoxPopupOpen);
		TextDesc01.SetActive(true);
		TextDesc02.SetActive(false);
		ExitButton.SetActive(false);
		for (int i = 0; i < 3; i++)
		{
			UpdateBoxStates(i, 0);
			UpdateButtonStates(i, ButtonState.Select);
		}
		// If item 36 is missing, the price labels keep whatever text they already had.
		if (MonoSingleton<ServerDataTable>.Instance.m_dicTableItemShop.ContainsKey(36))
		{
			buyItem = MonoSingleton<ServerDataTable>.Instance.m_dicTableItemShop[36];
			for (int j = 0; j < TextItemPrice.Length; j++)
			{
				TextItemPrice[j].text = buyItem.normal_price.ToString();
			}
		}
	}

	public void SetPopup(PacketDataGachaItemList[] list)
	{
		itemList = list;
		SetRewards(Rewards1);
		SetRewards(Rewards2);
	}

	/// <summary>
	/// Loops over itemList, so SetPopup must have run and each display array needs at least that
	/// many entries. The icon and count are the first Image and Text found under each entry; either
	/// one is skipped if absent.
	/// </summary>
	private void SetRewards(GameObject[] rewards)
	{
		for (int i = 0; i < itemList.Length; i++)
		{
			Image rewardIcon = rewards[i].GetComponentInChildren<Image>();
			if (rewardIcon)
			{
				rewardIcon.sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite((ServerItemIndex)itemList[i].item_id);
			}
			Text rewardCountText = rewards[i].GetComponentInChildren<Text>();
			if (rewardCountText)
			{
				rewardCountText.text = PlayerDataManager.GetRewardCountValue((ServerItemIndex)itemList[i].item_id, itemList[i].reward_count);
			}
		}
	}

	public void OnPressSelectButton(int index)
	{
		rewardedItemIndex = index;
		SoundSFX.Play(SFXIndex.ButtonClick);
		int rewardCount = 0;
		// Only a coin reward passes a reward count to the server, which then returns the new coin
		// total.
		if (itemList[rewardedItemIndex].item_id == (int)ServerItemIndex.Coin)
		{
			rewardCount = itemList[rewardedItemIndex].reward_count;
		}
		// All buttons are hidden so the pick can't be pressed again while it is processed.
		for (int i = 0; i < ButtonStates.Length; i++)
		{
			UpdateButtonStates(i, ButtonState.Hide);
		}
		// Only a verified connection goes to the server. Any other status falls through to the
		// local grant, unlike the paid path, which blocks only NetNotAvailable.
		if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
		{
			MonoSingleton<UIManager>.Instance.ShowLoading();
			// The second argument is the coin cost, which is 0 for the free pick.
			NetRequestGachaResult.Request(rewardCount, 0, OnNetworkCompleteSelectButton);
			return;
		}
		// Offline, a coin reward is swapped for one life and both reward displays are
		// redrawn so the box shows what is actually granted.
		if (itemList[rewardedItemIndex].item_id == (int)ServerItemIndex.Coin)
		{
			itemList[rewardedItemIndex].item_id = (int)ServerItemIndex.Life;
			itemList[rewardedItemIndex].reward_count = 1;
			SetRewards(Rewards1);
			SetRewards(Rewards2);
		}
		RewardedInfo rewardedInfo = new RewardedInfo();
		rewardedInfo.used_coin = 0;
		rewardedInfo.item_id = itemList[rewardedItemIndex].item_id;
		rewardedInfo.reward_count = itemList[rewardedItemIndex].reward_count;
		rewardedList.Add(rewardedInfo);
		MonoSingleton<PlayerDataManager>.Instance.RewardServerItem((ServerItemIndex)itemList[rewardedItemIndex].item_id, itemList[rewardedItemIndex].reward_count, AppEventManager.ItemEarnedBy.Random_Box);
		// The effect runs on UIManager, so it outlives this popup. That is why the coroutines
		// check this != null, which is false once the Unity object is destroyed.
		MonoSingleton<UIManager>.Instance.StartCoroutine(ProcessSelectEffect());
	}

	private void OnNetworkCompleteSelectButton(ResPacketGachaResult res)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();
		// Success requires a response, a result body and no error flag.
		if (res != null && res.m_GIFT_BOX_RESULT != null && !res.IsError())
		{
			// The coin-earned event is sent only in the Game scene and only for a coin reward. Its
			// before value is read ahead of SetCoin overwriting the total.
			if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game && itemList[rewardedItemIndex].item_id == (int)ServerItemIndex.Coin)
			{
				int coinBefore = MonoSingleton<PlayerDataManager>.Instance.Coin;
				int coinAfter = res.m_GIFT_BOX_RESULT.myinfo.coin;
				MonoSingleton<AppEventManager>.Instance.SendAppEventCoinEarned(MapData.main.gid, coinBefore, itemList[rewardedItemIndex].reward_count, coinAfter, AppEventManager.ItemEarnedBy.Random_Box);
			}
			MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_GIFT_BOX_RESULT.myinfo.coin);
			RewardedInfo rewardedInfo = new RewardedInfo();
			rewardedInfo.used_coin = 0;
			rewardedInfo.item_id = itemList[rewardedItemIndex].item_id;
			rewardedInfo.reward_count = itemList[rewardedItemIndex].reward_count;
			rewardedList.Add(rewardedInfo);
			MonoSingleton<PlayerDataManager>.Instance.RewardServerItem((ServerItemIndex)itemList[rewardedItemIndex].item_id, itemList[rewardedItemIndex].reward_count, AppEventManager.ItemEarnedBy.Random_Box);
			MonoSingleton<UIManager>.Instance.StartCoroutine(ProcessSelectEffect());
		}
		else
		{
			// On failure all three select buttons return, so the free pick can be retried.
			for (int i = 0; i < ButtonStates.Length; i++)
			{
				UpdateButtonStates(i, ButtonState.Select);
			}
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
		}
	}

	private void OnNetworkCompleteADButton(ResPacketGachaResult res)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();
		if (res != null && res.m_GIFT_BOX_RESULT != null && !res.IsError())
		{
			if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game && itemList[rewardedItemIndex].item_id == (int)ServerItemIndex.Coin)
			{
				int coinBefore = MonoSingleton<PlayerDataManager>.Instance.Coin;
				int coinAfter = res.m_GIFT_BOX_RESULT.myinfo.coin;
				MonoSingleton<AppEventManager>.Instance.SendAppEventCoinEarned(MapData.main.gid, coinBefore, itemList[rewardedItemIndex].reward_count, coinAfter, AppEventManager.ItemEarnedBy.Random_Box);
			}
			MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_GIFT_BOX_RESULT.myinfo.coin);
			RewardedInfo rewardedInfo = new RewardedInfo();
			rewardedInfo.used_coin = 0;
			rewardedInfo.item_id = itemList[rewardedItemIndex].item_id;
			rewardedInfo.reward_count = itemList[rewardedItemIndex].reward_count;
			rewardedList.Add(rewardedInfo);
			MonoSingleton<PlayerDataManager>.Instance.RewardServerItem((ServerItemIndex)itemList[rewardedItemIndex].item_id, itemList[rewardedItemIndex].reward_count, AppEventManager.ItemEarnedBy.Random_Box);
			MonoSingleton<UIManager>.Instance.StartCoroutine(ProcessADEffect());
		}
		else
		{
			// The boxes offer the ad again, as before it was watched.
			for (int i = 0; i < ButtonStates.Length; i++)
			{
				UpdateButtonStates(i, (i == firstOpenedBoxIndex) ? ButtonState.Hide : ButtonState.AD);
			}
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
		}
	}

	/// <summary>
	/// openBoxCount rises at once, so after the first box it is 1 and idle-box taps route to the ad
	/// stage.
	/// </summary>
	private IEnumerator ProcessSelectEffect()
	{
		EffectWaiting = true;
		openBoxCount++;
		firstOpenedBoxIndex = rewardedItemIndex;
		yield return new WaitForSeconds(0.3f);
		UpdateBoxStates(rewardedItemIndex, 1);
		SoundSFX.Play(SFXIndex.RandomBoxReward);
		// After the reveal, the opened box has no buttons and the other two offer an ad.
		yield return new WaitForSeconds(2.667f);
		if (this != null)
		{
			for (int i = 0; i < ButtonStates.Length; i++)
			{
				if (i == rewardedItemIndex)
				{
					UpdateButtonStates(i, ButtonState.Hide);
				}
				else
				{
					UpdateButtonStates(i, ButtonState.AD);
				}
			}
			TextDesc01.SetActive(false);
			TextDesc02.SetActive(true);
			ExitButton.SetActive(true);
			EffectWaiting = false;
			MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(true);
		}
	}

	public void OnPressGetMoreGiftButton(int index)
	{
		SoundSFX.Play(SFXIndex.ButtonClick);
		if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetNotAvailable)
		{
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
			return;
		}
		rewardedItemIndex = index;
		int rewardCount = 0;
		if (itemList[rewardedItemIndex].item_id == (int)ServerItemIndex.Coin)
		{
			rewardCount = itemList[rewardedItemIndex].reward_count;
		}
		// For example, with a price of 900 and 850 coins, the coin shop opens instead and the
		// buttons stay as they were.
		if (MonoSingleton<PlayerDataManager>.Instance.Coin >= buyItem.normal_price)
		{
			for (int i = 0; i < ButtonStates.Length; i++)
			{
				UpdateButtonStates(i, ButtonState.Hide);
			}
			MonoSingleton<UIManager>.Instance.ShowLoading();
			usedCoin = buyItem.normal_price;
			NetRequestGachaResult.Request(rewardCount, buyItem.normal_price, OnNetworkCompleteGetMoreGiftButton);
		}
		else
		{
			AppEventManager.m_TempBox.coinCategory = AppEventManager.CoinCategory.RandomBox;
			MonoSingleton<PopupManager>.Instance.OpenPopupShopCoin();
		}
	}

	/// <summary>
	/// Everything runs inside the ad callback; if the ad reports false, nothing changes.
	/// </summary>
	public void OnPressGetViewAD(int index)
	{
		MonoSingleton<AdNetworkManager>.Instance.ShowRewardAVIAd(AdRewardType.Gacha, delegate(bool ret)
		{
			if (ret)
			{
				rewardedItemIndex = index;
				SoundSFX.Play(SFXIndex.ButtonClick);
				int rewardCount = 0;
				if (itemList[rewardedItemIndex].item_id == (int)ServerItemIndex.Coin)
				{
					rewardCount = itemList[rewardedItemIndex].reward_count;
				}
				for (int i = 0; i < ButtonStates.Length; i++)
				{
					UpdateButtonStates(i, ButtonState.Hide);
				}
				if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified)
				{
					MonoSingleton<UIManager>.Instance.ShowLoading();
					NetRequestGachaResult.Request(rewardCount, 0, OnNetworkCompleteADButton);
				}
				else
				{
					if (itemList[rewardedItemIndex].item_id == (int)ServerItemIndex.Coin)
					{
						itemList[rewardedItemIndex].item_id = (int)ServerItemIndex.Life;
						itemList[rewardedItemIndex].reward_count = 1;
						SetRewards(Rewards1);
						SetRewards(Rewards2);
					}
					RewardedInfo rewardedInfo = new RewardedInfo();
					rewardedInfo.used_coin = 0;
					rewardedInfo.item_id = itemList[rewardedItemIndex].item_id;
					rewardedInfo.reward_count = itemList[rewardedItemIndex].reward_count;
					rewardedList.Add(rewardedInfo);
					MonoSingleton<PlayerDataManager>.Instance.RewardServerItem((ServerItemIndex)itemList[rewardedItemIndex].item_id, itemList[rewardedItemIndex].reward_count, AppEventManager.ItemEarnedBy.Random_Box);
					MonoSingleton<UIManager>.Instance.StartCoroutine(ProcessADEffect());
				}
				// This event is sent for both paths. On the online path it goes out before the
				// server replies, with the current life and coin values.
				MonoSingleton<AppEventManager>.Instance.SendAppEventAdCompleted(MonoSingleton<PlayerDataManager>.Instance.LifeCount, MonoSingleton<PlayerDataManager>.Instance.Coin, AdRewardType.Gacha, itemList[rewardedItemIndex].reward_count, AppEventManager.AdAccessedBy.RandomBoxPopup);
			}
		});
	}

	public void OnNetworkCompleteGetMoreGiftButton(ResPacketGachaResult res)
	{
		MonoSingleton<UIManager>.Instance.HideLoading();
		// The coin-consumed event is sent only in the Game scene. It carries the price and the
		// "Random Box : 1st Box" label, followed by a coin-earned event when the box held coins.
		if (res != null && res.m_GIFT_BOX_RESULT != null && !res.IsError())
		{
			int coinBefore = MonoSingleton<PlayerDataManager>.Instance.Coin;
			int coinAfter = res.m_GIFT_BOX_RESULT.myinfo.coin;
			if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game)
			{
				MonoSingleton<AppEventManager>.Instance.SendAppEventCoinConsumed(buyItem.normal_price, MapData.main.gid, coinBefore, coinAfter, AppEventManager.CoinCategory.RandomBox, "Random Box : 1st Box", buyItem.iid);
				if (itemList[rewardedItemIndex].item_id == (int)ServerItemIndex.Coin)
				{
					MonoSingleton<AppEventManager>.Instance.SendAppEventCoinEarned(MapData.main.gid, coinBefore, itemList[rewardedItemIndex].reward_count, coinAfter, AppEventManager.ItemEarnedBy.Random_Box);
				}
			}
			MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_GIFT_BOX_RESULT.myinfo.coin);
			RewardedInfo rewardedInfo = new RewardedInfo();
			rewardedInfo.used_coin = usedCoin;
			rewardedInfo.item_id = itemList[rewardedItemIndex].item_id;
			rewardedInfo.reward_count = itemList[rewardedItemIndex].reward_count;
			rewardedList.Add(rewardedInfo);
			MonoSingleton<PlayerDataManager>.Instance.RewardServerItem((ServerItemIndex)itemList[rewardedItemIndex].item_id, itemList[rewardedItemIndex].reward_count, AppEventManager.ItemEarnedBy.Random_Box);
			MonoSingleton<UIManager>.Instance.StartCoroutine(ProcessPurchaseEffect());
		}
		else
		{
			// On failure only the pressed box gets its purchase button back.
			UpdateButtonStates(rewardedItemIndex, ButtonState.Purchase);
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
		}
	}

	/// <summary>
	/// No buttons are changed here, and both description texts are hidden. EffectWaiting is cleared
	/// even if the popup is gone.
	/// </summary>
	private IEnumerator ProcessPurchaseEffect()
	{
		EffectWaiting = true;
		openBoxCount++;
		yield return new WaitForSeconds(0.3f);
		UpdateBoxStates(rewardedItemIndex, 1);
		SoundSFX.Play(SFXIndex.RandomBoxReward);
		yield return new WaitForSeconds(2.667f);
		if (this != null)
		{
			TextDesc01.SetActive(false);
			TextDesc02.SetActive(false);
			ExitButton.SetActive(true);
		}
		EffectWaiting = false;
	}

	/// <summary>
	/// Only the box that was neither the free one nor the ad one gets a purchase button. For
	/// example, with first 0 and ad 2, box 1 shows Purchase.
	/// </summary>
	private IEnumerator ProcessADEffect()
	{
		EffectWaiting = true;
		openBoxCount++;
		yield return new WaitForSeconds(0.3f);
		UpdateBoxStates(rewardedItemIndex, 1);
		SoundSFX.Play(SFXIndex.RandomBoxReward);
		yield return new WaitForSeconds(2.667f);
		if (this != null)
		{
			for (int i = 0; i < ButtonStates.Length; i++)
			{
				if (i == rewardedItemIndex || i == firstOpenedBoxIndex)
				{
					UpdateButtonStates(i, ButtonState.Hide);
				}
				else
				{
					UpdateButtonStates(i, ButtonState.Purchase);
				}
			}
			TextDesc01.SetActive(false);
			TextDesc02.SetActive(true);
			ExitButton.SetActive(true);
			EffectWaiting = false;
			MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(true);
		}
	}

	/// <summary>
	/// Value 1 leaves ObjRestBoxes untouched. It schedules the reward animator to stop after 2.967
	/// s, which is 0.3 s past the effect coroutines' 2.667 s wait.
	/// </summary>
	private void UpdateBoxStates(int index, int value)
	{
		if (this != null)
		{
			BoxStates[index] = value;
			switch (value)
			{
			case 0:
				ObjBoxesIdle[index].SetActive(true);
				ObjRewards[index].SetActive(false);
				ObjRestBoxes[index].SetActive(false);
				break;
			case 1:
				ObjBoxesIdle[index].SetActive(false);
				ObjRewards[index].SetActive(true);
				MonoSingleton<UIManager>.Instance.StartCoroutine(OffAnimator(ObjRewards[index].GetComponent<Animator>(), index));
				break;
			case 2:
				ObjBoxesIdle[index].SetActive(false);
				ObjRestBoxes[index].SetActive(true);
				break;
			}
		}
	}

	private IEnumerator OffAnimator(Animator ani, int index)
	{
		yield return new WaitForSeconds(2.967f);
		if (ani != null)
		{
			ani.enabled = false;
		}
	}

	/// <summary>
	/// Leaves at most one of the box's three buttons active; Hide turns off all three.
	/// </summary>
	private void UpdateButtonStates(int index, ButtonState value)
	{
		if (this != null)
		{
			switch (value)
			{
			case ButtonState.Select:
				ButtonsSelect[index].SetActive(true);
				ButtonsPurchase[index].SetActive(false);
				ButtonsAD[index].SetActive(false);
				break;
			case ButtonState.Purchase:
				ButtonsSelect[index].SetActive(false);
				ButtonsPurchase[index].SetActive(true);
				ButtonsAD[index].SetActive(false);
				break;
			case ButtonState.Hide:
				ButtonsSelect[index].SetActive(false);
				ButtonsPurchase[index].SetActive(false);
				ButtonsAD[index].SetActive(false);
				break;
			case ButtonState.AD:
				ButtonsSelect[index].SetActive(false);
				ButtonsPurchase[index].SetActive(false);
				ButtonsAD[index].SetActive(true);
				break;
			}
		}
	}

	public void ShowEffectBeforeClose()
	{
		if (!EffectWaiting)
		{
			SoundSFX.Play(SFXIndex.ButtonClick);
			MonoSingleton<UIManager>.Instance.StartCoroutine(ProcessShowEffect());
		}
	}

	/// <summary>
	/// Setting EffectWaiting ignores further taps until the popup closes.
	/// </summary>
	private IEnumerator ProcessShowEffect()
	{
		EffectWaiting = true;
		int count = 0;
		if (count > 0)
		{
			yield return new WaitForSeconds(3f);
		}
		OnEventClose();
	}

	/// <summary>
	/// One result event is sent per granted reward, each carrying the final openBoxCount.
	/// </summary>
	public override void OnEventClose()
	{
		base.OnEventClose();
		foreach (RewardedInfo rewarded in rewardedList)
		{
			MonoSingleton<AppEventManager>.Instance.SendAppEventRandomBoxResult(openBoxCount, rewarded.used_coin, rewarded.item_id, rewarded.reward_count);
		}
	}

	public void OnPressXButton()
	{
		// Before any box opens, X does not close the popup. It makes a free pick of a random box;
		// the integer Random.Range gives 0 to 2.
		if (openBoxCount == 0)
		{
			MonoSingleton<AppEventManager>.Instance.SendAppEventRandomBoxClosedByX();
			OnPressSelectButton(Random.Range(0, 3));
		}
		else
		{
			ShowEffectBeforeClose();
		}
	}

	public void OnPressIdleBox(int index)
	{
		if (!EffectWaiting)
		{
			// Routing by stage: 0 opens the free pick, 1 the ad pick, and 2 or more the paid pick.
			if (openBoxCount == 0)
			{
				OnPressSelectButton(index);
			}
			else if (openBoxCount == 1)
			{
				OnPressGetViewAD(index);
			}
			else
			{
				OnPressGetMoreGiftButton(index);
			}
		}
	}
}
