/// <summary>
/// Two kinds of rating popup: NEW_POPUP is 0 and UPDATE_POPUP is 1.
/// </summary>
public enum RatingType
{
	NEW_POPUP,
	UPDATE_POPUP
}
