using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A lobby icon whose sprite is chosen by pack type. The enum value indexes SpriteByType, which has
/// eight slots.
/// </summary>
public class LobbyIconSeasonEventPack : LobbyIcon
{
	public Image ImageIcon;
	public Sprite[] SpriteByType = new Sprite[8];

	public void Refresh(LobbyIconSeasonEventPackType type)
	{
		ImageIcon.sprite = SpriteByType[(int)type];
	}
}
