/*
 * Startup scene that prepares global state and then loads the title scene: frame rate, config,
 * store update URL, Facebook init, cross-promotion data and the Bugsnag app version.
 */
using UnityEngine;
using dorteria;

public class SceneFirstLoad : SceneClass
{
    void Start()
    {
        Application.targetFrameRate = GlobalSetting.FPS;

        // Must run before the ConfigData reads of StoreUrl and AppVersion below.
        GlobalSetting.LoadConfigData();
        ServerDataTable.UpdateURL = GlobalSetting.ConfigData.StoreUrl;

        MonoSingleton<SceneControlManager>.Instance.CurrentScene = this;
        MonoSingleton<SceneControlManager>.Instance.CurrentSceneType = SceneType.FirstLoad;

        MonoSingleton<FacebookManager>.Instance.CallFBInit();

        // crosspromotion data load
        MonoSingleton<FFCrossPromotion>.Instance.LoadData();

        Bugsnag.AppVersion = GlobalSetting.ConfigData.AppVersion;
        
        MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.Title);
    }
}
