// Detectors, turrets, mines and boxes, bombs and the static laser, driven by the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static UnityEngine.Engine;

/// <summary>
/// Builds each hazard from components on objects created inactive, sets their serialized fields by
/// name through Set, activates them, then steps simulated time with Frame and Advance. It then
/// checks health, state, colours, sound counts and objects under Root. Each test starts with
/// World.Reset. Targets sit on layer 8 and obstacles on layer 9; Box and Body default to layer 8,
/// so what they build is in reach of any detector or blast whose mask is Targets.
/// </summary>
public class HazardTests
{
	/// <summary>
	/// Only layer 8, the default layer of Box and so of Body as well.
	/// </summary>
	static readonly LayerMask Targets = 1 << 8;

	internal static void At(Component c, float x, float y) => c.transform.position = new Vector3(x, y);

	/// <summary>Sets serialized fields by name, as the scene file would.</summary>
	internal static T With<T>(T c, params (string, object)[] fields)
	{
		// Set is the statically imported Engine.Set. Returning the same component lets calls nest,
		// as in Sees(With(...)).
		foreach (var (name, value) in fields) Set(c, name, value);
		return c;
	}

	/// <summary>A T on an object at x, inactive while it is built.</summary>
	internal static T Off<T>(float x, params Type[] more) where T : Component
	{
		// T is added while the object is still inactive, so callers can set its fields before they
		// call SetActive(true).
		var c = Scenes.Inactive(typeof(T).Name, null, more).AddComponent<T>();
		At(c, x, 0);
		return c;
	}

	internal static GameObject Child(Component parent, params Type[] types)
	{
		var go = Scenes.Inactive("Child", parent.transform, types);
		// Unlike Off, the child is switched on at once; under a parent that is still inactive, it
		// waits for the parent.
		go.SetActive(true);
		return go;
	}

	internal static BoxCollider2D Box(float x, float y, int layer = 8)
	{
		// Layer 9 makes a wall that obstacle masks see. Layer 0, used for the spikes, is outside
		// Targets.
		var box = new GameObject("Box") { layer = layer }.AddComponent<BoxCollider2D>();
		At(box, x, y);
		return box;
	}

	/// <summary>A floating body with 10 health.</summary>
	internal static EnemyHealth Body(float x, float y)
	{
		var go = Box(x, y).gameObject;
		// Zero gravity keeps the body at its placed height between frames.
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		// Starting health is 10, so 10 less the exploding mine's 3 damage gives the 7 asserted
		// later.
		return With(go.AddComponent<EnemyHealth>(), ("maxHealth", 10));
	}

	static T Sees<T>(T d, float radius = 3) where T : DetectorBase
	{
		d.targetMask = Targets;
		// Only CircleDetector takes a radius here; the other detectors get their range through
		// With.
		if (d is CircleDetector c) c.radius = radius;
		return d;
	}

	static T Mine<T>(T m, float delay, float radius, int damage) where T : MineBase
		=> With(m, ("activationDelay", delay), ("damageMask", Targets), ("damageRadius", radius), ("damage", damage));

	/// <summary>
	/// Creates a prefab named after T that holds a T, and returns that component.
	/// </summary>
	static T Prefab<T>() where T : Component => CreatePrefab(typeof(T).Name, typeof(T)).GetComponent<T>();

	/// <summary>Sounds with the named clips, playing through the object's AudioSource.</summary>
	static AudioSource Sounds<T>(Component c, params string[] clips) where T : Component
	{
		var s = c.gameObject.AddComponent<T>();
		foreach (var clip in clips) Set(s, clip, new AudioClip());
		// An AudioSource already on the object is returned as is. Otherwise a new one is added and
		// assigned to soundSource, and the tests read oneShots and isPlaying from it.
		return c.GetComponent<AudioSource>() ?? With(s, ("soundSource", c.gameObject.AddComponent<AudioSource>())).GetComponent<AudioSource>();
	}

	internal static ParticleSystem Burst(GameObject go, float lifetime, int count)
	{
		var ps = go.GetComponent<ParticleSystem>() ?? go.AddComponent<ParticleSystem>();
		// With no play on awake, no loop and no rate over time, the system emits only when
		// something plays it: one burst of count particles at time 0, each living lifetime
		// seconds.
		ps.main.playOnAwake = ps.main.loop = false;
		ps.main.startLifetime = lifetime;
		ps.emission.rateOverTime = 0;
		ps.emission.SetBursts(new[] { new ParticleSystem.Burst(0, count) });
		return ps;
	}

