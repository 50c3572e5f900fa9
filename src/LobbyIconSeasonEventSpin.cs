using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A lobby icon whose sprite is chosen by spin type. The enum value indexes SpriteByType, which has
/// six slots.
/// </summary>
public class LobbyIconSeasonEventSpin : LobbyIcon
{
	public Image ImageIcon;
	public Sprite[] SpriteByType = new Sprite[6];

	public void Refresh(LobbyIconSeasonEventSpinType type)
	{
		ImageIcon.sprite = SpriteByType[(int)type];
	}
}
