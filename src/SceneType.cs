// Each value is the name of the engine scene it loads.
public enum SceneType
{
	FirstLoad,
	Login,
	Title,
	Lobby,
	Game,
	GretelsTree,
	ChristmasTree,
}
