using UnityEngine;

// Background music on a kept root "SoundManager" object; a new piece replaces the one playing.
public static class SoundManager
{
	private static AudioSource music;

	public static void PlayConnection(string name, bool loop = true, int delaySec = 0)
	{
		if (music == null)
		{
			GameObject obj = new GameObject("SoundManager");
			Object.DontDestroyOnLoad(obj);
			music = obj.AddComponent<AudioSource>();
		}
		music.Stop();
		music.clip = new AudioClip { name = name };
		music.loop = loop;
		music.PlayDelayed(delaySec);
		Debug.Log("Music: " + name);
	}
}
