/*
 * A lobby icon whose picture is taken from the small icon texture that CM_main holds.
 */
using UnityEngine.UI;

public class LobbyIconCrossPromotion : LobbyIcon
{
	public RawImage ImageIcon;

	public void RefreshCrossPromotionIcon()
	{
		ImageIcon.texture = CM_main.instance.CM_SmallIcon;
	}
}
