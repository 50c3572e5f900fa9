/*
 * Shows a tree's growth as a slider fill and a "depth/max" label, with an optional DOTween
 * animation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GretelsTreeGage : MonoBehaviour
{
	public Slider SliderGage;

	public Text TextStep;

	private Tween tween;

	// step is depth - 1 (-1 before planting), so the gauge shows depth / MaxGrowStep.
	public void Setdata(TreeObjectSpecData spec, int step, bool animate)
	{
		// The value is clamped to 0..1. Step -1 gives 0, and step 4 with MaxGrowStep 5 gives 5/5 =
		// 1.
		float value = Mathf.Min(1f, Mathf.Max(0f, (float)(step + 1) / spec.MaxGrowStep));
		TextStep.text = Mathf.Max(0, step + 1) + "/" + spec.MaxGrowStep;
		// A running tween is killed first so it cannot later overwrite the new value.
		KillTween();
		if (animate)
		{
			tween = DOTween.To(() => SliderGage.value, v => SliderGage.value = v, value, 0.5f);
		}
		else
		{
			SliderGage.value = value;
		}
	}

	public void ResetGage()
	{
		KillTween();
		SliderGage.value = 0f;
		TextStep.text = string.Empty;
	}

	private void KillTween()
	{
		if (tween != null)
		{
			tween.Kill();
			tween = null;
		}
	}
}
