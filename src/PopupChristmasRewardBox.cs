using UnityEngine;
using UnityEngine.UI;

public class PopupChristmasRewardBox : Popup
{
	public Image ImageBox;

	public Sprite[] SprBoxes = new Sprite[3];

	public Text TextOpenScore;

	// boxIndex 1..3: the number of gift boxes unlocked; the highest one is shown.
	public void SetPopup(int boxIndex)
	{
		ImageBox.sprite = SprBoxes[boxIndex - 1];
		ImageBox.SetNativeSize();
		TextOpenScore.text = MonoSingleton<ServerDataTable>.Instance.GetCurrentSeaonEventData().event_info.gift_box_info[boxIndex - 1].open_score.ToString();
	}
}