	[Fact]
	public void DetectorsReportTargetsAndLoseThem()
	{
		World.Reset();
		BoxCollider2D target = Box(0, 0), wall = Box(0, 0, 9);
		// At 0.2 square, the wall blocks only the sight line it is placed on.
		wall.size = Vector2.one / 5;
		// Each step puts the target, and the wall halfway to it or far away, and runs a frame.
		string Watch(DetectorBase d, float x, params (float x, float y, bool blocked)[] steps)
		{
			At(d, x, 0);
			Sees(d, 2).obstacleMask = 1 << 9;
			var log = "";
			// Each detection adds "+" and each loss adds "-", so the expected string traces the
			// transitions.
			d.OnTargetDetected += o => log += "+";
			d.OnTargetMissed += o => log += "-";
			foreach (var s in steps)
			{
				At(target, x + s.x, s.y);
				At(wall, s.blocked ? x + s.x / 2 : x, s.blocked ? s.y / 2 : 50);
				Frame();
			}
			return log;
		}
		// At 1.5 the target is seen; the wall hides it; with the wall gone it is seen again; at 4
		// it is beyond radius 2.
		Assert.Equal("+-+-", Watch(new GameObject().AddComponent<CircleDetector>(), 0, (1.5f, 0, false), (1.5f, 0, true), (1.5f, 0, false), (4, 0, false)));
		// Facing +x, mirrored with the object to -x.
		var field = new GameObject().AddComponent<FieldDetector>();
		field.transform.localScale = new Vector3(-1, 1, 1);
		Assert.Equal("+-", Watch(field, 100, (2, 0, false), (-2, 0, false), (-2, 0, true)));
		var ray = With(new GameObject().AddComponent<RayDetector>(), ("distance", 3f), ("direction", Vector2.down));
		// The target 2 below the ray is seen, hidden by the wall, seen again, then lost 2 to the
		// side of the ray.
		Assert.Equal("+-+-", Watch(ray, 200, (0, -2, false), (0, -2, true), (0, -2, false), (2, -2, false)));
		// The line follows the object and is not blocked by obstacles.
		var line = With(new GameObject().AddComponent<LineDetector>(), ("start", Vector2.left), ("end", Vector2.right), ("worldSpace", false));
		// In local space the line runs from 299 to 301. The blocked step logs nothing, and leaving
		// 2 above the line logs "-".
		Assert.Equal("+-", Watch(line, 300, (0.5f, 0, false), (0.5f, 0, true), (0.5f, 2, false)));
	}

	[Fact]
	public void TurretsAimFireAndReload()
	{
		World.Reset();
		var turret = Off<StaticBulletTurret>(0);
		// Radius 5 covers the target placed 3 away.
		Sees(turret.GetComponent<CircleDetector>(), 5);
		var gun = Child(turret, typeof(BulletLauncher), typeof(Signal));
		With(gun.GetComponent<BulletLauncher>(), ("bulletPrefab", CreatePrefab("Bullet")));
		With(turret, ("gun", gun.transform)).gameObject.SetActive(true);
		var target = Body(3, 0);
		Advance(1);
		// Turning at 60 degrees a second from up toward the target, not yet within the 30 degree angle.
		Assert.Equal((Color.red, 0), (gun.GetComponent<SpriteRenderer>().color, Root.transform.childCount));
		Assert.InRange(Vector2.Angle(gun.transform.up, Vector2.up), 50, 70);
		Advance(1);
		// The first bullet under Root flies within 15 degrees of +x, toward the target at (3, 0).
		Assert.True(Vector2.Angle(Root.transform.GetChild(0).up, Vector2.right) < 15);
		Advance(3);
		Assert.Equal(2, Root.transform.childCount);
		At(target, 30, 0);
		Advance(2);
		// With the target 30 away, beyond radius 5, the gun turns green and points up again.
		Assert.True(gun.GetComponent<SpriteRenderer>().color == Color.green && gun.transform.up == Vector3.up);

		var pt = Off<StaticParticleTurret>(50, typeof(CircleDetector));
		Sees(pt.GetComponent<CircleDetector>());
		var nozzle = Child(pt, typeof(ParticleLauncher), typeof(Signal));
		var launcher = With(nozzle.GetComponent<ParticleLauncher>(), ("reloadTime", 1f));
		var particles = Burst(nozzle, 0.5f, 10);
		var source = Sounds<LauncherSounds>(pt, "shot", "reload");
		pt.gameObject.SetActive(true);
		var shots = 0;
		launcher.OnLauncherShoot += () => shots++;
		// The same target is still at x = 30, 20 from this turret, so nothing is seen yet.
		Advance(0.5f);
		At(target, 51, 0);
		Advance(0.2f);
		// One burst of the 10 particles set up by Burst.
		Assert.Equal(10, particles.particleCount);
		Advance(2.4f);
		At(target, 60, 0);
		// The target is in reach from about 0.5 s to 3.1 s with a 1 s reload, then 10 away,
		// outside radius 3.
		Advance(3);
		// Sounds: a shot and a reload for each of the three shots.
		Assert.Equal((3, 6), (shots, source.oneShots));
	}

