/*
 * Static flag that other code reads and writes without an instance.
 */
using UnityEngine;

namespace FacebookPopup
{
	public class UILobbyPanelMessage : MonoBehaviour
	{
		public static bool showMessageViral;
	}
}
