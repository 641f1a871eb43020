// Stand-in for the Unity engine: the player loop. The host side (Reset, Step, Run, MakePrefab, SendToAll) is
// not Unity's API: it is what the example and the tests call in place of the editor and a scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		class Timer { public MonoBehaviour mb; public string method; public double due; public float rate; }
		class Routine { public MonoBehaviour mb; public IEnumerator e; public double due; public int frame; }
		class Pending { public Object obj; public double due; }

		const double Eps = 1e-5;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Pending> pending = new List<Pending>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static double now;
		internal static int frame;

		// Exceptions that scripts threw; the engine logs them and goes on, as Unity does.
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static void Reset()
		{
			objects.Clear();
			timers.Clear();
			routines.Clear();
			pending.Clear();
			Exceptions.Clear();
			now = 0;
			frame = 0;
			Time.deltaTime = Time.fixedDeltaTime = 0.02f;
			PlayerPrefs.DeleteAll();
			Input.Clear();
			Physics.Clear();
			Social.Progress.Clear();
			Random.InitState(0);
		}

		// Keeps the object and its children out of the scene, as a prefab asset.
		public static GameObject MakePrefab(GameObject g)
		{
			g.isPrefab = true;
			objects.Remove(g);
			foreach (var child in g.transform.children) MakePrefab(child.gameObject);
			return g;
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / 0.02f); i > 0; i--) Step(0.02f);
		}

		public static void Step(float deltaTime)
		{
			frame++;
			now += deltaTime;
			Time.deltaTime = Time.fixedDeltaTime = deltaTime;
			var before = timers.ToArray();
			foreach (var mb in Behaviours())
				if (!mb.started && Alive(mb))
				{
					mb.started = true;
					Call(mb, "Start", null);
				}
			// A method that a Start of this frame invoked with time 0 runs now, before FixedUpdate and Update, as in Unity.
			RunTimers(timers.Except(before).ToArray());
			// FixedUpdate runs exactly once per step, with fixedDeltaTime equal to deltaTime.
			// Unity may run it zero or several times in a frame.
			foreach (var mb in Behaviours()) if (Alive(mb)) Call(mb, "FixedUpdate", null);
			Physics.Step(deltaTime);
			foreach (var mb in Behaviours()) if (Alive(mb)) Call(mb, "Update", null);
			RunTimers(timers.ToArray());
			RunRoutines();
			foreach (var a in LiveComponents().OfType<Animator>().ToArray())
			{
				if (!a.enabled) continue;
				a.Tick(deltaTime);
				foreach (var mb in a.gameObject.components.OfType<MonoBehaviour>().ToArray())
				{
					// The animator never moves the transform itself, so root motion takes effect
					// only if OnAnimatorMove applies it. OnAnimatorIK is sent for layer 0 whether
					// or not that layer has an IK pass, unlike Unity.
					Call(mb, "OnAnimatorMove", null);
					Call(mb, "OnAnimatorIK", 0);
				}
			}
			foreach (var agent in LiveComponents().OfType<AI.NavMeshAgent>().ToArray())
				if (agent.enabled) agent.Tick(deltaTime);
			foreach (var mb in Behaviours()) if (Alive(mb)) Call(mb, "LateUpdate", null);
			Input.EndFrame();
			foreach (var p in pending.ToArray())
				if (p.due <= now + Eps)
				{
					pending.Remove(p);
					DestroyNow(p.obj);
				}
		}

		public static void SendToAll(string message, object arg)
		{
			foreach (var mb in Behaviours()) if (Alive(mb)) Call(mb, message, arg);
		}

		internal static void Register(GameObject g) { objects.Add(g); }

		internal static GameObject[] LiveObjects() { return objects.Where(g => !g.destroyed).ToArray(); }

		internal static Component[] LiveComponents()
		{
			return objects.Where(g => !g.destroyed && g.activeInHierarchy)
				.SelectMany(g => g.components).Where(c => !c.destroyed).ToArray();
		}

		static MonoBehaviour[] Behaviours()
		{
			return LiveComponents().OfType<MonoBehaviour>().Where(mb => mb.awoken).ToArray();
		}

		static bool Alive(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		internal static void AwakeAll(GameObject g)
		{
			foreach (var c in g.components.ToArray()) AwakeComponent(c);
			foreach (var child in g.transform.children.ToArray())
				if (child.gameObject.activeSelf) AwakeAll(child.gameObject);
		}

		internal static void AwakeComponent(Component c)
		{
			if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
			{
				mb.awoken = true;
				Call(mb, "Awake", null);
			}
		}

		static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		// Calls a message by name, public or private, the nearest class first; a method that takes a
		// value of another type does not receive it.
		internal static void Call(MonoBehaviour mb, string name, object arg)
		{
			var m = Find(mb.GetType(), name);
			if (m == null) return;
			var ps = m.GetParameters();
			if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return;
			try
			{
				var result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
				if (result is IEnumerator e) StartCoroutine(mb, e);
			}
			catch (TargetInvocationException ex)
			{
				Report(ex.InnerException);
			}
		}

		static void Report(Exception ex)
		{
			Exceptions.Add(ex);
			Debug.LogException(ex);
		}

		internal static void AddTimer(MonoBehaviour mb, string method, float time, float rate)
		{
			timers.Add(new Timer { mb = mb, method = method, due = now + time, rate = rate });
		}

		internal static void CancelTimers(MonoBehaviour mb, string method)
		{
			timers.RemoveAll(t => t.mb == (object)mb && (method == null || t.method == method));
		}

		static void RunTimers(Timer[] list)
		{
			foreach (var t in list)
				while (timers.Contains(t) && t.due <= now + Eps)
				{
					if (t.mb.destroyed)
					{
						timers.Remove(t);
						break;
					}
					if (t.rate <= 0) timers.Remove(t);
					else t.due += t.rate;
					Call(t.mb, t.method, null);
				}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e)
		{
			var r = new Routine { mb = mb, e = e };
			if (Advance(r)) routines.Add(r);
			return new Coroutine();
		}

		static bool Advance(Routine r)
		{
			try
			{
				if (!r.e.MoveNext()) return false;
			}
			catch (Exception ex)
			{
				Report(ex);
				return false;
			}
			// Any yield other than WaitForSeconds, including a Coroutine or a nested IEnumerator,
			// resumes on the next frame. Unity would wait for the nested routine to finish.
			r.due = now + (r.e.Current is WaitForSeconds w ? w.seconds : 0);
			r.frame = frame;
			return true;
		}

		static void RunRoutines()
		{
			foreach (var r in routines.ToArray())
			{
				if (r.mb.destroyed || !r.mb.gameObject.activeInHierarchy) routines.Remove(r);
				else if (r.frame < frame && r.due <= now + Eps && !Advance(r)) routines.Remove(r);
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			pending.Add(new Pending { obj = obj, due = now + t });
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed || o is Transform) return;
			if (o is GameObject g)
			{
				foreach (var child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in g.components.ToArray()) Gone(c);
				g.transform.SetParent(null);
				g.destroyed = true;
				objects.Remove(g);
			}
			else
			{
				Gone((Component)o);
				((Component)o).gameObject.components.Remove((Component)o);
			}
		}

		static void Gone(Component c)
		{
			if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy", null);
			c.destroyed = true;
		}
	}
}