	[Fact]
	public void ExplodingMineDamagesAndPushesWhatIsNear()
	{
		World.Reset();
		var fx = Scenes.LevelBasics();
		var mine = Mine(Off<ExplodingMine>(1, typeof(EnemyHealth)), 0.5f, 2, 3);
		// The near body at x = 2 is 1 from the mine, inside radius 1.5; the far one at 9 is not.
		Sees(With(mine, ("repulsionMask", Targets)).GetComponent<CircleDetector>(), 1.5f);
		var sounds = Sounds<EnemySounds>(mine, "detection", "activeEnemyState");
		var light = Child(mine, typeof(Signal)).GetComponent<SpriteRenderer>();
		mine.gameObject.SetActive(true);
		EnemyHealth near = Body(2, 0), far = Body(9, 0);
		Frame();
		// A single frame after it sees the body, the mine is Active, has played its two clips and
		// shows a red light.
		Assert.Equal((EnemyState.Active, 2, Color.red), (mine.currentState, sounds.oneShots, light.color));
		Advance(0.4f);
		// At 0.4 s, short of the 0.5 s activation delay, no damage has been done.
		Assert.Equal(10, near.Health);
		Advance(0.2f);
		var boom = (AudioSource)Get(fx, "explosionSource");
		// The explosion sound plays at the mine's position, (1, 0, 0).
		Assert.True(mine == null && boom.isPlaying && boom.transform.position == Vector3.right);
		// Impulse 5 x (1 - 1/5) at distance 1 of the repulsion radius 5.
		Assert.Equal((7, 4f), (near.Health, near.GetComponent<Rigidbody2D>().velocity.x));
		// At 8 away, the far body is beyond both the damage radius 2 and the repulsion radius 5.
		Assert.Equal((10, Vector2.zero), (far.Health, far.GetComponent<Rigidbody2D>().velocity));
	}

	[Fact]
	public void MineArmsOnceAndDisarmedInTimeStays()
	{
		World.Reset();
		Scenes.LevelBasics();
		var mine = Mine(Off<ElectroMine>(0), 0.5f, 3, 1);
		Sees(With(mine, ("dischargePrefab", Prefab<ParticleSystem>())).GetComponent<FieldDetector>());
		With(mine.gameObject.AddComponent<DamageDealer>(), ("damage", 5));
		var light = Child(mine, typeof(Signal)).GetComponent<SpriteRenderer>();
		mine.gameObject.SetActive(true);
		var body = Body(2, 0);
		void Step(float x) { At(body, x, 0); Frame(); }
		// Seen again while armed: not armed twice, so disarming stops it.
		Step(2);
		Step(10);
		Step(2);
		// Every step so far falls inside the 0.5 s delay, so disarming comes before any discharge.
		mine.Deactivate();
		Assert.Equal((EnemyState.Passive, Color.green), (mine.currentState, light.color));
		Advance(1);
		// A full second later, the mine still exists: the disarmed arming did not fire.
		Assert.True(mine != null);
		Step(10);
		Step(2);
		Advance(0.5f);
		// Seen afresh, the mine arms again and discharges 0.5 s later, destroying itself and
		// leaving a clone of its discharge prefab.
		Assert.True(mine == null && GameObject.Find("ParticleSystem(Clone)") != null);
		// Through the mine's DamageDealer.
		Assert.Equal(5, body.Health);
	}

