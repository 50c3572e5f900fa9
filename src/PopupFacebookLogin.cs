/*
 * Shows a Facebook login popup in one of two modes: a prompt whose login button starts a login, or
 * a result view whose claim button plays a coin effect and then closes the popup. SetPopup picks
 * the mode and should run before either button is pressed. In prompt mode it also records the
 * login source, which is later passed to CallFBLogin.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class PopupFacebookLogin : PopupCombination
{
	public GameObject buttonLogin;

	public GameObject buttonClaim;

	private bool isResultPopup;

	public GameObject ObjReward;

	public GameObject PrefabGetCoinEffect;

	private AppEventManager.FacebookLoginFromWhere fromWhere = AppEventManager.FacebookLoginFromWhere.ETC;

	/// <summary>
	/// Both buttons are hidden first, so only the one for the chosen mode ends up visible. In
	/// result mode fromWhere keeps its earlier value.
	/// </summary>
	public void SetPopup(bool isResult, AppEventManager.FacebookLoginFromWhere fbLoginWhere = AppEventManager.FacebookLoginFromWhere.ETC)
	{
		buttonLogin.SetActive(false);
		buttonClaim.SetActive(false);
		isResultPopup = isResult;
		if (isResultPopup)
		{
			showCloseButton = false;
			buttonClaim.SetActive(true);
		}
		else
		{
			showCloseButton = true;
			buttonLogin.SetActive(true);
			fromWhere = fbLoginWhere;
		}
	}

	public override void OnEventClose()
	{
		base.OnEventClose();
	}

	public void OnPressButtonLogin()
	{
		SoundSFX.Play(SFXIndex.ButtonClick);
		// When offline, the connection-lost popup opens and no loading indicator is shown.
		if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetNotAvailable)
		{
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
			return;
		}
		// The loading indicator shown here is not hidden anywhere in this class.
		MonoSingleton<UIManager>.Instance.ShowLoading();
		MonoSingleton<FacebookManager>.Instance.CallFBLogin(fromWhere);
	}

	public void OnPressButtonClaim()
	{
		SoundSFX.Play(SFXIndex.ButtonClick);
		StartCoroutine(ShowGetCoinEffect());
	}

	private IEnumerator ShowGetCoinEffect()
	{
		// Turning off the current EventSystem blocks all UI input for the two-second effect. The
		// same reference is turned back on afterwards, and nothing is blocked if no EventSystem
		// exists.
		EventSystem currentEventSystem = EventSystem.current;
		if (currentEventSystem)
		{
			currentEventSystem.enabled = false;
		}
		GameObject objCoinEffect = Object.Instantiate(PrefabGetCoinEffect);
		objCoinEffect.transform.SetParent(ObjReward.transform, false);
		objCoinEffect.transform.localPosition = Vector3.zero;
		SoundSFX.Play(SFXIndex.GetCoin);
		yield return new WaitForSeconds(2f);
		Object.Destroy(objCoinEffect);
		if (currentEventSystem)
		{
			currentEventSystem.enabled = true;
		}
		// The popup closes only after input is enabled again.
		OnEventClose();
	}
}
