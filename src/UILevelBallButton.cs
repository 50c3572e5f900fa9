/*
 * A level ball on the lobby map. SetLevelBallNormal stores the level id and lock state, shows the
 * ball's number and picks its sprite. A press on an unlocked ball opens the game-start popup for
 * that level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelBallButton : MonoBehaviour
{
	public enum LevelBallType
	{
		Normal,
		Bonus,
	}

	public LevelBallType m_LevelBallType;
	public Image ImageBall;
	public Text TextLevelNumber;
	public GameObject ObjLock;
	public Image[] ImageStarObjects = new Image[3];

	[HideInInspector]
	public int FriendCount;

	private int gid;
	private bool locked;

	public void SetLevelBallNormal(int gid, int episode, bool locked, bool boss, bool hard)
	{
		this.gid = gid;
		this.locked = locked;
		// Extra stage balls show their number on that map, the others their level number.
		TextLevelNumber.text = (episode == LobbyManager.EXTRA_STAGE_EPISODE ? gid - (episode - 1) * LobbyManager.LEVEL_COUNT_BY_EPISODE : gid).ToString();
		ObjLock.SetActive(locked);
		// SpriteLevelBallModeType: 0 normal, 1 boss, 2 hard, 3 boss and hard.
		ImageBall.sprite = MonoSingleton<LobbyManager>.Instance.SpriteLevelBallModeType[(boss ? 1 : 0) + (hard ? 2 : 0)];
	}

	public void UpdateStar(int n)
	{
		for (int i = 0; i < ImageStarObjects.Length; i++)
		{
			// An n of 0 hides every star, and an n at or above the array length shows them all.
			ImageStarObjects[i].gameObject.SetActive(i < n);
		}
	}

	public void OnPressButton()
	{
		if (locked)
			return;

		SoundSFX.Play();
		PopupGameStart popup = MonoSingleton<PopupManager>.Instance.Open(PopupType.PopupGameStart) as PopupGameStart;
		popup.SetPopupLevelStart(gid, MapData.GetGoalTarget(gid), MonoSingleton<PlayerDataManager>.Instance.GetLevelStarPoint(gid), PopupGameStart.PoupGameStartType.GameStart, MapData.IsHardLevel(gid));
	}
}
