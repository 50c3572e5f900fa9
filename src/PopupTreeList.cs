/*
 * Builds the list of plantable trees from the server tree table, reusing the template row for the
 * first entry and cloning it for each further one. Pressing a row's button plants that tree. Init
 * must run before any press, because the view-only flag it records both hides the buttons and
 * makes OnPressPlant ignore presses.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupTreeList : Popup
{
	// The first row; one copy per tree. It holds a Text for the plant cost and a Button.
	public GameObject ObjBaseTreeItem;

	public float RowSpacing = 120f;

	private bool isViewOnly;

	public void Init(bool isViewOnly)
	{
		this.isViewOnly = isViewOnly;
		Vector3 basePos = ObjBaseTreeItem.transform.localPosition;
		int row = 0;
		foreach (KeyValuePair<int, TreeObjectSpecData> tree in MonoSingleton<ServerDataTable>.Instance.m_dicTableTree)
		{
			GameObject obj = ObjBaseTreeItem;
			if (row != 0)
			{
				obj = Object.Instantiate(ObjBaseTreeItem);
				obj.transform.SetParent(ObjBaseTreeItem.transform.parent, false);
			}
			// Rows stack downward from the template; with the default spacing of 120, row 2 sits
			// 240 below it.
			obj.transform.localPosition = new Vector2(basePos.x, basePos.y - RowSpacing * row);
			obj.GetComponentInChildren<Text>().text = tree.Value.PlantingCostValue.ToString();
			Button button = obj.GetComponentInChildren<Button>();
			button.gameObject.SetActive(!isViewOnly);
			// Copying the key into a local gives each listener its own tree code.
			int treeCode = tree.Key;
			button.onClick.AddListener(() => OnPressPlant(treeCode));
			row++;
		}
	}

	public void OnPressPlant(int treeCode)
	{
		if (isViewOnly)
		{
			return;
		}
		SoundSFX.Play(SFXIndex.ButtonClick);
		SceneGretelsTree scene = MonoSingleton<SceneControlManager>.Instance.CurrentScene as SceneGretelsTree;
		// With too few star candies, the pack popup opens instead of planting, and this popup
		// stays open.
		if (MonoSingleton<PlayerDataManager>.Instance.StarCandyCount < MonoSingleton<ServerDataTable>.Instance.m_dicTableTree[treeCode].PlantingCostValue)
		{
			scene.ShowPopupGretelsPack(2);
			return;
		}
		OnEventClose();
		scene.PlantTree(treeCode);
		TutorialBlockerEvent tutorial = MonoSingleton<UIManager>.Instance.tutorialBlockerEvent;
		if (tutorial.currentBlockerType == TutorialBlockerType.GretelsTreeFirst && tutorial.currentBlockerEventScriptData.eventType == TutorialBlockerEventType.WaitGretelsTreeSelectTree)
		{
			tutorial.NextProcess();
		}
	}
}
