/*
 * Watches internet reachability and acts once the connection is verified. Start subscribes
 * netStatusChanged to the verifier, and every status change logs, leaves a Bugsnag breadcrumb and
 * reruns CheckCurrentNetStatus.
 */
using System;
using UnityEngine;

/// <summary>
/// 매니저.
/// </summary>
public class IRVManager : MonoSingleton<IRVManager> {

	/// <summary>
	/// Must be assigned before Start runs, because Start and CurrentNetStatus use it without a null
	/// check.
	/// </summary>
	public InternetReachabilityVerifier internetReachabilityVerifier;	

    public InternetReachabilityVerifier.Status CurrentNetStatus {
        get {
            return internetReachabilityVerifier.status;
        }
    }

	// Use this for initialization
	void Start () {
		internetReachabilityVerifier.statusChangedDelegate += netStatusChanged;
	}

    public void CheckCurrentNetStatus() {
        // Does nothing unless the status is NetVerified; on the Login or Title scene it starts
        // Facebook initialization.
        if (this.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified) {
            if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Login ||
                MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Title) {
                MonoSingleton<FacebookManager>.Instance.CallFBInit();
            }
            // In the lobby, this runs only when no popup is open, both signed keys are present, an
            // offline sync file exists and no sync is already running. It then shows loading and
            // syncs local game data, refreshing server player info when that finishes.
            if (MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == SceneType.Lobby &&
                MonoSingleton<PopupManager>.Instance.CurrentPopupType == PopupType.PopupNone &&
                !String.IsNullOrEmpty(MonoSingleton<PlayerDataManager>.Instance.UserSignedKey) &&
                !String.IsNullOrEmpty(MonoSingleton<PlayerDataManager>.Instance.UserSignedKeyEncrypt) && 
                LocalDataManager.IsExistOfflineSyncFile &&
                !LocalDataManager.IsProcessOffileSync) {
                MonoSingleton<UIManager>.Instance.ShowLoading();
                MonoSingleton<GameDataLoadManager>.Instance.ProcessNetworkSyncLocalGameData(MonoSingleton<PlayerDataManager>.Instance.RefreshServerPlayerInfoData);
            }
        }
    }

    private void netStatusChanged(InternetReachabilityVerifier.Status newStatus) {

        MonoBehaviour.print("InternetReachabilityVerifier.Status  = " + newStatus);
        Bugsnag.LeaveBreadcrumb("IRV Status : " + newStatus);

        if(newStatus == InternetReachabilityVerifier.Status.Error) {
            string errorMsg = internetReachabilityVerifier.lastError;
			MonoBehaviour.print ("netStatusChanged() / error  = " + errorMsg);
        }
        
        CheckCurrentNetStatus();
    }
}
