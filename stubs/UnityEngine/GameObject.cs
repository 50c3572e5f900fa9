// Stand-in for the Unity engine: GameObject (components, activation, tree walks)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset, keepOnLoad, running, destroying;
		bool active = true;
		readonly Transform rootTransform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false)
		{
			Engine.roots.Add(this);
			Refresh();
		}
		// Not placed anywhere yet: used for prefab assets and for the copies Instantiate builds.
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			// In Unity a plain GameObject has only a Transform, so GetComponent<RectTransform>()
			// gives null outside UI objects.
			rootTransform = new RectTransform(); // every object carries a RectTransform, so GetComponent<RectTransform>() always answers
			Attach(rootTransform);
		}

		public Transform transform { get { return rootTransform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is stored here. Unity accepts only layers 0 to 31 and logs an error for others.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroying && (rootTransform.parentT == null || rootTransform.parentT.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Refresh();
		}

		// Fires Awake/OnEnable or OnDisable when this object starts or stops running (live and active in hierarchy).
		internal void Refresh()
		{
			if (Engine.suspendActivation) return;
			bool now = !isAsset && !destroyed && activeInHierarchy;
			if (now == running) return;
			running = now;
			foreach (Component c in components.ToArray())
			{
				if (running != now) return;
				if (now) c.Activate(); else c.Deactivate();
			}
			foreach (Transform child in rootTransform.children.ToArray()) child.gameObject.Refresh();
		}

		internal void SetAsset(bool asset)
		{
			isAsset = asset;
			foreach (Transform child in rootTransform.children) child.gameObject.SetAsset(asset);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (running) c.Activate();
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return default(T);
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components) if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			foreach (GameObject g in Tree(includeInactive))
			{
				T t = g.GetComponent<T>();
				if (t != null) return t;
			}
			return default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			foreach (GameObject g in Tree(includeInactive)) list.AddRange(g.GetComponents<T>());
			return list.ToArray();
		}

		// Depth-first preorder, this object first, as Unity walks children.
		internal List<GameObject> Tree(bool includeInactive)
		{
			var list = new List<GameObject>();
			Collect(list, includeInactive);
			return list;
		}
		void Collect(List<GameObject> list, bool includeInactive)
		{
			if (destroyed || (!includeInactive && !activeInHierarchy)) return;
			list.Add(this);
			foreach (Transform child in rootTransform.children) child.gameObject.Collect(list, includeInactive);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.LiveObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}
}
