// Subscription offer; the prefab holds its content.
public class PopupSubscription : Popup
{
	public void SetPopup()
	{
	}
}
