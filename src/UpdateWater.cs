/*
 * Rewrites the water count text every frame from player data; SetHitEffect fires the Hit trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateWater : MonoBehaviour
{
	public Text TextCount;

	public Animator HitAnimator;

	private void Update()
	{
		TextCount.text = MonoSingleton<PlayerDataManager>.Instance.WaterCount.ToString();
	}

	public void SetHitEffect()
	{
		HitAnimator.SetTrigger("Hit");
	}
}
