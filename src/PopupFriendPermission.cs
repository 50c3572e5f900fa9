/*
 * Asks the player to grant friend-list permission. SetPopup fills the title and explanation from
 * language keys and records the caller, which is passed to GetPermission_UserFriends when OK is
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupFriendPermission : Popup
{
	public Text textExplanation;

	public Text textTitle;

	private AppEventManager.GetPermissionAccessedBy PermissionAccessedBy = AppEventManager.GetPermissionAccessedBy.ETC;

	public override void OnEventOK()
	{
		// When offline, the base OK handling is skipped and only the connection-lost popup opens.
		if (MonoSingleton<IRVManager>.Instance.CurrentNetStatus == InternetReachabilityVerifier.Status.NetNotAvailable)
		{
			MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupConnectionLost);
			return;
		}
		base.OnEventOK();
		MonoSingleton<UIManager>.Instance.ShowLoading();
		MonoSingleton<FacebookManager>.Instance.GetPermission_UserFriends(PermissionAccessedBy);
	}

	public void SetPopup(string titleKey, string explanationKey, AppEventManager.GetPermissionAccessedBy accessedBy)
	{
		MonoSingleton<ServerDataTable>.Instance.SetLangValue(textTitle, titleKey);
		MonoSingleton<ServerDataTable>.Instance.SetLangValue(textExplanation, explanationKey);
		PermissionAccessedBy = accessedBy;
	}
}
