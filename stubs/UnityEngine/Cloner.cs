// Stand-in for the Unity engine: the copy that Instantiate makes (serialized fields, inner references re-pointed)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static GameObject Clone(GameObject original, Transform parent, out Dictionary<object, object> map)
		{
			map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = Build(original, map, pairs);
			root.name = original.name + "(Clone)";
			foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
			if (parent == null) root.transform.localPosition = original.transform.position;
			root.transform.Place(parent);
			root.Refresh();
			return root;
		}

		static GameObject Build(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name, false);
			go.layer = src.layer;
			if (!src.activeSelf) go.SetActive(false);
			foreach (Component c in src.components)
			{
				if (c.destroyed) continue;
				Component copy = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (!(c is Transform)) go.Attach(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			map[src] = go;
			foreach (Transform child in src.transform.children)
			{
				if (child.destroyed) continue;
				GameObject cc = Build(child.gameObject, map, pairs);
				cc.transform.parentT = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}

		// Copies what Unity serializes: public or [SerializeField] instance fields, not [NonSerialized], static or readonly.
		internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (!Copyable(f.FieldType)) continue;
					f.SetValue(dst, Copy(f.GetValue(src), map));
				}
		}

		static bool Copyable(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
			return t.IsClass && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t)
				&& t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Copy(object v, Dictionary<object, object> map)
		{
			// A null field stays null in the copy, whereas Unity's serializer gives back a null
			// string, array, list or serializable class field as an empty string, an empty
			// collection or a new instance.
			if (v == null) return null;
			if (v is Object o) return map != null && map.TryGetValue(o, out object mapped) ? mapped : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map), i);
				return r;
			}
			if (v is IList list)
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (object e in list) r.Add(Copy(e, map));
				return r;
			}
			object inst = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			// Unity stops following nested serializable classes at ten levels deep, while this
			// copy follows them to any depth.
			CopyFields(v, inst, map);
			return inst;
		}
	}
}
