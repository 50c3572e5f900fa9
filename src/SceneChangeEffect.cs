/// <summary>
/// What covers a scene change: nothing, a colored fade, or the loading screen.
/// </summary>
public enum SceneChangeEffect
{
	None,
	Color,
	LoadingTip,
}
