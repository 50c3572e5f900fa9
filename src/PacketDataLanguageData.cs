/// <summary>
/// One localisation row, mapping lang_key to lang_value.
/// </summary>
[System.Serializable]
public class PacketDataLanguageData
{
	public string lang_key;
	public string lang_value;
}
