// Stand-in for the Unity engine: Transform and RectTransform (tree, sibling order, positions without rotation/scale)
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		// World position is the sum of the local positions up the parents.
		public Vector3 position
		{
			// Unlike Unity, parent rotation and scale are ignored. A child at local (1,0,0) under
			// a parent at (5,0,0) is at (6,0,0) even if the parent is scaled or turned.
			get { return parentT == null ? m_LocalPosition : parentT.position + m_LocalPosition; }
			set { m_LocalPosition = parentT == null ? value : value - parentT.position; }
		}
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (Object.IsNull(p)) p = null;
			if (p == parentT) return;
			Vector3 world = position;
			if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(gameObject);
			Place(p);
			if (worldPositionStays) position = world;
			gameObject.Refresh();
		}

		// Puts a detached object under p (or among the scene roots); an object under a prefab asset is an asset too.
		internal void Place(Transform p)
		{
			parentT = p;
			if (p != null) p.children.Add(this);
			gameObject.SetAsset(p != null && p.gameObject.isAsset);
			if (p == null) Engine.roots.Add(gameObject);
		}

		public int GetSiblingIndex()
		{
			return parentT != null ? parentT.children.IndexOf(this) : Engine.roots.IndexOf(gameObject);
		}
		public void SetSiblingIndex(int index)
		{
			if (parentT == null)
			{
				Engine.roots.Remove(gameObject);
				Engine.roots.Insert(Mathf.Clamp(index, 0, Engine.roots.Count), gameObject);
				return;
			}
			List<Transform> list = parentT.children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		// Child by name, or a path such as "a/b".
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part && !c.destroyed) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		[SerializeField] Vector2 m_SizeDelta;
		[SerializeField] Vector2 m_OffsetMin;
		[SerializeField] Vector2 m_OffsetMax;

		// Linked to localPosition x, y.
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		/// <summary>
		/// Plain stored values. In Unity, setting sizeDelta moves offsetMin and offsetMax, but here
		/// the three fields stay independent.
		/// </summary>
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		public Vector2 offsetMin { get { return m_OffsetMin; } set { m_OffsetMin = value; } }
		public Vector2 offsetMax { get { return m_OffsetMax; } set { m_OffsetMax = value; } }
	}
}
