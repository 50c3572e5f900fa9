using UnityEngine.UI;

// Tells that a friend's help cleared a level; the lobby fills TextMessage.
public class PopupRecvGetHelp : Popup
{
	public Text TextMessage;
}
