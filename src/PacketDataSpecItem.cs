/// <summary>
/// An item spec table, split into life, in-game, bonus and lobby shop lists, each made of
/// PacketDataSpecItemData rows.
/// </summary>
[System.Serializable]
public class PacketDataSpecItem
{
	public PacketDataSpecItemData[] shop_life;
	public PacketDataSpecItemData[] shop_ingame;
	public PacketDataSpecItemData[] shop_bonus;
	public PacketDataSpecItemData[] shop_lobby;
}
