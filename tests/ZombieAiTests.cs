/*
 * Runs the zombie AI, its weapon hand, footstep sounds and hit effects in a stepped scene, then
 * checks states, health and chosen clips after fixed spans of simulated time. Zombie builds the
 * player and then the zombie, and stores the player controller and the hand in fields that Swing
 * and Hurt read, so it must run before either of them. Foot builds a ground box and a trigger foot
 * above it. Stomp drops the foot onto the ground for one step, lifts it, and waits, so the wait
 * sets the gap between steps.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using S = TPSA_AI.States;

public class ZombieAiTests : SceneTest
{
	/// <summary>
	/// Set by Zombie, or directly by the player-step test, and read by Swing and Hurt.
	/// </summary>
	TPSA_PlayerController pc;
	/// <summary>
	/// ground is set by Foot so a test can retag it or move it off layer 9 between stomps.
	/// </summary>
	GameObject hand, ground;

	// The player (layer 8, tagged) exists before the zombie, whose hand carries the weapon script.
	TPSA_AI_BigZombieBehaviour Zombie(Vector3 playerAt, params Vector3[] route)
	{
		// The player is built inactive and only activated once its controller and collider are
		// configured, so nothing on it starts half set up.
		var p = Inactive("Player", playerAt);
		p.tag = "Player";
		p.layer = 8;
		pc = p.AddComponent<TPSA_PlayerController>();
		pc.AimController.MiddleSpine = p.transform;
		var box = p.AddComponent<BoxCollider>();
		box.size = new Vector3(1, 2, 1);
		box.center = Vector3.up;
		p.SetActive(true);
		var g = Inactive("Zombie");
		var z = g.AddComponent<TPSA_AI_BigZombieBehaviour>();
		// A mask holding only layer 8, which is the player's layer and also the wall's layer in
		// the sight test.
		z.Brain.ValidLayers = 1 << 8;
		z.Animation.SpeedDampTime = 0.1f;
		// Tests that must keep the player unnoticed put him 30 units away, well beyond this
		// 15-unit radius.
		g.GetComponent<SphereCollider>().radius = 15;
		// The go-to test depends on the agent stopping 1 unit short, which keeps a go-to order in
		// the Trying state.
		g.GetComponent<NavMeshAgent>().stoppingDistance = 1;
		if (route.Length > 0)
		{
			z.Brain.Waypoints = new GameObject("Route").AddComponent<TPSA_WayPointManager>();
			foreach (var v in route)
			{
				var w = Inactive("Point", v);
				z.Brain.Waypoints.WayPoints.Add(w.AddComponent<TPSA_AI_WayPoint>());
				w.SetActive(true);
			}
		}
		// Parked 3 units behind the zombie, out of the player's reach; Swing returns it here.
		hand = Inactive("Hand", new Vector3(0, 1, -3), g.transform);
		hand.AddComponent<SphereCollider>().radius = 0.3f;
		// Kinematic, so physics never moves the hand while the test places it.
		hand.AddComponent<Rigidbody>().isKinematic = true;
		hand.AddComponent<TPSA_AI_ZombieWeaponAttack>();
		hand.SetActive(true);
		g.SetActive(true);
		return z;
	}

	// The hand sweeps through the player and back behind the zombie.
	void Swing()
	{
		// One step up at the centre of the player's box collider, so the hand overlaps it. A
		// second step back behind the zombie ends the overlap.
		hand.transform.position = pc.transform.position + Vector3.up;
		EngineHost.Step(0.02f);
		hand.transform.localPosition = new Vector3(0, 1, -3);
		EngineHost.Step(0.02f);
	}

	void Hurt(float damage)
	{
		// The hand is a child of the zombie, so the message climbs to the zombie's components.
		// Because the hand's own collider is sent, retagging the hand changes the tag the damage
		// carries.
		hand.SendMessageUpwards("ReceiveDamage", new TPSA_Damage { collider = hand.GetComponent<Collider>(), Damage = damage, ray = new Ray(Vector3.zero, Vector3.forward) });
	}

	[Fact]
	public void PatrolsThenChasesTheSeenPlayerAndHurtsHimOncePerSwing()
	{
		// The player starts 30 units away, so the zombie can only patrol the two points.
		var z = Zombie(new Vector3(30, 0, 0), new Vector3(0, 0, 6), new Vector3(6, 0, 6));
		var agent = z.GetComponent<NavMeshAgent>();
		EngineHost.Run(3);
		Assert.Equal(S.Patrolling, z.Brain.State);
		Assert.Equal(new Vector3(0, 0, 6), agent.destination);
		EngineHost.Run(1.5f); // waits 2 s at a point, then the next
		Assert.Equal(new Vector3(6, 0, 6), agent.destination);
		EngineHost.Run(4); // and loops back to the first
		Assert.Equal(new Vector3(0, 0, 6), agent.destination);
		// Four units from the first waypoint the zombie has just returned to.
		pc.transform.position = new Vector3(-4, 0, 6);
		EngineHost.Run(1);
		Assert.Equal(S.Chasing, z.Brain.State);
		Assert.Equal(pc.transform.position, agent.destination);
		EngineHost.Run(1);
		Assert.Equal(S.Attacking, z.Brain.State);
		pc.transform.position -= Vector3.right * 3; // steps back as the swing starts
		EngineHost.Step(0.02f);
		Assert.Equal(S.Chasing, z.Brain.State);
		// This swing lands while the zombie is still chasing.
		Swing();
		pc.transform.position += Vector3.right * 3;
		EngineHost.Run(1.2f);
		Assert.Equal(S.Attacking, z.Brain.State);
		Swing(); // too late in the swing
		// No damage yet from either earlier swing.
		Assert.Equal(100, pc.Health);
		// A fresh attack; two swings inside it cost 20 once, and the next attack costs 20 again.
		EngineHost.Run(4);
		Swing();
		Swing(); // same swing: one hit
		Assert.Equal(80, pc.Health);
		EngineHost.Run(5);
		Swing();
		Assert.Equal(60, pc.Health);
	}

	[Fact]
	public void SightNeedsConeAndClearRayNoiseNeedsUncrouchedStepsTrailGoesCold()
	{
		// No route, and the player stands 6 units ahead. The wall at z = 3 lies on layer 8, inside
		// ValidLayers, so the ray meets it first.
		var z = Zombie(new Vector3(0, 0, 6));
		var wall = Inactive("Wall", new Vector3(0, 1, 3));
		wall.layer = 8;
		wall.AddComponent<BoxCollider>().size = new Vector3(3, 3, 0.2f);
		wall.SetActive(true);
		EngineHost.Run(1);
		Assert.Equal(S.Idle, z.Brain.State); // the wall stops the ray
		pc.transform.position = new Vector3(0, 0, -5); // behind, out of the cone
		pc.IsCrouched = true;
		// A tiny forward input, so the player is moving, only crouched.
		Input.SetAxis("Vertical", 0.01f);
		EngineHost.Run(1);
		Assert.Equal(S.Idle, z.Brain.State);
		pc.IsCrouched = false;
		z.Sensor.VisionRange = 4; // heard within 4 units of path; he is 5 away
		EngineHost.Run(0.1f);
		Assert.Equal(S.Idle, z.Brain.State);
		z.Sensor.VisionRange = 20;
		EngineHost.Run(0.1f);
		Assert.Equal(S.Chasing, z.Brain.State);
		Assert.False(z.Sensor.IsPlayerInSight);
		// Moved far off, so only the heard position remains to chase.
		pc.transform.position = new Vector3(30, 0, 0);
		EngineHost.Run(4);
		Assert.Equal(S.Chasing, z.Brain.State); // to where he was heard
		EngineHost.Run(4);
		Assert.Equal(S.Idle, z.Brain.State); // ChaseTimeOut after arriving
	}

	[Fact]
	public void GoToOrderOutranksThePlayerAndEndsOnTimeOutOrArrival()
	{
		var z = Zombie(new Vector3(0, 0, 12));
		z.Sensor.GoTo = true; // to where it already stands
		z.Sensor.GoToPosition = new Vector3(0.05f, 0, 0);
		EngineHost.Run(2);
		Assert.Equal(TPSA_AI.GoToStatus.ReachLocation, z.Brain.GoToStatus);
		// 4.5 s later the order is still Trying, and 1 s more passes the 5 s limit.
		z.Brain.GoToTimeOut = 5;
		z.Sensor.GoTo = true;
		z.Sensor.GoToPosition = new Vector3(0, 0, 6);
		EngineHost.Run(4.5f);
		// The player at z = 12 is now in view, yet the go-to order keeps its state.
		Assert.True(z.Sensor.IsPlayerInSight);
		Assert.Equal(S.GoToPosition, z.Brain.State);
		Assert.Equal(TPSA_AI.GoToStatus.Trying, z.Brain.GoToStatus); // stops 1 unit short
		EngineHost.Run(1);
		Assert.Equal(TPSA_AI.GoToStatus.TimeOut, z.Brain.GoToStatus);
		Assert.False(z.Sensor.GoTo);
		Assert.Equal(S.Chasing, z.Brain.State);
		// With no stopping distance the agent reaches the exact point, so the order ends by
		// arrival and the target is cleared.
		z.GetComponent<NavMeshAgent>().stoppingDistance = 0;
		z.Sensor.GoTo = true;
		z.Sensor.GoToPosition = new Vector3(2, 0, 0);
		EngineHost.Run(3.5f);
		Assert.Equal(TPSA_AI.GoToStatus.ReachLocation, z.Brain.GoToStatus);
		Assert.Equal(Vector3.zero, z.Sensor.GoToPosition);
	}

	[Fact]
	public void WoundOnceShieldsFor15sMetalCostsNothingDeathRemovesAfter13s()
	{
		var z = Zombie(new Vector3(30, 0, 0));
		// One step so the zombie is running before it is hurt.
		EngineHost.Step(0.02f);
		Hurt(30);
		Hurt(30); // wounded: ignored
		// Starting health 100 minus the first 30.
		Assert.Equal(70, z.Brain.Health);
		Assert.True(z.IsWounded);
		EngineHost.Run(15);
		Assert.False(z.IsWounded);
		Assert.True(z.GetComponent<Animator>().GetBool("Recovered"));
		// Metal-tagged hits are expected to cost no health.
		hand.tag = "Metal";
		Hurt(30);
		Assert.Equal(70, z.Brain.Health);
		Assert.False(z.IsWounded); // once a life
		hand.tag = "Untagged";
		// 80 exceeds the 70 left.
		Hurt(80);
		Assert.False(z.Brain.Alive);
		// Still present at 12.9 s and gone by 13 s. Unity's == reports a destroyed object as null.
		EngineHost.Run(12.9f);
		Assert.Equal(S.Dead, z.Brain.State);
		Assert.True(z != null);
		EngineHost.Run(0.1f);
		Assert.True(z == null);
	}

	// A foot (trigger) above ground on layer 9 tagged with the surface.
	AudioSource Foot<T>(string surface) where T : Component
	{
		// A 10×1×10 box at the origin reaches y = 0.5. The foot's unit box at y = 2 spans 1.5 to
		// 2.5, so it touches only when Stomp moves it to the origin.
		ground = new GameObject("Ground");
		ground.layer = 9;
		ground.tag = surface;
		ground.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
		var f = Inactive("Foot", new Vector3(0, 2, 0));
		f.AddComponent<BoxCollider>().isTrigger = true;
		var a = f.AddComponent<AudioSource>();
		// Only layer 9 is struck, so moving the ground to layer 0 silences further steps.
		Set(f.AddComponent<T>(), "hitLayer", (LayerMask)(1 << 9));
		f.SetActive(true);
		return a;
	}

	void Stomp(AudioSource foot, float rest)
	{
		foot.transform.position = Vector3.zero;
		EngineHost.Step(0.02f);
		foot.transform.position = new Vector3(0, 2, 0);
		EngineHost.Run(rest);
	}

	[Fact]
	public void PlayerStepPlaysSurfaceClipAtSpeedVolumeAndPitchEvery05s()
	{
		var bank = new GameObject("Sounds").AddComponent<TPSA_Sounds>();
		bank.FootstepsGravel = new[] { new AudioClip("gravel") };
		pc = new GameObject("Player").AddComponent<TPSA_PlayerController>();
		var a = Foot<TPSA_FootstepsSounds>("Gravel");
		a.GetComponent<TPSA_FootstepsSounds>().PController = pc;
		Input.SetAxis("Vertical", 1);
		// One step so the controller reads the forward input before the first stomp.
		EngineHost.Step(0.02f);
		Stomp(a, 0.44f);
		Assert.Equal(bank.FootstepsGravel, a.Played);
		// Full forward input is expected to give volume 0.45 and pitch 1.
		Assert.Equal(0.45f, a.PlayedVolumes[0], 3);
		Assert.Equal(1, a.pitch, 3);
		Input.SetAxis("Vertical", -0.5f);
		Stomp(a, 0.04f); // 0.46 s later
		Assert.Single(a.Played);
		// 0.04 s of rest, then the 0.02 s step, then the 0.6 s rest.
		Stomp(a, 0.6f); // 0.52 s later
		Assert.Equal(2, a.Played.Count);
		Assert.Equal(0.275f, a.PlayedVolumes[1], 3);
		Assert.Equal(0.92f, a.pitch, 3); // backward
		// Off layer 9 the stomp is ignored and the count stays at 2.
		ground.layer = 0;
		Stomp(a, 0);
		Assert.Equal(2, a.Played.Count);
	}

	[Fact]
	public void ZombieStepsOnDirtAndGravelBackwardAtMostEvery06s()
	{
		var bank = new GameObject("Sounds").AddComponent<TPSA_AI_Sounds>();
		bank.FootstepsDirty = new[] { new AudioClip("dirt") };
		bank.FootstepsGravel = new[] { new AudioClip("gravel") };
		var a = Foot<TPSA_AI_FootstepsSounds>("Dirty");
		// Half speed backward, expected to give the same 0.275 volume and 0.92 pitch as the
		// player's backward step.
		a.GetComponent<TPSA_AI_FootstepsSounds>().MovementSpeed = -0.5f;
		Stomp(a, 0.5f);
		// The next accepted stomp should pick the gravel clip.
		ground.tag = "Gravel";
		Stomp(a, 0.08f); // 0.52 s later
		Assert.Single(a.Played);
		Stomp(a, 0.7f); // 0.62 s later
		ground.layer = 0;
		Stomp(a, 0);
		Assert.Equal(new[] { bank.FootstepsDirty[0], bank.FootstepsGravel[0] }, a.Played);
		Assert.Equal(0.275f, a.PlayedVolumes[1], 3);
		Assert.Equal(0.92f, a.pitch, 3); // backward
	}

	[Fact]
	public void HitParticleAndSoundFollowTheSurfaceTag()
	{
		var g = new GameObject("Fx");
		var fx = g.AddComponent<TPSA_HitParticle>();
		fx.MetalParticle = new GameObject("metal");
		fx.BodyParticle = new GameObject("body");
		fx.WaterParticle = new GameObject("water");
		fx.ConcreteParticle = new GameObject("concrete");
		fx.BoxParticle = new GameObject("box");
		fx.WoodParticle = new GameObject("wood");
		var p = TPSA_HitParticle.Instance;
		// Several tags share one effect; a tag with no mapping, such as Dirty, yields null.
		foreach (var (tag, name) in new[] { ("Enemy", "body"), ("Body", "body"), ("Carpet", "box"), ("Box", "box"), ("Wet", "water"), ("Water", "water"), ("Metal", "metal"), ("Concrete", "concrete"), ("Wood", "wood") })
			Assert.Equal(name, p.SelectHitParticle(tag).name);
		Assert.Null(p.SelectHitParticle("Dirty"));
		var s = g.AddComponent<TPSA_Sounds>();
		// Null while no shot clips are assigned.
		Assert.Null(TPSA_Sounds.Instance.SelectRandomFxAudio());
		s.WeaponShootFX = new[] { new AudioClip("shot") };
		s.HitBody = new[] { new AudioClip("flesh") };
		s.HitGravel = new[] { new AudioClip("stones") };
		s.HitWood = new[] { new AudioClip("plank") };
		s.HitMetal = new[] { new AudioClip("clang") };
		var i = TPSA_Sounds.Instance;
		Assert.Equal("shot", i.SelectRandomFxAudio().name);
		foreach (var (tag, name) in new[] { ("Enemy", "flesh"), ("Body", "flesh"), ("Gravel", "stones"), ("Wood", "plank"), ("Metal", "clang") })
			Assert.Equal(name, i.SelectHitAudio(tag).name);
		Assert.Null(i.SelectHitAudio("Concrete")); // no clips
		Assert.Null(i.SelectHitAudio("Dirty"));
	}
}
