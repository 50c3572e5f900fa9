using UnityEngine;

// Sound effects on a kept root "SoundSFX" object; each clip is a blank placeholder named after the sound.
public static class SoundSFX
{
	private static GameObject root;

	public static AudioSource Play(SFXIndex index = SFXIndex.ButtonClick, bool loop = false, float delay = 0f)
	{
		return Play(index.ToString(), loop, delay);
	}

	public static AudioSource Play(string clipName, bool loop = false, float delay = 0f)
	{
		if (root == null)
		{
			root = new GameObject("SoundSFX");
			Object.DontDestroyOnLoad(root);
		}
		AudioSource source = null;
		foreach (AudioSource s in root.GetComponents<AudioSource>())
		{
			if (!s.isPlaying)
			{
				source = s;
				break;
			}
		}
		if (source == null)
		{
			source = root.AddComponent<AudioSource>();
		}
		source.clip = new AudioClip { name = clipName };
		source.loop = loop;
		if (delay > 0f)
		{
			source.PlayDelayed(delay);
		}
		else
		{
			source.Play();
		}
		return source;
	}
}
