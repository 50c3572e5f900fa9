// One step of a tutorial script.
public class TutorialBlockerEventScriptData
{
	public TutorialBlockerEventType eventType;

	public PopupType popupType;

	public SceneType sceneType;

	/// <summary>
	/// popupType matters only to popup steps and sceneType only to WaitScene; steps that omit them
	/// get PopupNone and Lobby.
	/// </summary>
	public TutorialBlockerEventScriptData(TutorialBlockerEventType eventType, PopupType popupType = PopupType.PopupNone, SceneType sceneType = SceneType.Lobby)
	{
		this.eventType = eventType;
		this.popupType = popupType;
		this.sceneType = sceneType;
	}
}
