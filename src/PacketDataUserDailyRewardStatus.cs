/// <summary>
/// A serialisable type with no fields, so it carries no data.
/// </summary>
[System.Serializable]
public class PacketDataUserDailyRewardStatus
{
}
