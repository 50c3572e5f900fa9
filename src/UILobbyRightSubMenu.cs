using UnityEngine;
using UnityEngine.UI;

public class UILobbyRightSubMenu : MonoBehaviour
{
	public Toggle[] ToggleSubMenu;

	/// <summary>
	/// Closing turns off every sub-menu toggle in the array.
	/// </summary>
	public void OnPressClose()
	{
		foreach (Toggle toggle in ToggleSubMenu)
		{
			toggle.isOn = false;
		}
	}
}