	[Fact]
	public void BoxKeepsHealthBelowItsVelocityGateAndExplodesWhenEmptied()
	{
		World.Reset();
		Scenes.LevelBasics();
		var spikes = Box(2, 0, 0);
		spikes.isTrigger = true;
		// The spikes deal 2 to whatever enters their trigger at x = 2.
		With(spikes.gameObject.AddComponent<DamageDealer>(), ("damage", 2), ("onTriggerEnter2D", true));
		var box = Mine(Off<ExplosionBox>(0, typeof(BoxCollider2D)), 0.1f, 2, 4);
		var health = With(box.GetComponent<BoxHealth>(), ("minDetonationVelocity", 5f), ("maxHealth", 2), ("destoyOnDie", false));
		var rb = With(box, ("hitbox", box.GetComponent<BoxCollider2D>())).GetComponent<Rigidbody2D>();
		rb.gravityScale = 0;
		box.gameObject.SetActive(true);
		var crate = Body(3, 1.5f);
		Frame();
		rb.velocity = Vector2.right * 2;
		Advance(1);
		// Moving at 2 a second, below minDetonationVelocity 5, the box reaches the spikes at x = 2
		// but keeps both health points.
		Assert.Equal(2, health.Health);
		At(box, 0, 0);
		rb.velocity = Vector2.right * 10;
		Advance(0.15f);
		// At 10 a second the spikes' 2 damage empties maxHealth 2, and the hitbox is off within
		// 0.15 s.
		Assert.False(box.GetComponent<BoxCollider2D>().enabled);
		Advance(0.15f);
		// The crate loses the mine damage of 4: 10 - 4 = 6.
		Assert.True(box == null && crate.Health == 6);
	}

