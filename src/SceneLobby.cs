/*
 * Lobby scene: when shown, it puts the coin layer beneath the popups (sibling index 0), hides the
 * coupon layer, and finishes after one frame.
 */
using System.Collections;
using UnityEngine;

public class SceneLobby : SceneClass
{
	public Camera LobbyCamera;
	public Camera LobbyMapCamera;

	public override void SetCoinCurrencyUI()
	{
		MonoSingleton<UIManager>.Instance.SetCoinCurrencyMenuLayer(false);
	}

	public override void SetCouponCurrencyUI()
	{
		MonoSingleton<UIManager>.Instance.HideCouponCurrentMenuLayer();
	}

	public override IEnumerator OnSceneShow()
	{
		SetCoinCurrencyUI();
		SetCouponCurrencyUI();
		yield return null;
	}
}
