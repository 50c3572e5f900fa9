using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one fruit reward as an item sprite and an "x" count on a button. When pressed, it hands
/// that reward back to its SceneGretelsTree.
/// </summary>
public class ButtonFruitReward : MonoBehaviour
{
	public Image ImageReward;

	public Text TextCount;

	private TreeFruitReward reward;

	private SceneGretelsTree scene;

	public void SetData(TreeFruitReward reward, SceneGretelsTree scene)
	{
		this.reward = reward;
		this.scene = scene;
		ImageReward.sprite = MonoSingleton<UIManager>.Instance.GetServerRewardItemTypeSprite((ServerItemIndex)reward.rewardItemIndex);
		TextCount.text = "x" + reward.rewardValue;
		gameObject.SetActive(true);
	}

	// The fruit is picked once; the scene binds it again for the next fruit.
	public void OnPressButton()
	{
		if (reward == null)
		{
			return;
		}
		// reward is cleared before the scene is called, so a second press before the next SetData
		// does nothing.
		TreeFruitReward picked = reward;
		reward = null;
		gameObject.SetActive(false);
		scene.ReceiveCompleteFruitsReward(picked);
	}
}
