// Introduces lovely friends; the prefab holds its content.
public class PopupLovelyFriendIntroduce : Popup
{
	public void Setdata()
	{
	}
}
