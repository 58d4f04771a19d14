// J15-J19: detectors, turrets, mines and boxes, bombs and the static laser, driven by the frame loop.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>A damageable body for the hazards: counts the damage it takes.</summary>
public class TestHealth : MonoBehaviour, IHealth
{
	public int taken;
	public int Health => 10 - taken;
	public void ApplyDamage(int damage, DamageType damageType) => taken += damage;
}

public class HazardTests
{
	const int Target = 8, Wall = 9;
	static readonly LayerMask Targets = 1 << Target;

	/// <summary>Sets serialized fields by name, as the scene file would.</summary>
	internal static T With<T>(T c, params (string name, object value)[] fields)
	{
		foreach (var (name, value) in fields) Engine.Set(c, name, value);
		return c;
	}

	/// <summary>An active child under a parent still being built.</summary>
	internal static GameObject Child(Component parent, string name, params System.Type[] types)
	{
		var go = Scenes.Inactive(name, parent.transform, types);
		go.SetActive(true);
		return go;
	}

	/// <summary>A box collider; a body floats (no gravity) and counts the damage it takes.</summary>
	internal static GameObject Box(string name, Vector3 at, int layer = Target, bool body = true)
	{
		var go = new GameObject(name, typeof(BoxCollider2D)) { layer = layer };
		go.transform.position = at;
		if (body)
		{
			go.AddComponent<Rigidbody2D>().gravityScale = 0;
			go.AddComponent<TestHealth>();
		}
		return go;
	}

	internal static ParticleSystem Particles(GameObject go, float lifetime, int burst)
	{
		var ps = go.GetComponent<ParticleSystem>() ?? go.AddComponent<ParticleSystem>();
		ps.main.playOnAwake = ps.main.loop = false;
		ps.main.startLifetime = lifetime;
		ps.emission.rateOverTime = 0;
		ps.emission.SetBursts(new[] { new ParticleSystem.Burst(0, burst) });
		return ps;
	}

	/// <summary>The scene's camera and effects, which the hazards shake and play.</summary>
	internal static SceneEffects Effects()
	{
		var cam = new GameObject("Camera").AddComponent<CameraFollow>();
		cam.target = new GameObject("Focus").transform;
		typeof(SceneSingleton<CameraFollow>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, cam);
		var fx = Scenes.Inactive("Effects", null, typeof(AudioSource), typeof(ParticleSystem)).AddComponent<SceneEffects>();
		foreach (var f in new[] { "bloodSource", "coinSource", "explosionSource", "bigExplosionSource" }) Engine.Set(fx, f, fx.GetComponent<AudioSource>());
		foreach (var f in new[] { "explosionParticle", "bigExplosionParticle" }) Engine.Set(fx, f, fx.GetComponent<ParticleSystem>());
		fx.gameObject.SetActive(true);
		return fx;
	}

	[Fact]
	public void DetectorsReportTargetsAndLoseThem()
	{
		World.Reset();
		var target = Box("Target", Vector3.zero, Target, false);
		var wall = Box("Wall", Vector3.zero, Wall, false);
		wall.GetComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
		// Each step puts the target, and the wall halfway to it or far away, then runs a frame.
		string Watch(DetectorBase d, float x, params (float x, float y, bool blocked)[] steps)
		{
			d.transform.position = new Vector3(x, 0);
			d.targetMask = Targets;
			d.obstacleMask = 1 << Wall;
			var log = "";
			d.OnTargetDetected += o => log += o == target ? "+" : "?";
			d.OnTargetMissed += o => log += "-";
			foreach (var s in steps)
			{
				target.transform.position = new Vector3(x + s.x, s.y);
				wall.transform.position = s.blocked ? new Vector3(x + s.x / 2, s.y / 2) : new Vector3(x, 50);
				Engine.Frame();
			}
			return log;
		}
		var circle = new GameObject("Circle").AddComponent<CircleDetector>();
		circle.radius = 2;
		Assert.Equal("+-+-", Watch(circle, 0, (1.5f, 0, false), (1.5f, 0, true), (1.5f, 0, false), (4, 0, false)));
		// Mirrored with the object: facing +x, flipped to -x.
		var field = new GameObject("Field").AddComponent<FieldDetector>();
		field.transform.localScale = new Vector3(-1, 1, 1);
		Assert.Equal("+-", Watch(field, 100, (2, 0, false), (-2, 0, false), (-2, 0, true)));
		var ray = With(new GameObject("Ray").AddComponent<RayDetector>(), ("distance", 3f), ("direction", Vector2.down));
		Assert.Equal("+-+-", Watch(ray, 200, (0, -2, false), (0, -2, true), (0, -2, false), (2, -2, false)));
		// The line detector is not blocked by obstacles; its points follow the object.
		var line = new GameObject("Line").AddComponent<LineDetector>();
		line.WorldSpace = false;
		line.Start = new Vector2(-3, 0);
		line.End = new Vector2(3, 0);
		Assert.Equal("+-", Watch(line, 300, (1, 0, false), (1, 0, true), (1, 2, false)));
	}

