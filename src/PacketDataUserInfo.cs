/// <summary>
/// Player state from the server: level, coins, life, water and other currencies and scores. notice
/// starts out as an empty object rather than null.
/// </summary>
[System.Serializable]
public class PacketDataUserInfo
{
	public int uid;
	public int level;
	public int coin;
	public int get_coin;
	public int pay_cnt;
	public int life;
	public int water;
	public int star_candy;
	public int coupon;
	public int deco_score;
	public PacketDataNotice notice = new PacketDataNotice();
}
