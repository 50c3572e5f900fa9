using UnityEngine;

// One-coin challenge reward; isFinal shows the final-reward view instead of the step view.
public class PopupOneCoinChallengeReward : Popup
{
	public GameObject objStepReward;

	public GameObject objFinalReward;

	public void SetData(bool isFinal)
	{
		objStepReward.SetActive(!isFinal);
		objFinalReward.SetActive(isFinal);
	}
}
