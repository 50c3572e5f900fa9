// Quest list popup; the prefab holds its content.
public class PopupQuestList : Popup
{
}
