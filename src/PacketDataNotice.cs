/// <summary>
/// A notice: the text n_txt plus its attached item list.
/// </summary>
[System.Serializable]
public class PacketDataNotice
{
	public string n_txt;
	public PacketDataItemList[] item_list;
}
