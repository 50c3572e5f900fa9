/// <summary>
/// One event entry in the login reply: its idx plus its event_info details.
/// </summary>
[System.Serializable]
public class PacketDataEvent
{
	public int idx;
	public PacketDataEventInfo event_info;
}
