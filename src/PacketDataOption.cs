/// <summary>
/// An option pair: option_id with its string option_value.
/// </summary>
[System.Serializable]
public class PacketDataOption
{
	public string option_id;
	public string option_value;
}
