using UnityEngine;

public class TreeObject : MonoBehaviour
{
	public int TreeCode;

	public int MaxGrowStep;

	// One object per growth step, each with an Animator; depth d shows StepObjects[d - 1].
	public GameObject[] StepObjects;

	public Vector2[] PosFruits;

	public Vector2[] PosPlantOrGrowButton;

	[HideInInspector]
	public GameObject ObjCurrentStep;

	public void SetData(int treeCode, int maxGrowStep)
	{
		TreeCode = treeCode;
		MaxGrowStep = maxGrowStep;
	}

	public void UpdateStatus(bool animate)
	{
		int index = Mathf.Min(MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth, StepObjects.Length) - 1;
		ObjCurrentStep = index >= 0 ? StepObjects[index] : null;
		for (int i = 0; i < StepObjects.Length; i++)
		{
			StepObjects[i].SetActive(i == index);
		}
		if (animate && ObjCurrentStep)
		{
			ObjCurrentStep.GetComponent<Animator>().SetTrigger("Grow");
		}
	}

	// The callers keep their reference, so the tree is destroyed (before a new plant loads one).
	public void DiscardTree()
	{
		if (ObjCurrentStep)
		{
			ObjCurrentStep.GetComponent<Animator>().SetTrigger("Discard");
		}
		Object.Destroy(gameObject, 0.5f);
	}
}
