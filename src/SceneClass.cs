/*
 * Base for scene scripts: Awake registers the instance as SceneControlManager's current scene, so
 * overriding subclasses must call base.Awake; the other virtual hooks are empty defaults for show,
 * hide and currency-bar setup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneClass : MonoBehaviour
{
    public bool DontDestroyAtSceneChange = false;

    public virtual void Awake()
	{
        MonoSingleton<SceneControlManager>.Instance.CurrentScene = this;
	}
	
    public virtual IEnumerator OnSceneShow()
    {
        yield return null;
    }

    public virtual void OnSceneHideStart()
    {
        
    }

    public virtual void OnSceneHideEnd()
    {
        
    }

    public virtual void SetCoinCurrencyUI()
    {
    }

    public virtual void SetCouponCurrencyUI()
    {
    }

    public virtual void SetCookieCurrencyUI()
    {
    }
}
