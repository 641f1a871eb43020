// Stand-in for the Unity engine: Instantiate's copy and the serialiser's defaults, written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			var src = original is Component c ? c.gameObject : (GameObject)original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CopyTree(src.transform, null, map);
			root.name = src.name + "(Clone)";
			root.transform.position = position ?? src.transform.position;
			root.transform.rotation = rotation ?? src.transform.rotation;
			foreach (var pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component from && !(from is Transform))
					CopyFields(from, pair.Value, map);
			if (root.activeInHierarchy) EngineHost.AwakeAll(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(Transform src, Transform parent, Dictionary<object, object> map)
		{
			var t = (Transform)Activator.CreateInstance(src.GetType(), true);
			var g = new GameObject(t, src.gameObject.name);
			g.layer = src.gameObject.layer;
			g.tag = src.gameObject.tag;
			g.active = src.gameObject.activeSelf;
			t.SetParent(parent);
			t.localPosition = src.localPosition;
			t.localRotation = src.localRotation;
			t.localScale = src.localScale;
			EngineHost.Register(g);
			map[src.gameObject] = g;
			map[src] = t;
			foreach (var comp in src.gameObject.components)
			{
				if (comp is Transform || comp.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(comp.GetType(), true);
				nc.go = g;
				g.components.Add(nc);
				map[comp] = nc;
			}
			foreach (var child in src.children) CopyTree(child, t, map);
			return g;
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsLiteral) return false;
			return f.DeclaringType.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField));
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (var t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
					if (Serialized(f)) f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (map.TryGetValue(v, out var mapped)) return mapped;
			if (v is Object) return v;
			var type = v.GetType();
			if (v is Array arr)
			{
				var na = (Array)arr.Clone();
				for (int i = 0; i < na.Length; i++) na.SetValue(Remap(arr.GetValue(i), map), i);
				return na;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)v) nl.Add(Remap(item, map));
				return nl;
			}
			if (IsUserSerializable(type))
			{
				var copy = Activator.CreateInstance(type, true);
				// The copy is recorded before its fields are filled, so every later reference to
				// the same object, and any cycle, reaches this one copy. Unity's serialiser
				// instead gives each field that holds a plain class its own copy.
				map[v] = copy;
				CopyFields(v, copy, map);
				return copy;
			}
			// Any other reference, such as a dictionary in a public field, is shared with the
			// original. Unity does not serialise such fields, so in Unity the clone keeps the
			// field's initial value.
			return v;
		}

		static bool IsUserSerializable(Type t)
		{
			return t.IsClass && t.IsSerializable && !t.IsAbstract && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t);
		}

		// Unity's serialiser leaves no serialised field of a component null.
		internal static void InitSerialized(object o)
		{
			for (var t = o.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(Fields))
				{
					if (!Serialized(f) || f.GetValue(o) != null) continue;
					var ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(o, "");
					else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
					else if (IsUserSerializable(ft))
					{
						var inner = Activator.CreateInstance(ft, true);
						InitSerialized(inner);
						f.SetValue(o, inner);
					}
				}
		}
	}
}
