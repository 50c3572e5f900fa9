/*
 * Switches scenes in a coroutine. It covers the screen if asked, lets the current scene hide, and
 * parks that scene deactivated if the scene asks to be kept. It then either reactivates a kept
 * scene of the requested type or loads the scene by its enum name and waits for it to register.
 * The cover is removed only after the new scene's OnSceneShow finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneControlManager : MonoSingleton<SceneControlManager>
{
	public SceneClass CurrentScene;
	public SceneType CurrentSceneType;
	public SceneType OldSceneType;

	// Scenes with DontDestroyAtSceneChange, kept deactivated while another scene shows.
	private readonly Dictionary<SceneType, SceneClass> keptScenes = new Dictionary<SceneType, SceneClass>();

	public void LoadScene(SceneType type, SceneChangeEffect effect = SceneChangeEffect.None, Color color = default(Color))
	{
		StartCoroutine(ChangeScene(type, effect, color));
	}

	private IEnumerator ChangeScene(SceneType type, SceneChangeEffect effect, Color color)
	{
		Debug.Log("Scene change: " + CurrentSceneType + " -> " + type + " (" + effect + ")");
		if (effect == SceneChangeEffect.Color)
		{
			MonoSingleton<UIManager>.Instance.ShowSceneFade(color);
		}
		else if (effect == SceneChangeEffect.LoadingTip)
		{
			MonoSingleton<UIManager>.Instance.ShowLoading();
		}

		SceneClass old = CurrentScene;
		if (old != null)
		{
			old.OnSceneHideStart();
			old.OnSceneHideEnd();
			if (old.DontDestroyAtSceneChange)
			{
				// The entry is keyed by the type being left, so coming back to that type finds the
				// scene again; a later kept scene of the same type replaces the entry.
				keptScenes[CurrentSceneType] = old;
				DontDestroyOnLoad(old.gameObject);
				old.transform.root.gameObject.SetActive(false);
			}
		}
		// The types are updated before the new scene arrives, so CurrentSceneType already names
		// the target while loading.
		OldSceneType = CurrentSceneType;
		CurrentSceneType = type;

		SceneClass kept;
		if (keptScenes.TryGetValue(type, out kept) && kept != null)
		{
			// Not reloaded: the scene being left goes (by its root) and the kept one comes back.
			if (old != null && !old.DontDestroyAtSceneChange)
			{
				Destroy(old.transform.root.gameObject);
			}
			CurrentScene = kept;
			kept.transform.root.gameObject.SetActive(true);
		}
		else
		{
			// The scene asset must be named exactly like the SceneType value.
			SceneManager.LoadScene(type.ToString());
			// The new scene's SceneClass.Awake sets CurrentScene.
			while (CurrentScene == null || CurrentScene == old)
			{
				yield return null;
			}
		}

		yield return CurrentScene.OnSceneShow();

		if (effect == SceneChangeEffect.Color)
		{
			MonoSingleton<UIManager>.Instance.HideSceneFade();
		}
		else if (effect == SceneChangeEffect.LoadingTip)
		{
			MonoSingleton<UIManager>.Instance.HideLoading();
		}
	}
}
