/// <summary>
/// A spin reply: spin number, multiple, reward amount, coupon count and updated user info.
/// </summary>
[System.Serializable]
public class PacketDataEventSpin
{
	public int spin_no;
	public int multiple;
	public int reward_amount;
	public int user_coupon;
	public PacketDataUserInfo myinfo;
}
