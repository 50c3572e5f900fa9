/*
 * Plays a tutorial as an ordered list of steps. StartBlockerEvent loads the list for a type, turns
 * the touch layer on and advances to the first step. Update advances whenever the current step's
 * wait condition holds, and OpenPopup steps open their popup and advance at once. Other code calls
 * NextProcess directly for steps that Update never completes. Running past the last step clears
 * the type and the step and turns the touch layer off.
 */
using System.Collections.Generic;
using UnityEngine;

// Runs a tutorial as a script of steps; objTouchBlocker is the tutorial's touch layer.
public class TutorialBlockerEvent : MonoBehaviour
{
	public GameObject objTouchBlocker;

	public TutorialBlockerType currentBlockerType;

	public TutorialBlockerEventScriptData currentBlockerEventScriptData;

	private List<TutorialBlockerEventScriptData> script = new List<TutorialBlockerEventScriptData>();

	/// <summary>
	/// Index into script; it is -1 before the first step.
	/// </summary>
	private int step;

	public bool IsTutorialPlaying
	{
		get { return currentBlockerType != TutorialBlockerType.None; }
	}

	public void StartBlockerEvent(TutorialBlockerType type)
	{
		Debug.Log("Tutorial started: " + type);
		currentBlockerType = type;
		script = GetScript(type);
		// Starting at -1 makes NextProcess's increment land on step 0.
		step = -1;
		ForceTurnOnTouch();
		NextProcess();
	}

	public void NextProcess()
	{
		// Makes calls that arrive after the tutorial has ended, for example from scene code, do
		// nothing.
		if (!IsTutorialPlaying)
		{
			return;
		}
		step++;
		if (step >= script.Count)
		{
			Debug.Log("Tutorial ended: " + currentBlockerType);
			currentBlockerType = TutorialBlockerType.None;
			currentBlockerEventScriptData = null;
			ForceTurnOffTouch();
			return;
		}
		currentBlockerEventScriptData = script[step];
		if (currentBlockerEventScriptData.eventType == TutorialBlockerEventType.OpenPopup)
		{
			MonoSingleton<PopupManager>.Instance.Open(currentBlockerEventScriptData.popupType);
			// The recursion moves straight past popup steps, so several OpenPopup steps in a row
			// all open within one call.
			NextProcess();
		}
	}

	public void ForceTurnOnTouch()
	{
		if (objTouchBlocker)
		{
			objTouchBlocker.SetActive(true);
		}
	}

	public void ForceTurnOffTouch()
	{
		if (objTouchBlocker)
		{
			objTouchBlocker.SetActive(false);
		}
	}

	private void Update()
	{
		if (IsTutorialPlaying && IsStepDone(currentBlockerEventScriptData))
		{
			NextProcess();
		}
	}

	// WaitGretelsTreeFruitReward ends only through SceneGretelsTree's NextProcess.
	private static bool IsStepDone(TutorialBlockerEventScriptData data)
	{
		switch (data.eventType)
		{
		case TutorialBlockerEventType.WaitPopup:
		case TutorialBlockerEventType.WaitGretelsTreePlanOrGrowButton:
			// WaitGretelsTreePlanOrGrowButton finishes when the tree list popup is the current
			// popup, the same test WaitPopup uses.
			return MonoSingleton<PopupManager>.Instance.CurrentPopupType == data.popupType;
		case TutorialBlockerEventType.WaitScene:
			return MonoSingleton<SceneControlManager>.Instance.CurrentSceneType == data.sceneType;
		case TutorialBlockerEventType.WaitGretelsTreeSelectTree:
			// Done once the tree depth rises above 0; PopupTreeList also advances this step itself
			// after planting.
			return MonoSingleton<PlayerDataManager>.Instance.CurrentTreeDepth > 0;
		}
		// Unlisted step types never finish here; an OpenPopup step is never current in Update
		// because NextProcess moves past it at once.
		return false;
	}

	private static List<TutorialBlockerEventScriptData> GetScript(TutorialBlockerType type)
	{
		List<TutorialBlockerEventScriptData> list = new List<TutorialBlockerEventScriptData>();
		switch (type)
		{
		case TutorialBlockerType.GameFirstStart:
			// The player taps the first level ball.
			list.Add(new TutorialBlockerEventScriptData(TutorialBlockerEventType.WaitPopup, PopupType.PopupGameStart));
			break;
		case TutorialBlockerType.BuyCoin:
			// A one-step OpenPopup script opens its popup and ends the tutorial within the same
			// call, which turns the touch layer off again.
			list.Add(new TutorialBlockerEventScriptData(TutorialBlockerEventType.OpenPopup, PopupType.PopupCoinShop2));
			break;
		case TutorialBlockerType.ChristmasEvent:
			list.Add(new TutorialBlockerEventScriptData(TutorialBlockerEventType.OpenPopup, PopupType.PopupChristmasIntroduce));
			break;
		case TutorialBlockerType.CommonSeasonalEvent:
			list.Add(new TutorialBlockerEventScriptData(TutorialBlockerEventType.OpenPopup, PopupType.PopupCommonSeasonEventSpin));
			break;
		case TutorialBlockerType.GretelsTreeFirst:
			// Enter the garden, take the grown tree's fruit, press plant, choose a tree.
			list.Add(new TutorialBlockerEventScriptData(TutorialBlockerEventType.WaitScene, PopupType.PopupNone, SceneType.GretelsTree));
			list.Add(new TutorialBlockerEventScriptData(TutorialBlockerEventType.WaitGretelsTreeFruitReward));
			list.Add(new TutorialBlockerEventScriptData(TutorialBlockerEventType.WaitGretelsTreePlanOrGrowButton, PopupType.PopupTreeList));
			list.Add(new TutorialBlockerEventScriptData(TutorialBlockerEventType.WaitGretelsTreeSelectTree));
			break;
		}
		return list;
	}
}
