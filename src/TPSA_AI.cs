/*
 * Runs a navigation-agent enemy that senses a tagged target and moves by animation root motion.
 * While the target is inside the sphere trigger, the trigger callbacks set the sight and noise
 * flags, Sensor.TargetPosition and targetTransform. UpdateBrain reads those fields and picks a
 * state in a fixed priority: dead, go-to order, attack or chase a seen target, chase the last
 * known position, patrol, idle. UpdateAnimation turns the agent's desired velocity into animator
 * Speed and AngularSpeed, and OnAnimatorMove feeds the root motion back as agent velocity.
 * Subclasses call UpdateBrain and UpdateAnimation each frame. Vector3.zero stands for "no
 * position" throughout.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator), typeof(Rigidbody), typeof(UnityEngine.AI.NavMeshAgent), typeof(SphereCollider))]
public class TPSA_AI : MonoBehaviour 
{
	[System.Serializable]
	public class AnimatorOptions
	{
		/// <summary>
		/// Entered in degrees; Awake converts it to radians in place, so it can be compared with
		/// the radian angles from FindAngle.
		/// </summary>
		public float RotationDeadZone = 5.0f;
		public float SpeedDampTime = 0.9f;
		public float AngularSpeedDampTime = 0.4f;
		/// <summary>
		/// Divides the turn angle into an angular speed: 0.6 rad with 0.3 gives AngularSpeed 2.
		/// </summary>
		public float AngleResponseTime = 0.3f;
	}
	
	public AnimatorOptions Animation;
	
	[System.Serializable]
	public class SensorOptions
	{
		public bool IsPlayerInSight;
		public bool IsPlayerMakingNoise;
		public bool GoTo;
		public string PlayerTag = "Player";
		/// <summary>
		/// Full cone width; OnTriggerStay compares against half of it, so 200 allows 100 degrees
		/// either side of forward.
		/// </summary>
		[Range(0.0f,360.0f)] public float FieldOfViewAngle = 200.0f;
		[Range(1.0f,40.0f)] public float VisionRange = 20.0f;
		[Range(1.0f,60.0f)] public float AttackDistance = 3.0f;
		public Vector3 TargetPosition = Vector3.zero;
		public Vector3 GoToPosition = Vector3.zero;
	}
	
	public SensorOptions Sensor;
	
	public enum States
	{
		Idle,
		Dead,
		Chasing,
		Attacking,
		Patrolling,
		GoToPosition
	}
	
	public enum GoToStatus
	{
		Idle,
		Trying,
		TimeOut,
		ReachLocation,
	}
	
	[System.Serializable]
	public class BrainOptions
	{
		public States State;
		public GoToStatus GoToStatus;
		
		public GameObject Target;
		public bool Alive = true; 
		public float Health = 100.0f; 
		public TPSA_WayPointManager Waypoints;
		
		[Header("Do not check the Enemy/Ignore Raycast layers")]
		public LayerMask ValidLayers;

		[Range(1.0f,30.0f)] public float PatrolSpeed = 3.0f; 
		[Range(5.0f,30.0f)] public float ChaseSpeed = 5.0f; 
		[Range(1.0f,100.0f)] public float ChaseTimeOut = 5.0f;
		[Range(0.0f,20.0f)] public float PatrolTimeOut = 2.0f;
		[Range(5.0f,120.0f)] public float GoToTimeOut = 20.0f;
	}
	
	public BrainOptions Brain;
	
	protected Rigidbody aiRigidBody;
	protected Animator aiAnimator;
	protected UnityEngine.AI.NavMeshAgent Agent;
	protected Transform aiTransform;
	protected SphereCollider sensorArea;
	protected Transform targetTransform;
	private int wayPointIndex = 0;
	/// <summary>
	/// Seconds spent at a chase destination, reset whenever the agent is moving again.
	/// </summary>
	private float chaseTimer = 0.0f;
	private float patrolTimer = 0.0f;
	private float goToTimer = 0.0f;
	
	private void Awake()
	{
		Brain.State = States.Idle;
		Brain.GoToStatus = GoToStatus.Idle;
		
		aiTransform = transform;
		Agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
		// Rotation comes from the animator root rotation in OnAnimatorMove, so the agent must not
		// turn the transform too.
		Agent.updateRotation = false; 
		aiAnimator = GetComponent<Animator>();
		aiRigidBody = GetComponent<Rigidbody>();
		sensorArea = GetComponent<SphereCollider>();
		Sensor.TargetPosition = Vector3.zero;
		// The sphere only detects the target and does not collide, and the kinematic body keeps
		// physics from moving the AI.
		sensorArea.isTrigger = true;
		aiRigidBody.isKinematic = true;
		// Looked up once; if it is null the trigger callbacks return early and nothing is ever
		// sensed.
		Brain.Target = GameObject.FindGameObjectWithTag(Sensor.PlayerTag);
		
		if(Brain.Target == null)
			Debug.LogError("There's no target Tag: " + Sensor.PlayerTag  +" in scene.");
		
		// Runs on every Awake, so the inspector value must stay in degrees.
		Animation.RotationDeadZone *= Mathf.Deg2Rad;
	}

	private void Update()
	{
		
	}
	
	private void OnAnimatorMove()
	{
		// Root motion drives the agent: animator displacement over frame time becomes the agent
		// velocity. Example: 0.05 units in a 0.02 s frame gives 2.5 units/s. A frame with no time
		// (paused) leaves the velocity as it was.
		if(Time.deltaTime > 0)
			Agent.velocity = aiAnimator.deltaPosition / Time.deltaTime;
		aiTransform.rotation = aiAnimator.rootRotation;
	}
	
	protected void UpdateAnimation()
	{
		float speed;
		float Angle;
		
		// Standing still and turning toward the target relies on targetTransform, which
		// OnTriggerStay sets whenever it sets IsPlayerInSight.
		if(Sensor.IsPlayerInSight && Brain.State == States.Attacking)
		{
			speed = 0.0f;
			Angle = FindAngle(aiTransform.forward, targetTransform.position - aiTransform.position, aiTransform.up);
		}
		else
		{
			// Only the forward part of the desired velocity counts: desired (3,0,4) with forward
			// (0,0,1) gives speed 4.
			speed = Vector3.Project(Agent.desiredVelocity, aiTransform.forward).magnitude;
			Angle = FindAngle(aiTransform.forward, Agent.desiredVelocity, aiTransform.up);
			
			// Small headings are snapped with LookAt instead of animated; the default 5 degrees is
			// about 0.087 rad.
			if(Mathf.Abs(Angle) < Animation.RotationDeadZone)
			{
				aiTransform.LookAt(aiTransform.position + Agent.desiredVelocity);
				Angle = 0.0f;
			}
		}
		
		float AngularSpeed = Angle / Animation.AngleResponseTime;
		
		aiAnimator.SetFloat("Speed", speed, Animation.SpeedDampTime, Time.deltaTime);
		aiAnimator.SetFloat("AngularSpeed", AngularSpeed, Animation.AngularSpeedDampTime, Time.deltaTime);
	}
	
	/// <summary>
	/// Returns a signed angle in radians, positive toward the right about upVector: forward (0,0,1)
	/// to (1,0,0) gives about +1.571. A zero toVector means no movement and gives 0.
	/// </summary>
	private float FindAngle(Vector3 fromVector, Vector3 toVector, Vector3 upVector)
	{
		if(toVector == Vector3.zero)
			return 0.0f;
		
		float angle = Vector3.Angle(fromVector, toVector);
		Vector3 normal = Vector3.Cross(fromVector, toVector);
		// Opposite vectors have a zero cross product, and Mathf.Sign(0) is 1, so they give +pi.
		angle *= Mathf.Sign(Vector3.Dot(normal, upVector));
		angle *= Mathf.Deg2Rad;
		return angle;
	}
	
	/// <summary>
	/// Only queues the order; UpdateBrain acts on it on its next call, and a zero position is
	/// ignored there.
	/// </summary>
	protected void GoToLocation(Vector3 position)
	{
		Sensor.GoTo = true;
		Sensor.GoToPosition = position;
	}
	
	/// <summary>
	/// Clears the known target but not IsPlayerInSight, and does nothing once dead.
	/// </summary>
	protected void ResetSensor()
	{
		if(Brain.Alive)
		{
			targetTransform = null;
			Sensor.IsPlayerMakingNoise = false;
			Sensor.TargetPosition = Vector3.zero;
		}
	}

	private void OnTriggerStay(Collider other) 
	{
		if(Brain.Target == null)
			return;
		
		if(other.gameObject == Brain.Target)
		{
			// Cleared on every stay so that sight holds only in frames where the ray actually
			// reaches the target.
			Sensor.IsPlayerInSight = false;
			
			Vector3 direction = other.transform.position - aiTransform.position;
			float Angle = Vector3.Angle(direction, aiTransform.forward); 
			
			RaycastHit hit;
			if(Angle < Sensor.FieldOfViewAngle * 0.5f) 
			{
				// The ray starts one unit above the AI's origin and stops at VisionRange; the
				// first collider on ValidLayers must be the target itself, so anything on those
				// layers in between blocks sight.
				if(Physics.Raycast(aiTransform.position + aiTransform.up, direction.normalized, out hit, Sensor.VisionRange, Brain.ValidLayers)) 
				{
					if(hit.collider.gameObject == Brain.Target)
					{
						Sensor.IsPlayerInSight = true;
						targetTransform = Brain.Target.transform;
						Sensor.TargetPosition = targetTransform.position;
					}
				}
			}
			
			// Noise is only used when no position is known yet, and it is measured by walking path
			// length rather than straight-line distance.
			if(Sensor.IsPlayerMakingNoise && Sensor.TargetPosition == Vector3.zero)
			{
				if(CalculatePathLength(Brain.Target.transform.position) <= Sensor.VisionRange)
				{
					targetTransform = Brain.Target.transform;
					Sensor.TargetPosition = targetTransform.position;
				}
			}
			
		}
	}

	private void OnTriggerExit(Collider other) 
	{
		if(Brain.Target == null)
			return;
		
		if(other.gameObject == Brain.Target)
			Sensor.IsPlayerInSight = false;
	}
	
	/// <summary>
	/// Sums the legs from the AI through the path corners to the target. With no corners (agent
	/// disabled or no path) it is the straight distance: from the origin to (3,0,4) gives 5.
	/// </summary>
	private float CalculatePathLength(Vector3 targetPosition) 
	{
		UnityEngine.AI.NavMeshPath path = new UnityEngine.AI.NavMeshPath();
		
		if(Agent.enabled) Agent.CalculatePath(targetPosition, path);
		
		Vector3[] allWayPoints = new Vector3[path.corners.Length+2];
		allWayPoints[0] = aiTransform.position;
		allWayPoints[allWayPoints.Length-1] = targetPosition;
		
		for(int i = 0; i < path.corners.Length; i++)
			allWayPoints[i+1] = path.corners[i];

		float pathLength = 0.0f;
		
		for(int i = 0; i < allWayPoints.Length-1; i++)
			pathLength += Vector3.Distance(allWayPoints[i], allWayPoints[i+1]);

		return pathLength;
	}
	
	private void OnDrawGizmos() 
	{
			if (Sensor.TargetPosition != Vector3.zero) 
			{
				Gizmos.color = Color.red;
				Gizmos.DrawSphere(Sensor.TargetPosition, 0.18f);
			} 
	}
	
	protected void UpdateBrain()
	{
		// Checked first, so a dead AI ignores every order and sensor.
		if(!Brain.Alive || Brain.Health <= 0)
		{
			Agent.Stop();
			Brain.State = States.Dead;
		}
		else if(Sensor.GoTo && Sensor.GoToPosition != Vector3.zero) 
		{
			// A new order starts its timer at zero, while an order still being tried keeps
			// accumulating toward GoToTimeOut.
			if(Brain.GoToStatus != GoToStatus.Trying)
			goToTimer = 0;
			
			GoToLocation();
			Brain.State = States.GoToPosition;
		}
		else if(Sensor.IsPlayerInSight)
		{
			float distance = Vector3.Distance(aiTransform.position, targetTransform.position);
			
			if(distance <= Sensor.AttackDistance)
			{
				Brain.State = States.Attacking;
			}
			else
			{
				Chasing();
				Brain.State = States.Chasing;
			}
		}
		else if(targetTransform != null && Sensor.TargetPosition != Vector3.zero)
		{
			Chasing();
			Brain.State = States.Chasing;
		}
		else if(Brain.Waypoints != null)
		{
			Patrolling();
			Brain.State = States.Patrolling;
		}
		else
		{
			Agent.Stop();
			Brain.State = States.Idle;
		}
	
		// Attacking also resumes the agent; only idle and dead leave it stopped.
		if(Brain.State != States.Idle && Brain.State != States.Dead)
			Agent.Resume();
	}
	
	private void Chasing()
	{
		// The destination is refreshed only when the target is more than 2 units away (squared 4),
		// so at 1.5 units the old destination stays.
		if((Sensor.TargetPosition - aiTransform.position).sqrMagnitude > 2 * 2)
			Agent.destination = Sensor.TargetPosition;
	
		Agent.speed = Brain.ChaseSpeed;
		
		// Counts time spent arrived; after ChaseTimeOut (default 5 s) the position is cleared and
		// the brain falls back to patrol or idle.
		if(Agent.remainingDistance < Agent.stoppingDistance) 
		{
			chaseTimer += Time.deltaTime; 
			
			if(chaseTimer >= Brain.ChaseTimeOut) 
			{
				Sensor.TargetPosition = Vector3.zero; 
				chaseTimer = 0.0f; 
			}
		}
		else
			chaseTimer = 0.0f;
	}
	
	private void Patrolling()
	{
		Agent.speed = Brain.PatrolSpeed;
		
		// Waits PatrolTimeOut at each waypoint before advancing; with 3 waypoints the index runs
		// 0, 1, 2, 0.
		if(Agent.destination == Vector3.zero || Agent.remainingDistance < Agent.stoppingDistance) 
		{
			patrolTimer += Time.deltaTime;
				
			if(patrolTimer >= Brain.PatrolTimeOut)
			{
				if(wayPointIndex == Brain.Waypoints.WayPoints.Count - 1) 
					wayPointIndex = 0; 
				else 
					wayPointIndex++; 
				
				patrolTimer = 0.0f; 
			}
		}
		else
			patrolTimer = 0.0f;
		
		Agent.destination = Brain.Waypoints.WayPoints[wayPointIndex].position;
	}
	
	private void GoToLocation()
	{
		Agent.speed = Brain.ChaseSpeed;
		Agent.destination = Sensor.GoToPosition;
		// Grows once per UpdateBrain call for as long as the order stays active.
		goToTimer += Time.deltaTime;
		if(goToTimer < Brain.GoToTimeOut)
		{
			// More than 0.1 units left means still travelling.
			if(Agent.remainingDistance > 0.1f)
			{
				Brain.GoToStatus = GoToStatus.Trying;
				return;
			}
			else
			{
				if(goToTimer > 1.8f)
				{
					Brain.GoToStatus = GoToStatus.ReachLocation;
					GoToReachLocation(aiTransform.position);
				}
				else
				{
					// Already there: the order is still being tried until the 1.8 s pass.
					Brain.GoToStatus = GoToStatus.Trying;
					return;
				}
			}
		}
		else
		{
			Brain.GoToStatus = GoToStatus.TimeOut;
			GoToTimedOut(aiTransform.position);
		}
		
		// Reached only on arrival or timeout; clearing the order lets UpdateBrain choose another
		// state next time, while GoToStatus keeps its final value until a new order arrives.
		goToTimer = 0.0f;
		Sensor.GoTo = false;
		Sensor.GoToPosition = Vector3.zero;
	}
	
	/// <summary>
	/// Hooks run once when an order ends; the base versions only log.
	/// </summary>
	protected virtual void GoToTimedOut(Vector3 CurrentPosition)
	{
		Debug.Log("AI timed out the GoToPosition: " + CurrentPosition);
	}
	
	protected virtual void GoToReachLocation(Vector3 CurrentPosition)
	{
		Debug.Log("AI reach the GoToPosition: " + CurrentPosition);
	}
}
