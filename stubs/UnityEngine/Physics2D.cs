// Stand-in for UnityEngine's 2D physics (Physics2D, Rigidbody2D, colliders, joints): axis-aligned box queries, a simple body step and contact messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	public class Rigidbody2D : Component
	{
		public RigidbodyType2D bodyType;
		public Vector2 velocity;
		public float mass = 1, drag, gravityScale = 1;
		public bool simulated = true;
		[NonSerialized] internal Vector2 force;

		public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
		public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (bodyType != RigidbodyType2D.Dynamic) return;
			if (mode == ForceMode2D.Impulse) velocity += force / mass;
			else this.force += force;
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
		internal abstract void Box(out Vector2 min, out Vector2 max);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public float edgeRadius;

		/// <summary>
		/// Every collider is reduced to the axis-aligned box that encloses it, so a rotated box
		/// collides as its larger bounds, while Unity tests the true oriented shape.
		/// </summary>
		internal override void Box(out Vector2 min, out Vector2 max)
		{
			var t = transform;
			Vector2 c = t.TransformPoint(offset), ax = t.TransformVector(new Vector3(size.x / 2, 0)), ay = t.TransformVector(new Vector3(0, size.y / 2));
			var h = new Vector2(Math.Abs(ax.x) + Math.Abs(ay.x) + edgeRadius, Math.Abs(ax.y) + Math.Abs(ay.y) + edgeRadius);
			min = c - h;
			max = c + h;
		}
	}

	public struct JointSuspension2D { public float dampingRatio, frequency, angle; }
	/// <summary>
	/// The physics step never reads these joints, so they hold settings but constrain nothing,
	/// unlike Unity's joints.
	/// </summary>
	public class Joint2D : Behaviour { public Rigidbody2D connectedBody; }
	public class AnchoredJoint2D : Joint2D { public Vector2 anchor, connectedAnchor; }
	public class HingeJoint2D : AnchoredJoint2D { }
	public class WheelJoint2D : AnchoredJoint2D { public JointSuspension2D suspension; }

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float distance { get; internal set; }
		public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
		public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
	}

	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
		public static Vector2 gravity = new Vector2(0, -9.81f);
		public static bool queriesHitTriggers = true, queriesStartInColliders = true;
		const float ContactSkin = 0.005f;

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
			=> Cast(origin, direction, distance, layerMask, queriesHitTriggers, queriesStartInColliders);

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
			=> Raycast(start, end - start, (end - start).magnitude, layerMask);

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			foreach (var c in Engine.Live<Collider2D>())
				if (InCircle(c, point, radius, layerMask)) return c;
			return null;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
			=> Engine.Live<Collider2D>().FindAll(c => InCircle(c, point, radius, layerMask)).ToArray();

		static bool InCircle(Collider2D c, Vector2 p, float r, int mask)
		{
			if (!Usable(c, mask, queriesHitTriggers)) return false;
			c.Box(out var min, out var max);
			var q = new Vector2(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y));
			return (q - p).sqrMagnitude <= r * r;
		}

		static bool Usable(Collider2D c, int mask, bool triggers)
		{
			if (c == null || !c.isActiveAndEnabled || (mask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !triggers)) return false;
			var rb = c.attachedRigidbody;
			return rb == null || rb.simulated;
		}

		internal static RaycastHit2D Cast(Vector2 origin, Vector2 direction, float distance, int mask, bool triggers, bool startInside)
		{
			var d = direction.normalized;
			var best = new RaycastHit2D { distance = float.PositiveInfinity };
			foreach (var c in Engine.Live<Collider2D>())
			{
				if (!Usable(c, mask, triggers)) continue;
				c.Box(out var min, out var max);
				if (!Enter(origin, d, min, max, out var t, out var n, out var inside) || t > distance || t >= best.distance || (inside && !startInside)) continue;
				best = new RaycastHit2D { collider = c, point = origin + d * t, normal = n, distance = t };
			}
			return best.collider != null ? best : default;
		}

		// Where a ray enters a box: t = 0 and normal -d when it starts inside.
		static bool Enter(Vector2 o, Vector2 d, Vector2 min, Vector2 max, out float t, out Vector2 n, out bool inside)
		{
			t = 0; n = -d; inside = false;
			if (!Slab(o.x, d.x, min.x, max.x, out var x0, out var x1) || !Slab(o.y, d.y, min.y, max.y, out var y0, out var y1)) return false;
			float enter = Math.Max(x0, y0), exit = Math.Min(x1, y1);
			if (exit < enter || exit <= 0) return false;
			if (inside = enter < 0) return true;
			t = enter;
			n = x0 > y0 ? new Vector2(-Math.Sign(d.x), 0) : new Vector2(0, -Math.Sign(d.y));
			return true;
		}

		static bool Slab(float o, float d, float lo, float hi, out float t0, out float t1)
		{
			t0 = float.NegativeInfinity; t1 = float.PositiveInfinity;
			if (d == 0) return o >= lo && o <= hi;
			float a = (lo - o) / d, b = (hi - o) / d;
			t0 = Math.Min(a, b); t1 = Math.Max(a, b);
			return true;
		}

		struct Pair { public Collider2D a, b; public bool trigger; }
		sealed class PairComparer : IEqualityComparer<Pair>
		{
			public bool Equals(Pair x, Pair y) => (ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b)) || (ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a));
			public int GetHashCode(Pair p) => RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b);
		}
		static HashSet<Pair> contacts = new HashSet<Pair>(new PairComparer());

		internal static void Reset()
		{
			contacts.Clear();
			gravity = new Vector2(0, -9.81f);
			queriesHitTriggers = queriesStartInColliders = true;
		}

		/// <summary>
		/// Bodies only translate here and no angular motion is integrated, whereas Unity also
		/// rotates dynamic bodies.
		/// </summary>
		internal static void Step(float dt)
		{
			var cols = new List<(Collider2D c, Rigidbody2D rb)>();
			foreach (var c in Engine.Live<Collider2D>())
				if (Usable(c, AllLayers, true)) cols.Add((c, c.attachedRigidbody));
			foreach (var rb in Engine.Live<Rigidbody2D>())
			{
				if (rb == null) continue;
				if (!rb.simulated || !rb.gameObject.activeInHierarchy || rb.bodyType == RigidbodyType2D.Static) continue;
				var dynamic = rb.bodyType == RigidbodyType2D.Dynamic;
				if (dynamic)
				{
					rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
					rb.velocity *= 1f / (1f + dt * rb.drag);
				}
				rb.force = Vector2.zero;
				rb.transform.position += (Vector3)(rb.velocity * dt);
				if (dynamic) PushOut(rb, cols);
			}
			UpdateContacts(cols);
		}

		/// <summary>
		/// Overlaps are resolved by shifting the dynamic body out along the shallower axis and
		/// zeroing its velocity into the other box, with no bounce or friction, unlike Unity's
		/// solver, which applies physics-material friction and bounciness.
		/// </summary>
		static void PushOut(Rigidbody2D rb, List<(Collider2D c, Rigidbody2D rb)> cols)
		{
			foreach (var (a, ra) in cols)
			{
				if (ra != rb || a.isTrigger) continue;
				foreach (var (b, rbb) in cols)
				{
					if (b.isTrigger || rbb == rb) continue;
					a.Box(out var amin, out var amax);
					b.Box(out var bmin, out var bmax);
					float ox = Math.Min(amax.x - bmin.x, bmax.x - amin.x), oy = Math.Min(amax.y - bmin.y, bmax.y - amin.y);
					if (ox <= 0 || oy <= 0) continue;
					var v = rb.velocity;
					Vector3 shift;
					if (ox < oy)
					{
						shift = new Vector3(amin.x + amax.x < bmin.x + bmax.x ? -ox : ox, 0);
						if (v.x * shift.x < 0) v.x = 0;
					}
					else
					{
						shift = new Vector3(0, amin.y + amax.y < bmin.y + bmax.y ? -oy : oy);
						if (v.y * shift.y < 0) v.y = 0;
					}
					rb.transform.position += shift;
					rb.velocity = v;
				}
			}
		}

		static bool Dynamic(Rigidbody2D rb) => rb != null && rb.bodyType == RigidbodyType2D.Dynamic;

		static void UpdateContacts(List<(Collider2D c, Rigidbody2D rb)> cols)
		{
			var now = new HashSet<Pair>(contacts.Comparer);
			for (var i = 0; i < cols.Count; i++)
			{
				var (a, ra) = cols[i];
				if (ra == null) continue;
				for (var j = 0; j < cols.Count; j++)
				{
					var (b, rbb) = cols[j];
					if (rbb == ra || (rbb != null && j < i)) continue;
					var trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !Dynamic(ra) && !Dynamic(rbb)) continue;
					var skin = trigger ? 0 : ContactSkin;
					a.Box(out var amin, out var amax);
					b.Box(out var bmin, out var bmax);
					if (amin.x < bmax.x + skin && bmin.x < amax.x + skin && amin.y < bmax.y + skin && bmin.y < amax.y + skin)
						now.Add(new Pair { a = a, b = b, trigger = trigger });
				}
			}
			var old = contacts;
			contacts = now;
			foreach (var p in old)
				if (!now.Contains(p)) Send(p, "Exit");
			foreach (var p in now)
				Send(p, old.Contains(p) ? "Stay" : "Enter");
		}

		static void Send(Pair p, string phase)
		{
			if (p.a == null || p.b == null) return;
			if (p.trigger)
			{
				Message(p.a, "OnTrigger" + phase + "2D", p.b);
				Message(p.b, "OnTrigger" + phase + "2D", p.a);
			}
			else
			{
				Message(p.a, "OnCollision" + phase + "2D", Collision(p.b));
				Message(p.b, "OnCollision" + phase + "2D", Collision(p.a));
			}
		}

		static Collision2D Collision(Collider2D other)
		{
			Rigidbody2D rb = other.attachedRigidbody;
			return new Collision2D { collider = other, rigidbody = rb };
		}

		static void Message(Collider2D c, string name, object arg)
		{
			if (c == null) return;
			c.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
			var rb = c.attachedRigidbody;
			if (rb != null && rb.gameObject != c.gameObject) rb.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
