/// <summary>
/// The login reply: signed keys, user and extra info, events, two friend lists, level stars,
/// received help and game options, all named as in the server JSON.
/// </summary>
[System.Serializable]
public class PacketDataLogin
{
	public string signed_key;
	public string signed_key_encrypt;
	public PacketDataUserInfo myinfo;
	public PacketDataUserExtraInfo extra_info;
	public PacketDataEvent[] event_list;
	public PacketDataAppFriend[] friend_list;
	public PacketDataFriend[] lovely_friend_list;
	public PacketDataLevelStar[] star_list;
	public PacketDataRecvHelp recv_help;
	public PacketDataGameInfoSubSpec game_info;
}
