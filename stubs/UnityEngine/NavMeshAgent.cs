// Stand-in for the Unity engine: a navigation agent with no mesh, going in a straight line.
using System;

namespace UnityEngine.AI
{
	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool updateRotation = true;
		public Vector3 velocity;
		[NonSerialized] bool stopped;
		[NonSerialized] Vector3 target;

		public Vector3 destination { get { return target; } set { target = value; } }

		public float remainingDistance { get { return target == Vector3.zero ? 0f : Vector3.Distance(transform.position, target); } }

		public Vector3 desiredVelocity
		{
			get { return stopped || remainingDistance <= stoppingDistance ? Vector3.zero : (target - transform.position).normalized * speed; }
		}

		public void Stop() { stopped = true; }
		public void Resume() { stopped = false; }

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			path.corners = new[] { transform.position, targetPosition };
			return true;
		}

		internal void Tick(float dt)
		{
			// The agent moves only by the velocity that scripts set. Unlike Unity, it never steers
			// toward its destination or turns the transform itself.
			if (!stopped) transform.position += velocity * dt;
		}
	}
}
