/// <summary>
/// Login request that adds the device id, because WebCommand sets uid only once player info exists.
/// </summary>
[System.Serializable]
public class ReqPacketLogin : ReqPacketBase
{
	public string device_id;
}
