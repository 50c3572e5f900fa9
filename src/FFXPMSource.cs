/// <summary>
/// An enum with one member, so Popup is both its only value and its default.
/// </summary>
public enum FFXPMSource
{
	Popup,
}
