// Server options of one rewarded-ad kind (ServerDataTable fills them from the option table).
public class AdServerOptionData
{
	// Accounts younger than this many days are group 1, older ones group 2.
	public static int UserGroupDivideInstallDays;

	public AdRewardType type;
	public bool isEnable;
	public int D1LimitG1;
	public int D1LimitG2;
	public int D1LimitGP;
	public int coolTime;

	public AdServerOptionData(AdRewardType type)
	{
		this.type = type;
	}

	// On, and the player's group has a daily limit above 0.
	public bool IsEnableAd()
	{
		if (!isEnable)
		{
			return false;
		}
		int limit = (AppEventCommonParameters.GetDurationAfterAccountCreated() < UserGroupDivideInstallDays) ? D1LimitG1 : D1LimitG2;
		return limit > 0;
	}
}
