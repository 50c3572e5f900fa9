/*
 * Fills the level start texts, star objects and hard mark from the values passed in, and shows
 * nothing it was not given.
 */
using UnityEngine;
using UnityEngine.UI;

// Level start popup: level number, goal, stars earned, hard mark.
public class PopupGameStart : Popup
{
	public enum PoupGameStartType
	{
		GameStart
	}

	public static AppEventManager.AdAccessedBy accessedBy;

	public Text textLevel;

	public Text textGoal;

	public GameObject[] objStars = new GameObject[3];

	public GameObject objHard;

	public void SetPopupLevelStart(int gid, GoalTarget goal, int star, PoupGameStartType type, bool isHard)
	{
		textLevel.text = gid.ToString();
		textGoal.text = goal.ToString();
		for (int i = 0; i < objStars.Length; i++)
		{
			// Stars past the count are hidden. For example, star 2 shows the first two of three, 0
			// shows none, and anything above 3 shows all three.
			objStars[i].SetActive(i < star);
		}
		objHard.SetActive(isHard);
	}
}
