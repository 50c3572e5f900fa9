using UnityEngine;
using UnityEngine.UI;

namespace FacebookPopup
{
	// A profile frame on the lobby map: the player's own or a friend's.
	public class UILobbyProfileFrame : MonoBehaviour
	{
		public Text TextName;

		[HideInInspector]
		public string PictureUrl;

		public void SetData(string id, string pictureUrl, int index = 0)
		{
			TextName.text = id;
			PictureUrl = pictureUrl;
		}

		public void SetData_LovelyFriend(PacketDataFriend friend, int index)
		{
			SetData(friend.name, MonoSingleton<PlayerDataManager>.Instance.GetFriendProfileURL(friend.uid), index);
		}
	}
}
