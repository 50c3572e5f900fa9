/// <summary>
/// A step spin reward row identified by rid.
/// </summary>
[System.Serializable]
public class PacketDataSpecStepSpinReward
{
	public int rid;
}
