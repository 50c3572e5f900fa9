/*
 * Runs the Christmas event roulette. Refresh takes the spin multiplier and coin price from the
 * current season event data for the user's tier. OnPressSpin checks coins, locks input, starts an
 * idle looping wheel and sends the spin request. The reply either lands the wheel on the server's
 * slot or unlocks input and shows a connection-lost popup. When the landing ends, waitSpinResult
 * applies coupon and coin totals, closes, advances the spin counter and opens the reward popup;
 * the static counters carry over between openings.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

public class PopupChristmasEventSpin : Popup
{
	/// <summary>
	/// Number of wheel slots; each slot is 45 degrees in the landing rotation.
	/// </summary>
	private static readonly int MaxItem = 8;

	public static int price = 1;

	/// <summary>
	/// Static counter that cycles from 1 to multiple10Count; the spin where it equals
	/// multiple10Count is the x10 spin.
	/// </summary>
	public static int spinCount = 1;

	public static int multiple = 2;

	public static int multiple10Count = 5;

	public RectTransform BGRectTransform;

	public GameObject closeButton;

	private AudioSource loopSound;

	private bool onNetwork;

	private ResPacketChristmasEventSpin resultNetData;

	public GameObject rouletteBody;

	public GameObject selectBar;

	private Tweener tweenBody;

	private Tweener tweenSelectBar;

	public GameObject freeSpinButton;

	public GameObject coinSpinButton;

	public UnityEngine.UI.Image bodyBgImage;

	public Sprite bodyBgSpriteTwice;

	public Sprite bodyBgSpriteTenTimes;

	public UnityEngine.UI.Text coinText;

	public UnityEngine.UI.Text ingameEarnedCouponText;

	public Animator santaAnimator;

	public UnityEngine.UI.Text santaWordText;

	/// <summary>
	/// Static flag, true from a paid spin press until the result is applied or the popup is
	/// disabled; it blocks spin and event-shop presses.
	/// </summary>
	public static bool isSpin;

	/// <summary>
	/// Set after a completed spin and cleared 0.3 seconds after the next enable.
	/// </summary>
	public static bool isAfterEventSpin;

	public float duration = 5f;

	/// <summary>
	/// Turned off on a spin press; only the failure reply turns it back on.
	/// </summary>
	private bool enableButton = true;

	public int numOfRotation = 10;

	private Vector2 resizePosMax = Vector2.zero;

	private Vector2 resizePosMin = Vector2.zero;

	public override void Start()
	{
		base.Start();
	}

	public override void OnEnable()
	{
		base.OnEnable();
		isSpin = false;
		Refresh();
		StartCoroutine(OnEnableCoroutine());
		if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game)
		{
			MonoSingleton<AdNetworkManager>.Instance.HideBanner();
		}
	}

	public void OnDisable()
	{
		isSpin = false;
	}

	public void Refresh()
	{
		closeButton.SetActive(true);
		PacketDataEvent currentSeaonEventData = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
		if (currentSeaonEventData.event_info.spin_price != null && currentSeaonEventData.event_info.spin_price.Length > 0)
		{
			// user_tier is 1-based, so tier 1 reads spin_price[0]. With no price table, the
			// previous static values stay.
			multiple10Count = currentSeaonEventData.event_info.spin_price[currentSeaonEventData.event_info.user_tier - 1].multiple_10_count;
		}
		// With multiple10Count 5, spinCount 1 to 4 gives x2 and spinCount 5 gives x10.
		multiple = (spinCount < multiple10Count) ? 2 : 10;
		SetSanta();
		if (currentSeaonEventData.event_info.spin_price != null && currentSeaonEventData.event_info.spin_price.Length > 0)
		{
			// The price follows the multiplier chosen just above, so multiple must be set before
			// this line.
			price = (multiple != 10) ? currentSeaonEventData.event_info.spin_price[currentSeaonEventData.event_info.user_tier - 1].multiple_2_price : currentSeaonEventData.event_info.spin_price[currentSeaonEventData.event_info.user_tier - 1].multiple_10_price;
		}
		ingameEarnedCouponText.text = MonoSingleton<ContentsEventManager>.Instance.IngameCoupon.ToString();
		coinText.text = price.ToString();
		RefreshBodyBg();
	}

	private void SetSanta()
	{
		if (multiple == 10)
		{
			santaAnimator.SetTrigger("Idle3");
			if (santaWordText != null)
			{
				MonoSingleton<ServerDataTable>.Instance.SetLangValue(santaWordText, "Popup_ChristmasEventSpin_Word2");
			}
		}
		else
		{
			santaAnimator.SetTrigger("Idle2");
			if (santaWordText != null)
			{
				MonoSingleton<ServerDataTable>.Instance.SetLangValue(santaWordText, "Popup_ChristmasEventSpin_Word1");
			}
		}
	}

	private void RefreshBodyBg()
	{
		if (multiple == 2)
		{
			bodyBgImage.sprite = bodyBgSpriteTwice;
		}
		else
		{
			bodyBgImage.sprite = bodyBgSpriteTenTimes;
		}
	}

	public IEnumerator OnEnableCoroutine()
	{
		yield return new WaitForSeconds(0.3f);
		isAfterEventSpin = false;
	}

	public void OnClickEventShop()
	{
		if (!isSpin)
		{
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupShopEvent);
		}
	}

	public void OnPressSpin()
	{
		if (!enableButton)
		{
			return;
		}
		if (isSpin)
		{
			return;
		}
		// With too few coins, the event pack offer opens instead of a spin.
		if (MonoSingleton<PlayerDataManager>.Instance.Coin < price)
		{
			PopupSeasonEventPack popupSeasonEventPack = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupSeasonEventPack) as PopupSeasonEventPack;
			if (popupSeasonEventPack)
			{
				popupSeasonEventPack.SetPopup(1);
			}
		}
		else
		{
			// Close, back and spin inputs are locked before the request; only the failure reply
			// unlocks them here.
			closeButton.SetActive(false);
			isSpin = true;
			MonoSingleton<PopupManager>.Instance.DisableBackCloseEvent();
			enableButton = false;
			// The idle spin starts before the request, and onNetwork is set right after, so its
			// one-second loop keeps restarting until the reply arrives.
			DoRotateBoardTween();
			onNetwork = true;
			NetRequestChristmasEventSpin.Request(multiple, waitNetworkClaim);
		}
	}

	private void waitNetworkClaim(ResPacketChristmasEventSpin res)
	{
		// Clearing onNetwork stops TweenLoopRotateCallback from restarting the idle spin.
		onNetwork = false;
		// Any missing part of the reply is handled the same as an error.
		if (res != null && res.m_EVENT_SPIN != null && res.m_EVENT_SPIN.myinfo != null && !res.IsError())
		{
			resultNetData = res;
			enableButton = false;
			// spin_no is 1-based. For spin_no 3, slot is 2 and the wheel adds 360*10 + 2*45 +
			// 12.25 = 3702.25 degrees.
			int slot = res.m_EVENT_SPIN.spin_no - 1;
			// Kills the idle tweens and the loop sound so the landing tween does not fight them.
			StopRouletteTween();
			if (rouletteBody && selectBar)
			{
				// Rotations are added to zero, so the final angle depends only on slot.
				rouletteBody.transform.localRotation = Quaternion.identity;
				selectBar.transform.localRotation = Quaternion.identity;
				// Eases out over duration seconds, and doSpinResult runs when the wheel lands.
				rouletteBody.transform.DOLocalRotate(new Vector3(0f, 0f, 360 * numOfRotation + slot * 45f + 12.25f), duration, RotateMode.LocalAxisAdd).SetEase(Ease.OutCirc).OnComplete(doSpinResult);
				Sequence sequence = DOTween.Sequence();
				// 10*8 + 2 = 82 ticks of 0.0625 s for slot 2, then one tick back.
				sequence.Append(selectBar.transform.DOLocalRotate(new Vector3(0f, 0f, -36f), 0.0625f, RotateMode.LocalAxisAdd).SetLoops(numOfRotation * MaxItem + slot));
				sequence.SetEase(Ease.OutCirc);
				sequence.Append(selectBar.transform.DOLocalRotate(new Vector3(0f, 0f, 36f), 0.0625f, RotateMode.LocalAxisAdd));
				sequence.Play();
				SoundSFX.Play("SR_Lobby_wheel_end");
			}
		}
		else
		{
			// The failure path undoes the press-time locks so the player can close the popup or
			// try again.
			if (loopSound)
			{
				loopSound.Stop();
			}
			closeButton.SetActive(true);
			MonoSingleton<PopupManager>.Instance.EnableBackCloseEvent();
			enableButton = true;
			isSpin = false;
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
		}
	}

	private void doSpinResult()
	{
		StartCoroutine(waitSpinResult());
	}

	private IEnumerator waitSpinResult()
	{
		// Waits half a second after the wheel stops before applying results.
		yield return new WaitForSeconds(0.5f);
		if (resultNetData != null)
		{
			PacketDataEvent currentSeaonEventData = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData();
			// The server's coupon total is written to both the player data and the cached event
			// data.
			MonoSingleton<PlayerDataManager>.Instance.Coupon = currentSeaonEventData.event_info.user_coupon = resultNetData.m_EVENT_SPIN.user_coupon;
			MonoSingleton<PlayerDataManager>.Instance.SetCoin(resultNetData.m_EVENT_SPIN.myinfo.coin);
			// Closes through the base only, so the in-game coupon popup from OnEventClose is not
			// opened here.
			OnEnventCloseOnly();
			isAfterEventSpin = true;
			isSpin = false;
			spinCount++;
			// With multiple10Count 5, the count goes from 5 to 6 and wraps to 1, so the cycle
			// restarts at x2.
			if (spinCount > multiple10Count)
			{
				spinCount = 1;
			}
			AppEventManager.ItemEarnedBy earnedBy = AppEventManager.ItemEarnedBy.Christmas_Spin_X1;
			if (resultNetData.m_EVENT_SPIN.multiple == 10)
			{
				earnedBy = AppEventManager.ItemEarnedBy.Christmas_Spin_X10;
				MonoSingleton<AppEventManager>.Instance.SendAppEventChristmasPlayerScore(AppEventManager.ChristmasPlayerCouponScoreType.Spin_X10);
			}
			else if (resultNetData.m_EVENT_SPIN.multiple == 2)
			{
				earnedBy = AppEventManager.ItemEarnedBy.Christmas_Spin_X2;
				MonoSingleton<AppEventManager>.Instance.SendAppEventChristmasPlayerScore(AppEventManager.ChristmasPlayerCouponScoreType.Spin_X2);
			}
			// The stage id is sent only from the game scene; elsewhere it is -1.
			int gameStage = (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Game) ? MapData.main.gid : -1;
			MonoSingleton<AppEventManager>.Instance.SendAppEventChristmasCouponEarned(gameStage, resultNetData.m_EVENT_SPIN.reward_amount, earnedBy);
			PopupRewardItems popupRewardItems = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems) as PopupRewardItems;
			if (popupRewardItems)
			{
				popupRewardItems.SetDataForCoupon(resultNetData.m_EVENT_SPIN.reward_amount, ServerSeasonEventType.Christmas, resultNetData.m_EVENT_SPIN.multiple);
			}
		}
	}

	private void StopRouletteTween()
	{
		if (tweenBody != null && tweenBody.IsPlaying())
		{
			tweenBody.Kill();
		}
		if (tweenSelectBar != null && tweenSelectBar.IsPlaying())
		{
			tweenSelectBar.Kill();
		}
		if (loopSound)
		{
			loopSound.Stop();
		}
	}

	private void DoRotateBoardTween()
	{
		StopRouletteTween();
		rouletteBody.transform.localRotation = Quaternion.identity;
		// Idle spin of eight full turns in one linear second, restarted on completion while the
		// request is pending.
		tweenBody = rouletteBody.transform.DOLocalRotate(new Vector3(0f, 0f, 360 * MaxItem), 1f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).OnComplete(TweenLoopRotateCallback)
			.SetDelay(0.01f);
		selectBar.transform.localRotation = Quaternion.identity;
		// The bar swings -36 degrees and back over 64 half-cycles of 1/64 second, matching the
		// one-second body turn.
		tweenSelectBar = selectBar.transform.DOLocalRotate(new Vector3(0f, 0f, -36f), 1f / (MaxItem * 8)).SetEase(Ease.Linear).SetLoops(MaxItem * 8, LoopType.Yoyo)
			.SetDelay(0.01f);
		loopSound = SoundSFX.Play("SR_Lobby_wheel_loop");
	}

	private void TweenLoopRotateCallback()
	{
		if (onNetwork)
		{
			DoRotateBoardTween();
		}
	}

	private void Update()
	{
		resizePosMin = BGRectTransform.offsetMin;
		resizePosMax = BGRectTransform.offsetMax;
		// Portrait screens widen the background by 100 units on each side; landscape screens keep
		// zero horizontal offsets.
		if (Screen.width > Screen.height)
		{
			resizePosMin.x = 0f;
			resizePosMax.x = 0f;
		}
		else
		{
			resizePosMin.x = -100f;
			resizePosMax.x = 100f;
		}
		BGRectTransform.offsetMin = resizePosMin;
		BGRectTransform.offsetMax = resizePosMax;
		// The R key plays a landing animation to a random slot, with no request, coins or reward.
		if (Input.GetKeyDown(KeyCode.R))
		{
			int slot = UnityEngine.Random.Range(0, MaxItem);
			rouletteBody.transform.DOLocalRotate(new Vector3(0f, 0f, transform.localRotation.z + 360 * numOfRotation + slot * 45f), duration, RotateMode.LocalAxisAdd).SetEase(Ease.OutCirc);
			Sequence sequence = DOTween.Sequence();
			sequence.Append(selectBar.transform.DOLocalRotate(new Vector3(0f, 0f, -36f), 0.0625f, RotateMode.LocalAxisAdd).SetLoops(numOfRotation * MaxItem + slot));
			sequence.SetEase(Ease.OutCirc);
			sequence.Append(selectBar.transform.DOLocalRotate(new Vector3(0f, 0f, 36f), 0.0625f, RotateMode.LocalAxisAdd));
			sequence.Play();
		}
	}

	public void OnEnventCloseOnly()
	{
		base.OnEventClose();
	}

	/// <summary>
	/// A normal close shows the in-game earned coupons in the reward popup with multiplier 1.
	/// </summary>
	public override void OnEventClose()
	{
		base.OnEventClose();
		PopupRewardItems popupRewardItems = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupRewardItems) as PopupRewardItems;
		if (popupRewardItems)
		{
			popupRewardItems.SetDataForCoupon(MonoSingleton<ContentsEventManager>.Instance.IngameCoupon, ServerSeasonEventType.Christmas, 1);
		}
	}
}
