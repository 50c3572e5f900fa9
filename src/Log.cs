/// <summary>
/// Forwards messages to UnityEngine.Debug.Log. The full name is needed because Debug here would
/// mean this class's own method.
/// </summary>
public static class Log
{
	public static void Debug(string message)
	{
		UnityEngine.Debug.Log(message);
	}
}
