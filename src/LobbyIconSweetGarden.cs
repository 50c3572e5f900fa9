using System.Collections;
using UnityEngine;

public class LobbyIconSweetGarden : LobbyIcon
{
	// The icon's button enters the garden.
	public void OnPressButton()
	{
		SoundSFX.Play(SFXIndex.ButtonClick);
		MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.GretelsTree, SceneChangeEffect.LoadingTip);
	}

	// The hit plays when the star candy flying from the map reaches the icon.
	public IEnumerator DelaySetGretelsTreeMenuHitEffect(float delay)
	{
		yield return new WaitForSeconds(delay);
		AnimatorIcon.SetTrigger("Hit");
	}
}
