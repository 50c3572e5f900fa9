// The start: the game server stand-in, an emulated Android phone, FirstLoad, then frames for the given seconds.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 20f;
		// example/run (next to the project), emptied on each start.
		GameHost.Setup(Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "run")));
		Console.WriteLine("[Host] game server stand-in at " + GlobalSetting.ConfigData.ServerUrl + ", data in " + GameHost.DataPath);
		// The game logs each scene change ("Scene change: ...") and popup ("Popup opened/closed: ...").
		GameHost.Start();
		Engine.RunSeconds(seconds);

		Console.WriteLine("[Host] after " + seconds + " s: scene " + MonoSingleton<SceneControlManager>.Instance.CurrentSceneType
			+ ", open popups [" + string.Join(", ", GameHost.OpenPopups()) + "]"
			+ ", coins " + MonoSingleton<PlayerDataManager>.Instance.Coin
			+ ", script exceptions " + Engine.Exceptions.Count);
		GameHost.Server.Stop();
		return Engine.Exceptions.Count == 0 ? 0 : 1;
	}
}
