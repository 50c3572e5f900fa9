// One part of the SEASON_EVENT option, "<event idx>:<pack name>", e.g. "2:christmas_pack".
public class SeasonEventPackData
{
	public int eventIndex;
	public string packName = string.Empty;

	public SeasonEventPackData(string part)
	{
		string[] split = part.Split(':');
		int.TryParse(split[0], out eventIndex);
		if (split.Length > 1)
		{
			packName = split[1];
		}
	}
}
