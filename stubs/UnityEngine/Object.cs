// Stand-in for the Unity engine: objects, game objects and components, written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		public override string ToString() { return name; }

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }

		public override int GetHashCode() { return base.GetHashCode(); }

		public static implicit operator bool(Object o) { return !Dead(o); }

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Clone(original, position, rotation);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!Dead(obj)) EngineHost.ScheduleDestroy(obj, t);
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			// Only components on active objects are searched, so asking for GameObject gives an
			// empty array, whereas Unity also finds game objects.
			var found = EngineHost.LiveComponents().Where(c => type.IsInstanceOfType(c)).ToArray();
			var result = Array.CreateInstance(type, found.Length);
			Array.Copy(found, result, found.Length);
			return (Object[])result;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool isPrefab;
		[NonSerialized] internal bool active = true;
		[NonSerialized] Transform trans;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("GameObject") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			trans = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			trans.go = this;
			this.components.Add(trans);
			EngineHost.Register(this);
			foreach (var t in components)
				if (t != typeof(RectTransform)) AddComponent(t);
		}

		internal GameObject(Transform t, string name)
		{
			this.name = name;
			trans = t;
			t.go = this;
			components.Add(t);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			// No OnEnable or OnDisable is sent here, unlike Unity. Turning an object on only runs
			// Awake on behaviours that have not yet awoken.
			if (value && activeInHierarchy) EngineHost.AwakeAll(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (var req in type.GetCustomAttributes<RequireComponent>(true))
				foreach (var r in req.types)
					if (GetComponent(r) == null) AddComponent(r);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			Cloner.InitSerialized(c);
			components.Add(c);
			if (!isPrefab && activeInHierarchy) EngineHost.AwakeComponent(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		}

		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject g, List<T> list)
		{
			if (!g.activeInHierarchy && !g.isPrefab) return;
			list.AddRange(g.components.Where(c => !c.destroyed).OfType<T>());
			foreach (var child in g.trans.children) Collect(child.gameObject, list);
		}

		public static GameObject Find(string name)
		{
			// Only the whole name is compared. A path with slashes, which Unity resolves through
			// the hierarchy, matches nothing unless an object bears that exact name.
			return EngineHost.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that no object has gives an empty array. Unity throws for a tag that is not
			// defined in the project.
			return EngineHost.LiveObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// The options argument is ignored. With RequireReceiver, Unity logs an error when no
			// method takes the message, but this stays silent.
			for (var t = trans; t != null; t = t.parent)
				foreach (var c in t.gameObject.components.ToArray())
					if (c is MonoBehaviour mb && !c.destroyed) EngineHost.Call(mb, methodName, value);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessageUpwards(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		public void Invoke(string methodName, float time) { EngineHost.AddTimer(this, methodName, time, 0f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.AddTimer(this, methodName, time, repeatRate);
		}

		public void CancelInvoke() { EngineHost.CancelTimers(this, null); }
		public void CancelInvoke(string methodName) { EngineHost.CancelTimers(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
	}

	public sealed class Coroutine { }

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type[] types;
		public RequireComponent(params Type[] types) { this.types = types; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}
}
