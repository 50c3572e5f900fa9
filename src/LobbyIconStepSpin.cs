using UnityEngine;
using UnityEngine.UI;

public class LobbyIconStepSpin : LobbyIcon
{
	public Image ImageIcon;
	public Sprite SpriteReady;
	public Sprite SpriteWait;

	public void SetStepSpinImage()
	{
		// Ready when the step spin's waiting time is over.
		ImageIcon.sprite = MonoSingleton<PlayerDataManager>.Instance.GetStepSpinRemainTimeSec() > 0 ? SpriteWait : SpriteReady;
	}

	public void AfterStepSpinClose()
	{
		SetStepSpinImage();
	}
}