	[Fact]
	public void BombsExplodeWhereTheirParticlesEndAndLinkThem()
	{
		World.Reset();
		var fx = Scenes.LevelBasics();
		var bomb = Mine(Off<DownsideBomb>(0), 0.2f, 1, 2);
		Sees(With(bomb.GetComponent<RayDetector>(), ("distance", 5f), ("direction", Vector2.down)));
		var opened = new Sprite();
		With(bomb.GetComponent<SpriteSwitcher>(), ("secondSprite", opened));
		bomb.bombSpawnProbability = 0;
		var sounds = Sounds<BombSounds>(bomb, "explosion");
		// One bomb particle falls at 4 a second for 0.5 s.
		var drop = Burst(Child(bomb), 0.5f, 1);
		// Turned 180 degrees, with no shape, the particle falls straight down: 4 a second for 0.5
		// s is 2, so it ends near y = -2.
		drop.transform.rotation = Quaternion.Euler(0, 0, 180);
		drop.main.startSpeed = 4;
		drop.shape.enabled = false;
		bomb.gameObject.SetActive(true);
		EnemyHealth below = Body(0, -3), aside = Body(3, -2);
		Advance(1);
		Assert.Same(opened, bomb.GetComponent<SpriteRenderer>().sprite);
		// The blast of radius 1 near (0, -2) reaches the body at (0, -3) for 2 damage but not the
		// one at (3, -2).
		Assert.Equal((8, 10, 1), (below.Health, aside.Health, sounds.oneShots));
		Assert.InRange(((AudioSource)Get(fx, "explosionSource")).transform.position.y, -2f, -1.84f);

		// The upside bomb opens after its base's delay, scatters five particles, freezes them after
		// its own delay and links 0-1 and 2-3.
		var up = With(Off<UpsideBomb>(20), ("activationDelay", 0.3f));
		Sees(With(up.GetComponent<RayDetector>(), ("distance", 5f), ("direction", Vector2.up)));
		With(up.GetComponent<SpriteSwitcher>(), ("secondSprite", opened));
		up.detonationDelay = 0.5f;
		up.bombs = Burst(Child(up), 10, 5);
		var effect = Prefab<ParticleSystem>();
		up.bombConnector = With(Off<BombConnector>(0), ("pointEndsPrefab", effect), ("sparklesPrefab", effect), ("laserBodyPrefab", Prefab<LineRenderer>()));
		up.gameObject.SetActive(true);
		// The box is the layer-8 target that the upward ray sees.
		Box(20, 3);
		Advance(0.2f);
		Assert.NotSame(opened, up.GetComponent<SpriteRenderer>().sprite);
		Advance(0.2f);
		// Closed at 0.2 s, open by 0.4 s, after activationDelay 0.3; the particles are still
		// moving.
		Assert.Same(opened, up.GetComponent<SpriteRenderer>().sprite);
		Assert.NotEqual(0, up.bombs.main.simulationSpeed);
		Advance(0.45f);
		// At about 0.85 s, past 0.3 + 0.5, the lasers are looked up under Root.
		var lasers = Root.transform.GetComponentsInChildren<LineRenderer>();
		var frozen = new ParticleSystem.Particle[5];
		Assert.Equal((5, 2), (up.bombs.GetParticles(frozen), lasers.Length));
		// The second laser runs from frozen particle 3 to particle 2.
		Assert.True(lasers[1].GetPosition(0) == frozen[3].position && lasers[1].GetPosition(1) == frozen[2].position);
		Advance(0.5f);
		// The bomb ends Passive with no particles left and a nonzero simulationSpeed.
		Assert.Equal((EnemyState.Passive, 0), (up.currentState, up.bombs.particleCount));
		Assert.NotEqual(0, up.bombs.main.simulationSpeed);

		// As the engine requires, no mine type serializes a field name twice in its hierarchy.
		foreach (var type in typeof(MineBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(MineBase))))
		{
			var names = new List<string>();
			// DeclaredOnly collects each class's own fields once, so a name declared again in a
			// subclass shows up twice; public fields count unless NonSerialized, non-public ones
			// only with SerializeField.
			for (var t = type; t != typeof(MonoBehaviour); t = t.BaseType)
				names.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute)) : f.IsDefined(typeof(SerializeField))).Select(f => f.Name));
			Assert.Equal(names.Distinct(), names);
		}
	}

	[Fact]
	public void LaserWaitsCyclesResumesAndHurtsOnlyWhileOn()
	{
		World.Reset();
		// One second of delay, then cycles of 1 s on and 1 s off.
		var laser = With(Off<StaticLaser>(0, typeof(LineDetector)), ("delay", 1f), ("activeTime", 1f), ("sleepTime", 1f));
		With(laser.gameObject.AddComponent<DamageDealer>(), ("damage", 1));
		var beam = Sees(With(laser.GetComponent<LineDetector>(), ("start", Vector2.left), ("end", Vector2.right)));
		// As the scene holds them: beam and line off until the first cycle.
		beam.enabled = laser.GetComponent<LineRenderer>().enabled = false;
		Burst(Child(laser), 1, 1);
		var sound = Sounds<LaserSounds>(laser, "laserStart");
		laser.gameObject.SetActive(true);
		var body = Body(0, 5);
		// The body is on the line for one frame only, so each crossing is a single entry.
		void Cross() { At(body, 0, 0); Frame(); At(body, 0, 5); Frame(); }
		Advance(0.5f);
		Cross();
		// At 0.5 s, within the first second of delay, crossing does no harm.
		Assert.Equal(10, body.Health);
		Advance(0.7f);
		Assert.True(laser.working && laser.GetComponent<LineRenderer>().enabled && sound.isPlaying);
		Cross();
		// The DamageDealer's 1 damage, dealt while the beam is on.
		Assert.Equal(9, body.Health);
		Advance(1);
		Assert.False(laser.working || sound.isPlaying);
		Cross();
		Assert.Equal(9, body.Health);
		// Disabled 0.25 s into its sleep; enabled 2.4 s later it resumes where its cycle would be.
		laser.gameObject.SetActive(false);
		Advance(2.4f);
		laser.gameObject.SetActive(true);
		Advance(0.2f);
		Assert.False(laser.working);
		Advance(0.4f);
		// Re-enabled 2.65 s into its sleep, 0.65 into the 2 s cycle; after 0.2 s it is at 0.85,
		// still asleep, and 0.4 s later at 1.25, 0.25 s into its on time.
		Assert.True(laser.working);
	}
}
