/*
 * Rewrites the star candy count text every frame from player data; SetHitEffect fires the Hit
 * trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateStarCandy : MonoBehaviour
{
	public Text TextCount;

	public Animator HitAnimator;

	private void Update()
	{
		TextCount.text = MonoSingleton<PlayerDataManager>.Instance.StarCandyCount.ToString();
	}

	public void SetHitEffect()
	{
		HitAnimator.SetTrigger("Hit");
	}
}
