// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour (messages, enabled, coroutines)
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

		internal virtual void Activate() { }
		internal virtual void Deactivate() { }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		internal bool awoken, enabledCalled, started;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (value) { if (go != null && go.running) Activate(); }
				else if (enabledCalled) { enabledCalled = false; Engine.Send(this, "OnDisable"); }
			}
		}

		// Awake once when the object first runs, then OnEnable while enabled.
		internal override void Activate()
		{
			if (!awoken) { awoken = true; Engine.Send(this, "Awake"); }
			if (m_Enabled && !enabledCalled && go.running && !destroyed) { enabledCalled = true; Engine.Send(this, "OnEnable"); }
		}
		internal override void Deactivate()
		{
			if (enabledCalled) { enabledCalled = false; Engine.Send(this, "OnDisable"); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (go == null || go.isAsset || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine);
		}
		public void StopAllCoroutines() { Coroutines.StopAll(this); }

		internal override void Deactivate()
		{
			base.Deactivate();
			StopAllCoroutines();
		}

		public static void print(object message) { Debug.Log(message); }
	}
}
