// Amazon mission: no challenge runs unless one is started.
public class AmazonMissionManager : MonoSingleton<AmazonMissionManager>
{
	public bool onChallengePopupInLobby;
	public bool isChallenging;
	public bool isReceivedAllOfReward;

	public bool IsChallenging()
	{
		return isChallenging;
	}

	public bool IsReceivedAllOfReward()
	{
		return isReceivedAllOfReward;
	}
}