	[Fact]
	public void TurretsAimFireAndReload()
	{
		World.Reset();
		var turret = Scenes.Inactive("Turret").AddComponent<StaticBulletTurret>();
		turret.GetComponent<CircleDetector>().radius = 5;
		turret.GetComponent<CircleDetector>().targetMask = Targets;
		var gun = Child(turret, "Gun", typeof(BulletLauncher), typeof(Signal));
		With(gun.GetComponent<BulletLauncher>(), ("bulletPrefab", Engine.CreatePrefab("Bullet")));
		With(turret, ("gun", gun.transform)).gameObject.SetActive(true);
		var light = gun.GetComponent<SpriteRenderer>();
		var target = Box("Target", new Vector3(3, 0));
		Engine.Advance(1);
		// Turning at 60 degrees a second from up toward the target: not yet within the 30 degree angle.
		Assert.Equal(Color.red, light.color);
		Assert.InRange(Vector2.Angle(gun.transform.up, Vector2.up), 50, 70);
		Assert.Equal(0, Root.transform.childCount);
		Engine.Advance(1);
		Assert.Equal(1, Root.transform.childCount);
		Assert.True(Vector2.Angle(Root.transform.GetChild(0).up, Vector2.right) < 15);
		Assert.False(gun.GetComponent<BulletLauncher>().isReady);
		Engine.Advance(3);
		Assert.Equal(2, Root.transform.childCount);
		target.transform.position = new Vector3(30, 0);
		Engine.Advance(2);
		Assert.Equal(Color.green, light.color);
		Assert.True(Vector2.Angle(gun.transform.up, Vector2.up) < 1);

		// The particle turret fires while it sees a target, reloading in between; its sounds follow.
		var pt = Scenes.Inactive("ParticleTurret", null, typeof(CircleDetector), typeof(StaticParticleTurret));
		pt.transform.position = new Vector3(50, 0);
		pt.GetComponent<CircleDetector>().radius = 3;
		pt.GetComponent<CircleDetector>().targetMask = Targets;
		var nozzle = Child(pt.transform, "Nozzle", typeof(ParticleLauncher), typeof(Signal));
		var particles = Particles(nozzle, 0.5f, 10);
		var launcher = With(nozzle.GetComponent<ParticleLauncher>(), ("reloadTime", 1f));
		AudioClip shot = new AudioClip(), reload = new AudioClip();
		With(pt.AddComponent<LauncherSounds>(), ("shot", shot), ("reload", reload));
		pt.SetActive(true);
		var shots = 0;
		launcher.OnLauncherShoot += () => shots++;
		Engine.Advance(0.5f);
		Assert.Equal(0, particles.particleCount);
		target.transform.position = new Vector3(51, 0);
		Engine.Advance(0.2f);
		Assert.Equal(10, particles.particleCount);
		Assert.Equal(Color.red, nozzle.GetComponent<SpriteRenderer>().color);
		Assert.Same(shot, pt.GetComponent<AudioSource>().lastOneShot);
		Engine.Advance(2.4f);
		Assert.Equal(3, shots);
		target.transform.position = new Vector3(60, 0);
		Engine.Advance(3);
		Assert.Equal(3, shots);
		Assert.Same(reload, pt.GetComponent<AudioSource>().lastOneShot);
	}

	[Fact]
	public void ExplodingMineDamagesAndPushesWhatIsNear()
	{
		World.Reset();
		var fx = Effects();
		var mine = Scenes.Inactive("Mine", null, typeof(AudioSource)).AddComponent<ExplodingMine>();
		mine.transform.position = new Vector3(1, 0);
		mine.GetComponent<CircleDetector>().radius = 1.5f;
		mine.GetComponent<CircleDetector>().targetMask = Targets;
		With(mine, ("detonationDelay", 0.5f), ("damageMask", Targets), ("damageRadius", 2f), ("damage", 3), ("repulsionMask", Targets));
		mine.gameObject.AddComponent<EnemyHealth>();
		AudioClip detection = new AudioClip(), active = new AudioClip();
		With(mine.gameObject.AddComponent<EnemySounds>(), ("soundSource", mine.GetComponent<AudioSource>()), ("detection", detection), ("activeEnemyState", active));
		var light = Child(mine, "Light", typeof(Signal)).GetComponent<SpriteRenderer>();
		mine.gameObject.SetActive(true);
		var near = Box("Near", new Vector3(2, 0)).GetComponent<TestHealth>();
		var far = Box("Far", new Vector3(9, 0)).GetComponent<TestHealth>();
		Engine.Frame();
		Assert.Equal(EnemyState.Active, mine.currentState);
		Assert.Equal(Color.red, light.color);
		Assert.Equal(2, mine.GetComponent<AudioSource>().oneShots);
		Engine.Advance(0.4f);
		Assert.Equal(0, near.taken);
		Engine.Advance(0.2f);
		Assert.True(mine == null);
		Assert.Equal(3, near.taken);
		Assert.InRange(near.GetComponent<Rigidbody2D>().velocity.x, 3.5f, 4.5f);
		Assert.Equal(0, far.taken);
		Assert.Equal(Vector2.zero, far.GetComponent<Rigidbody2D>().velocity);
		Assert.True(fx.GetComponent<AudioSource>().isPlaying);
		Assert.True(fx.transform.position == new Vector3(1, 0));
	}

