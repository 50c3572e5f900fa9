public class LobbyIconChristmasEvent : LobbyIcon
{
	// The icon's button enters the Christmas tree.
	public void OnPressButton()
	{
		SoundSFX.Play(SFXIndex.ButtonClick);
		MonoSingleton<SceneControlManager>.Instance.LoadScene(SceneType.ChristmasTree, SceneChangeEffect.LoadingTip);
	}
}
