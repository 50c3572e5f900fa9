/*
 * Wraps the Facebook SDK's FB calls for init, login, the user_friends permission and profile
 * picture URLs. The SDK must be initialised through CallFBInit before any login call. A successful
 * CallFBLogin stores the user id and asks the server for the login coin reward. It then shows the
 * result popup at once, or defers it through PopupManager and LobbyManager.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;

public class FacebookManager : MonoSingleton<FacebookManager>
{
	public bool IsLogin
	{
		get { return FB.IsLoggedIn; }
	}

	public bool Permission_User_Friends
	{
		// Reads the current token, so it turns false after logout or when the permission was
		// declined.
		get { return FB.IsLoggedIn && AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.Permissions.Contains("user_friends"); }
	}

	public void CallFBInit()
	{
		// The guard keeps repeated calls from initialising the SDK a second time.
		if (!FB.IsInitialized)
		{
			FB.Init();
		}
	}

	// On success the login popup closes and its result popup (Claim) opens: now when the lobby
	// shows, else at the next lobby entry through LobbyManager.onAskLoginResultPopup.
	public void CallFBLogin(AppEventManager.FacebookLoginFromWhere fromWhere)
	{
		FB.LogInWithReadPermissions(new List<string> { "public_profile" }, delegate(ILoginResult result)
		{
			// The loading indicator is hidden on every outcome, including cancel and error.
			MonoSingleton<UIManager>.Instance.HideLoading();
			// A missing token counts as failure, so nothing below runs without a user id.
			if (result == null || result.Cancelled || !string.IsNullOrEmpty(result.Error) || result.AccessToken == null)
			{
				return;
			}
			MonoSingleton<PlayerDataManager>.Instance.FbID = result.AccessToken.UserId;
			// The login reward that the result popup shows is granted by the server.
			NetRequestMetaGame.RequestRewardItem((int)ServerItemIndex.Coin, MonoSingleton<ServerDataTable>.Instance.InductLoginRewardCoin, delegate(ResPacketMetaGameReward res)
			{
				if (!res.IsError())
				{
					// The coin total is taken from the server reply, not added locally. On an
					// error the local coin count stays as it was.
					MonoSingleton<PlayerDataManager>.Instance.SetCoin(res.m_META_REWARD.myinfo.coin);
				}
			});
			// Only the induce-login popup is closed, and only when it is on top.
			if (MonoSingleton<PopupManager>.Instance.CurrentPopupType == PopupType.PopupInductFacebookLogin)
			{
				MonoSingleton<PopupManager>.Instance.Close();
			}
			// The coin request is not awaited, so the popup may open before the coin total
			// updates. The flag is set first and cleared only when the popup opens now, so it
			// stays set outside the lobby.
			LobbyManager.onAskLoginResultPopup = true;
			if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Lobby)
			{
				LobbyManager.onAskLoginResultPopup = false;
				PopupFacebookLogin popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupInductFacebookLogin) as PopupFacebookLogin;
				if (popup)
				{
					popup.SetPopup(true);
				}
			}
		});
	}

	public void GetPermission_UserFriends(AppEventManager.GetPermissionAccessedBy accessedBy)
	{
		// Only the loading indicator is handled here. The grant shows up later through
		// Permission_User_Friends.
		FB.LogInWithReadPermissions(new List<string> { "user_friends" }, delegate(ILoginResult result)
		{
			MonoSingleton<UIManager>.Instance.HideLoading();
		});
	}

	public string GetPictureURL(string facebookID, int width, int height)
	{
		// The id, width and height are joined into the URL as given.
		return "https://graph.facebook.com/" + facebookID + "/picture?width=" + width + "&height=" + height;
	}
}