	[Fact]
	public void MineArmsOnceAndDisarmedInTimeStays()
	{
		World.Reset();
		Effects();
		var mine = Scenes.Inactive("Electro").AddComponent<ElectroMine>();
		mine.GetComponent<FieldDetector>().targetMask = Targets;
		var discharge = Engine.CreatePrefab("Discharge", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		With(mine, ("dischargePrefab", discharge), ("detonationDelay", 0.5f), ("damageMask", Targets), ("damageRadius", 3f));
		With(mine.gameObject.AddComponent<DamageDealer>(), ("damage", 5));
		var light = Child(mine, "Light", typeof(Signal)).GetComponent<SpriteRenderer>();
		mine.gameObject.SetActive(true);
		var body = Box("Body", new Vector3(2, 0));
		void Step(float x) { body.transform.position = new Vector3(x, 0); Engine.Frame(); }
		// Seen again while armed: not armed twice, so disarming stops it.
		Step(2);
		Step(10);
		Step(2);
		Assert.Equal(EnemyState.Active, mine.currentState);
		mine.Deactivate();
		Assert.Equal(EnemyState.Passive, mine.currentState);
		Assert.Equal(Color.green, light.color);
		Engine.Advance(1);
		Assert.True(mine != null);
		Step(10);
		Step(2);
		Engine.Advance(0.5f);
		Assert.True(mine == null);
		// Damage through the mine's DamageDealer.
		Assert.Equal(5, body.GetComponent<TestHealth>().taken);
		Assert.NotNull(GameObject.Find("Discharge(Clone)"));
	}

	[Fact]
	public void BoxKeepsHealthBelowItsVelocityGateAndExplodesWhenEmptied()
	{
		World.Reset();
		Effects();
		var spikes = Box("Spikes", new Vector3(2, 0), 0, false);
		spikes.GetComponent<BoxCollider2D>().isTrigger = true;
		With(spikes.AddComponent<DamageDealer>(), ("damage", 2), ("onTriggerEnter2D", true));
		var box = Scenes.Inactive("Box", null, typeof(BoxCollider2D)).AddComponent<ExplosionBox>();
		With(box.GetComponent<BoxHealth>(), ("minDetonationVelocity", 5f), ("maxHealth", 2), ("destoyOnDie", false));
		With(box, ("hitbox", box.GetComponent<BoxCollider2D>()), ("detonationDelay", 0.1f), ("damageMask", Targets), ("damageRadius", 2f), ("damage", 4), ("repulsionMask", Targets));
		var rb = box.GetComponent<Rigidbody2D>();
		rb.gravityScale = 0;
		box.gameObject.SetActive(true);
		var crate = Box("Crate", new Vector3(3, 1.5f)).GetComponent<TestHealth>();
		Engine.Frame();
		rb.velocity = new Vector2(2, 0);
		Engine.Advance(1);
		Assert.Equal(2, box.GetComponent<BoxHealth>().Health);
		box.transform.position = Vector3.zero;
		rb.velocity = new Vector2(10, 0);
		Engine.Advance(0.15f);
		Assert.True(box != null);
		Assert.False(box.GetComponent<BoxCollider2D>().enabled);
		Engine.Advance(0.15f);
		Assert.True(box == null);
		Assert.Equal(4, crate.taken);
	}

	[Fact]
	public void BombsExplodeWhereTheirParticlesEndAndLinkThem()
	{
		World.Reset();
		var fx = Effects();
		var bomb = Scenes.Inactive("Bomb", null, typeof(AudioSource)).AddComponent<DownsideBomb>();
		With(bomb.GetComponent<RayDetector>(), ("distance", 5f), ("direction", Vector2.down)).targetMask = Targets;
		With(bomb, ("detonationDelay", 0.2f), ("damageMask", Targets), ("damageRadius", 1f), ("damage", 2));
		bomb.bombSpawnProbability = 0;
		var opened = new Sprite();
		With(bomb.GetComponent<SpriteSwitcher>(), ("secondSprite", opened));
		var boom = new AudioClip();
		With(bomb.gameObject.AddComponent<BombSounds>(), ("explosion", boom), ("soundSource", bomb.GetComponent<AudioSource>()));
		// One bomb particle falls at 4 a second for 0.5 s.
		var drop = Particles(Child(bomb, "Drops"), 0.5f, 1);
		drop.transform.rotation = Quaternion.Euler(0, 0, 180);
		drop.main.startSpeed = 4;
		drop.shape.enabled = false;
		bomb.gameObject.SetActive(true);
		var below = Box("Below", new Vector3(0, -3)).GetComponent<TestHealth>();
		var aside = Box("Aside", new Vector3(3, -2)).GetComponent<TestHealth>();
		Engine.Advance(1);
		Assert.Same(opened, bomb.GetComponent<SpriteRenderer>().sprite);
		Assert.Equal(2, below.taken);
		Assert.Equal(0, aside.taken);
		Assert.InRange(fx.transform.position.y, -2f, -1.84f);
		Assert.Same(boom, bomb.GetComponent<AudioSource>().lastOneShot);

		// The upside bomb scatters five particles, freezes them and links 0-1 and 2-3 with lasers.
		var up = Scenes.Inactive("UpBomb").AddComponent<UpsideBomb>();
		up.transform.position = new Vector3(20, 0);
		With(up.GetComponent<RayDetector>(), ("distance", 5f), ("direction", Vector2.up)).targetMask = Targets;
		up.detonationDelay = 0.5f;
		up.bombs = Particles(Child(up, "Bombs"), 10, 5);
		var effect = Engine.CreatePrefab("Effect", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		up.bombConnector = With(new GameObject("Connector").AddComponent<BombConnector>(), ("pointEndsPrefab", effect),
			("sparklesPrefab", effect), ("laserBodyPrefab", Engine.CreatePrefab("Laser", typeof(LineRenderer)).GetComponent<LineRenderer>()));
		up.gameObject.SetActive(true);
		Box("Above", new Vector3(20, 3));
		Engine.Advance(1.7f);
		var lasers = Root.transform.GetComponentsInChildren<LineRenderer>();
		var frozen = new ParticleSystem.Particle[5];
		Assert.Equal(5, up.bombs.GetParticles(frozen));
		Assert.Equal(2, lasers.Length);
		Assert.True(lasers[1].GetPosition(0) == frozen[3].position && lasers[1].GetPosition(1) == frozen[2].position);
		Engine.Advance(0.5f);
		Assert.Equal(EnemyState.Passive, up.currentState);
		Assert.Equal(0, up.bombs.particleCount);
	}

	[Fact]
	public void LaserWaitsCyclesResumesAndHurtsOnlyWhileOn()
	{
		World.Reset();
		var laser = Scenes.Inactive("Laser", null, typeof(LineDetector), typeof(DamageDealer), typeof(AudioSource)).AddComponent<StaticLaser>();
		With(laser, ("delay", 1f), ("activeTime", 1f), ("sleepTime", 1f));
		With(laser.GetComponent<DamageDealer>(), ("damage", 1));
		var beam = laser.GetComponent<LineDetector>();
		beam.Start = new Vector2(-3, 0);
		beam.End = new Vector2(3, 0);
		beam.targetMask = Targets;
		beam.enabled = laser.GetComponent<LineRenderer>().enabled = false;
		Child(laser, "Sparkles", typeof(ParticleSystem)).GetComponent<ParticleSystem>().main.playOnAwake = false;
		With(laser.gameObject.AddComponent<LaserSounds>(), ("laserStart", new AudioClip()), ("soundSource", laser.GetComponent<AudioSource>()));
		laser.gameObject.SetActive(true);
		var body = Box("Body", new Vector3(0, 5)).GetComponent<TestHealth>();
		// The body crosses the beam at each time.
		void Cross() { body.transform.position = Vector3.zero; Engine.Frame(); body.transform.position = new Vector3(0, 5); Engine.Frame(); }
		Engine.Advance(0.5f);
		Cross();
		Assert.Equal(0, body.taken);
		Engine.Advance(0.7f);
		Assert.True(laser.working && laser.GetComponent<LineRenderer>().enabled && laser.GetComponent<AudioSource>().isPlaying);
		Cross();
		Assert.Equal(1, body.taken);
		Engine.Advance(1);
		Assert.False(laser.working || laser.GetComponent<AudioSource>().isPlaying);
		Cross();
		Assert.Equal(1, body.taken);
		// Disabled 0.25 s into its sleep; enabled 2.4 s later it resumes where its cycle would be.
		laser.gameObject.SetActive(false);
		Engine.Advance(2.4f);
		laser.gameObject.SetActive(true);
		Engine.Advance(0.2f);
		Assert.False(laser.working);
		Engine.Advance(0.4f);
		Assert.True(laser.working);
	}
}
