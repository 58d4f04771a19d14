// Stand-in for UnityEngine's ParticleSystem: emission, motion and ageing of particles, and 2D collision messages; nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position, velocity;
			public float remainingLifetime;
			internal Collider2D touching;
		}

		/// <summary>
		/// Only the constant mode exists here; the curves and random ranges that Unity's
		/// MinMaxCurve supports are absent.
		/// </summary>
		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
		}

		public struct Burst
		{
			public float time;
			public MinMaxCurve count;
			public Burst(float _time, MinMaxCurve _count) { time = _time; count = _count; }
		}

		[Serializable]
		public class MainModule
		{
			public float duration = 5, simulationSpeed = 1;
			public bool loop = true, playOnAwake = true;
			public MinMaxCurve startLifetime = 5, startSpeed = 5, gravityModifier = 0;
			public int maxParticles = 1000;
		}

		[Serializable]
		public class EmissionModule
		{
			public bool enabled = true;
			public MinMaxCurve rateOverTime = 10;
			internal Burst[] bursts = new Burst[0];
			public void SetBursts(Burst[] bursts) => this.bursts = (Burst[])bursts.Clone();
		}

		[Serializable] public class ShapeModule { public bool enabled = true; public float radius = 1, angle = 25; }
		[Serializable] public class CollisionModule { public bool enabled; public LayerMask collidesWith = -1; }

		MainModule m_Main = new MainModule();
		EmissionModule m_Emission = new EmissionModule();
		ShapeModule m_Shape = new ShapeModule();
		CollisionModule m_Collision = new CollisionModule();
		[NonSerialized] List<Particle> particles = new List<Particle>();
		[NonSerialized] bool playing, awake;
		[NonSerialized] float time, pending;

		public MainModule main => m_Main;
		public EmissionModule emission => m_Emission;
		public ShapeModule shape => m_Shape;
		public bool isPlaying => playing;
		public int particleCount => particles.Count;

		public void Play()
		{
			awake = true;
			if (playing) return;
			playing = true;
			time = pending = 0;
		}

		public void Stop() { awake = true; playing = false; }
		public void Clear() => particles.Clear();

		public void Emit(int count)
		{
			var t = transform;
			Vector3 up = t.up, right = t.right;
			for (var i = 0; i < count && particles.Count < m_Main.maxParticles; i++)
			{
				Vector3 pos = t.position, dir = up;
				if (m_Shape.enabled)
				{
					// Emission spreads along the transform's right axis and tilts within plus or
					// minus angle in the up-right plane, while Unity's default cone shape emits in
					// 3D around local Z.
					pos += right * Random.Range(-m_Shape.radius, m_Shape.radius);
					var a = Random.Range(-m_Shape.angle, m_Shape.angle) * Mathf.Deg2Rad;
					dir = up * Mathf.Cos(a) + right * Mathf.Sin(a);
				}
				particles.Add(new Particle { position = pos, velocity = dir * m_Main.startSpeed.constant, remainingLifetime = m_Main.startLifetime.constant });
			}
		}

		public int GetParticles(Particle[] particles)
		{
			var n = Math.Min(particles.Length, this.particles.Count);
			this.particles.CopyTo(0, particles, 0, n);
			return n;
		}

		internal static void StepAll(float dt)
		{
			foreach (var s in Engine.Live<ParticleSystem>())
				if (s != null && s.gameObject.activeInHierarchy) s.Simulate(dt);
		}

		void Simulate(float dt)
		{
			if (!awake)
			{
				awake = true;
				if (m_Main.playOnAwake) Play();
			}
			var d = dt * m_Main.simulationSpeed;
			if (d <= 0) return;
			var gravity = (Vector3)(Physics2D.gravity * (m_Main.gravityModifier.constant * d));
			var hits = new List<Collider2D>();
			var live = new List<Particle>(particles.Count);
			foreach (var p0 in particles)
			{
				var p = p0;
				if ((p.remainingLifetime -= d) <= 0) continue;
				p.velocity += gravity;
				Vector3 step = p.velocity * d;
				Collider2D hit = null;
				if (m_Collision.enabled && ((Vector2)step).magnitude > 0)
				{
					var h = Physics2D.Cast(p.position, step, ((Vector2)step).magnitude, m_Collision.collidesWith, false, false);
					if (h)
					{
						hit = h.collider;
						step = h.point - (Vector2)p.position + h.normal * 1e-4f;
						var into = Vector2.Dot(p.velocity, h.normal);
						if (into < 0) p.velocity -= (Vector3)(h.normal * into);
						if (hit != p.touching && !hits.Contains(hit)) hits.Add(hit);
					}
				}
				p.touching = hit;
				p.position += step;
				live.Add(p);
			}
			particles = live;
			if (playing)
			{
				float t0 = time, dur = Math.Max(m_Main.duration, 1e-3f);
				time += d;
				if (m_Emission.enabled && (m_Main.loop || t0 < dur))
				{
					pending += m_Emission.rateOverTime.constant * d;
					var n = (int)pending;
					pending -= n;
					for (var c = (float)Math.Floor(t0 / dur) * dur; c < time && (m_Main.loop || c == 0); c += dur)
						foreach (var b in m_Emission.bursts)
							if (c + b.time >= t0 && c + b.time < time) n += (int)b.count.constant;
					Emit(n);
				}
				if (!m_Main.loop && time >= dur && particles.Count == 0) playing = false;
			}
			foreach (var c in hits)
			{
				if (this == null) return;
				if (c == null) continue;
				// Messages go out whenever collision is enabled, whereas Unity sends them only
				// when the collision module's sendCollisionMessages is set.
				gameObject.SendMessage("OnParticleCollision", c.gameObject, SendMessageOptions.DontRequireReceiver);
				c.gameObject.SendMessage("OnParticleCollision", gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
