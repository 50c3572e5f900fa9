// Stand-in for the Unity engine: Animator, AudioSource, Camera, Canvas (state recorded, nothing drawn or heard)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public float length { get; internal set; }
	}

	public class Animator : Behaviour
	{
		public float clipLength = 1f; // host: what GetCurrentAnimatorStateInfo(layer).length answers
		[NonSerialized] public readonly List<string> triggers = new List<string>(); // host: every SetTrigger, in order
		[NonSerialized] public string lastPlayed; // host: the last Play, by name or "#hash"
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void Play(int stateNameHash, int layer = -1) { lastPlayed = "#" + stateNameHash; }
		public void SetTrigger(string name) { triggers.Add(name); }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { length = clipLength }; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		double playedAt = -1;

		public bool isPlaying
		{
			get { return playedAt >= 0 && (loop || clip == null || Engine.now < playedAt + clip.length); }
		}
		public void Play() { playedAt = Engine.now; }
		public void PlayDelayed(float delay) { playedAt = Engine.now + delay; }
		public void Stop() { playedAt = -1; }
	}

	public class Camera : Behaviour
	{
		public float depth;
		public float orthographicSize = 5f;

		// A plain orthographic map: the camera's view spans 2*orthographicSize high, screen-aspect wide.
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float h = 2f * orthographicSize, w = h * Screen.width / Screen.height;
			return new Vector3((p.x - c.x) / w + 0.5f, (p.y - c.y) / h + 0.5f, p.z - c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			float h = 2f * orthographicSize, w = h * Screen.width / Screen.height;
			return new Vector3(c.x + (v.x - 0.5f) * w, c.y + (v.y - 0.5f) * h, c.z + v.z);
		}
	}

	public class Canvas : Behaviour
	{
		public bool overrideSorting;
		public int sortingOrder;
		public static void ForceUpdateCanvases() { }
	}
}
