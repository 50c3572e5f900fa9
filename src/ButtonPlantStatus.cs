using UnityEngine;
using UnityEngine.UI;

public class ButtonPlantStatus : MonoBehaviour
{
	public enum Status
	{
		Plant,
		Start,
		End,
		Disabled,
		DisabledAni
	}

	public Status CurrentStatus;

	public Text TextCost;

	public GameObject ObjIconWater;

	public GameObject ObjIconStarCandy;

	// One look per Status, in the enum's order (DisabledAni: the disabled look shaking).
	public GameObject[] ObjStatus = new GameObject[5];

	public void SetStatus(int cost, bool isWater, Status status)
	{
		// A shaken button is still disabled, so the scene keeps re-checking it.
		CurrentStatus = status == Status.DisabledAni ? Status.Disabled : status;
		TextCost.text = cost.ToString();
		ObjIconWater.SetActive(isWater);
		ObjIconStarCandy.SetActive(!isWater);
		for (int i = 0; i < ObjStatus.Length; i++)
		{
			ObjStatus[i].SetActive(i == (int)status);
		}
	}
}
