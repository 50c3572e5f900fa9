// Data a push notification carries: type is a PushCustomPopupType, item a ServerItemIndex.
public class PushCustomDatas
{
	public int type;
	public int item;
}
