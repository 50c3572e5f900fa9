using UnityEngine;

// Season event pack offer; one view per pack type (1-based).
public class PopupSeasonEventPack : Popup
{
	public GameObject[] ObjPacks = new GameObject[2];

	public void SetPopup(int packType)
	{
		for (int i = 0; i < ObjPacks.Length; i++)
		{
			ObjPacks[i].SetActive(i == packType - 1);
		}
	}
}
