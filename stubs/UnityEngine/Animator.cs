// Stand-in for the Unity engine: a plain animator with parameters, state tags and root motion.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int tagHash;
	}

	public class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		[NonSerialized] string stateTag;
		[NonSerialized] float stateTime;
		[NonSerialized] public float lookAtWeight;
		[NonSerialized] public Vector3 lookAtPosition;

		public Vector3 deltaPosition { get; private set; }
		public Quaternion rootRotation { get; private set; } = Quaternion.identity;

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (var ch in name) h = (h ^ ch) * 16777619;
				return h;
			}
		}

		T Get<T>(string name) { return parameters.TryGetValue(name, out var v) && v is T t ? t : default(T); }

		// Setting a bool true plays, on every layer, a one-second state tagged with its name.
		public void SetBool(string name, bool value)
		{
			if (value && !GetBool(name))
			{
				stateTag = name;
				stateTime = 1f;
			}
			parameters[name] = value;
		}

		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }

		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			var current = GetFloat(name);
			parameters[name] = dampTime <= 0f ? value : current + (value - current) * Mathf.Clamp01(deltaTime / dampTime);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			// The layerIndex argument is ignored, so every layer reports the same state.
			return new AnimatorStateInfo { tagHash = stateTime > 0f ? StringToHash(stateTag) : 0 };
		}

		/// <summary>
		/// bodyWeight is ignored here and only the overall weight is kept.
		/// </summary>
		public void SetLookAtWeight(float weight, float bodyWeight = 0f) { lookAtWeight = weight; }
		public void SetLookAtPosition(Vector3 position) { lookAtPosition = position; }

		internal void Tick(float dt)
		{
			stateTime -= dt;
			// Root motion here comes from the Speed and AngularSpeed float parameters, with
			// AngularSpeed in radians per second. Unity takes it from the animation clips.
			deltaPosition = transform.forward * GetFloat("Speed") * dt;
			rootRotation = Quaternion.AngleAxis(GetFloat("AngularSpeed") * Mathf.Rad2Deg * dt, Vector3.up) * transform.rotation;
		}
	}
}
