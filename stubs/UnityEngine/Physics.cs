// Stand-in for Unity's physics: colliders, Rigidbody, Physics queries and contact messages (engine stand-in, see README).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

	[Flags]
	public enum RigidbodyConstraints
	{
		FreezeRotation = 112, FreezeAll = 126,
	}

	// Holds state only: nothing moves bodies (no gravity, forces or integration).
	public class Rigidbody : Component
	{
		[SerializeField] Vector3 m_Velocity;
		[SerializeField] bool m_UseGravity = true;
		[SerializeField] bool m_IsKinematic;
		[SerializeField] RigidbodyConstraints m_Constraints;

		public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
		public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
		public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
		public RigidbodyConstraints constraints { get => m_Constraints; set => m_Constraints = value; }
	}

	// Every collider is an axis-aligned box at its transform (rotation ignored).
	public abstract class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		protected Collider() { Physics.Register(this); }

		public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

		// The nearest Rigidbody on this object or a parent.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		internal abstract Vector3 LocalCenter { get; }
		internal abstract Vector3 LocalHalfSize { get; }

		// World centre = the centre through the transform; half extents times the abs world scale (rotation ignored).
		internal void WorldBox(out Vector3 min, out Vector3 max)
		{
			Vector3 s = transform.lossyScale, h = LocalHalfSize;
			Vector3 c = transform.TransformPoint(LocalCenter);
			Vector3 e = new Vector3(h.x * Math.Abs(s.x), h.y * Math.Abs(s.y), h.z * Math.Abs(s.z));
			min = c - e;
			max = c + e;
		}

		// Counts for queries and contacts: enabled, on a live, active, non-prefab object.
		internal bool Present => IsAlive && m_Enabled && gameObject != null && !gameObject.isPrefab && gameObject.activeInHierarchy;
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get => m_Center; set => m_Center = value; }
		public Vector3 size { get => m_Size; set => m_Size = value; }

		internal override Vector3 LocalCenter => m_Center;
		internal override Vector3 LocalHalfSize => m_Size * 0.5f;
	}

	public struct Ray
	{
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get; set; }
		public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
	}

	public struct RaycastHit
	{
		internal Vector3 m_Point, m_Normal;
		internal float m_Distance;
		internal Collider m_Collider;

		public Vector3 point => m_Point;
		public Vector3 normal => m_Normal;
		public float distance => m_Distance;
		public Collider collider => m_Collider;
	}

	public struct ContactPoint
	{
		internal Vector3 m_Normal;

		public Vector3 normal => m_Normal;
	}

	// Describes the other side of a contact, as seen by the receiver.
	public class Collision
	{
		internal Collision(Collider other, ContactPoint[] contacts) { collider = other; this.contacts = contacts; }

		public Collider collider { get; }
		public ContactPoint[] contacts { get; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		static readonly List<Collider> colliders = new List<Collider>();
		static HashSet<Pair> contacts = new HashSet<Pair>();

		internal static void Register(Collider c) { colliders.Add(c); }

		internal static void ResetState()
		{
			colliders.Clear();
			contacts.Clear();
		}

		// ---- Queries ----

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
			=> Nearest(Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
			=> Nearest(Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
			=> Nearest(Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);

		// Every hit along the sweep; colliders the sphere already overlaps at the start come back with
		// distance 0, point zero and the normal opposite to the direction (as Unity documents).
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
			=> Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, true).ToArray();

		static bool Nearest(List<RaycastHit> hits, out RaycastHit hitInfo)
		{
			hitInfo = default;
			if (hits.Count == 0) return false;
			hitInfo = hits[0];
			return true;
		}

		// A ray against every counted collider's box grown by the radius; hits sorted nearest first.
		// A box the ray starts inside is skipped, unless keepStartOverlaps.
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask,
			QueryTriggerInteraction query, bool keepStartOverlaps)
		{
			var hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return hits;
			Vector3 grow = new Vector3(radius, radius, radius);
			foreach (Collider c in colliders) {
				if (!c.Present || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.isTrigger && query == QueryTriggerInteraction.Ignore) continue;
				Vector3 min, max;
				c.WorldBox(out min, out max);
				float t;
				Vector3 normal;
				if (!Slab(origin, dir, min - grow, max + grow, out t, out normal)) continue;
				if (t < 0f) {
					if (keepStartOverlaps) hits.Add(new RaycastHit { m_Collider = c, m_Point = Vector3.zero, m_Normal = -dir, m_Distance = 0f });
					continue;
				}
				if (t > maxDistance) continue;
				hits.Add(new RaycastHit { m_Collider = c, m_Point = origin + dir * t - normal * radius, m_Normal = normal, m_Distance = t });
			}
			hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
			return hits;
		}

		// Slab test: t is the entry distance (negative when the origin is inside), normal the face entered.
		static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 normal)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = 0;
			for (int i = 0; i < 3; i++) {
				float oi = At(o, i), di = At(d, i), lo = At(min, i), hi = At(max, i);
				if (Math.Abs(di) < 1e-8f) {
					if (oi < lo || oi > hi) { t = 0f; normal = default; return false; }
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > near) { near = t1; axis = i; }
				far = Math.Min(far, t2);
			}
			t = near;
			normal = Axis(axis, At(d, axis) > 0f ? -1f : 1f);
			return near <= far && far >= 0f;
		}

		// ---- Contacts, once per fixed step ----

		// One overlapping pair; a before b in registry order. Compared by reference (destroyed objects equal null).
		readonly struct Pair : IEquatable<Pair>
		{
			public readonly Collider a, b;
			public readonly bool trigger;
			public Pair(Collider a, Collider b, bool trigger) { this.a = a; this.b = b; this.trigger = trigger; }
			public bool Equals(Pair o) => ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) && trigger == o.trigger;
			public override bool Equals(object o) => o is Pair p && Equals(p);
			public override int GetHashCode() => HashCode.Combine(RuntimeHelpers.GetHashCode(a), RuntimeHelpers.GetHashCode(b), trigger);
		}

		// Finds overlapping pairs of present colliders and sends Enter/Stay/Exit messages. A pair counts only
		// when the colliders are on different objects and bodies and at least one has a Rigidbody; a solid pair
		// (neither a trigger) also needs a non-kinematic one. A pair whose collider vanished (destroyed,
		// disabled, deactivated) is forgotten without messages. Nothing is pushed apart.
		internal static void Step()
		{
			colliders.RemoveAll(c => !c.IsAlive);
			var live = colliders.FindAll(c => c.Present);
			int n = live.Count;
			var mins = new Vector3[n];
			var maxs = new Vector3[n];
			var bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++) {
				live[i].WorldBox(out mins[i], out maxs[i]);
				bodies[i] = live[i].attachedRigidbody;
			}

			var now = new HashSet<Pair>();
			var events = new List<Action>();
			for (int i = 0; i < n; i++) {
				for (int j = i + 1; j < n; j++) {
					Collider a = live[i], b = live[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					if (ReferenceEquals(a.gameObject, b.gameObject)) continue;
					if (ra == null && rb == null) continue;
					if (ra != null && ReferenceEquals(ra, rb)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !Dynamic(ra) && !Dynamic(rb)) continue;
					if (!Overlap(mins[i], maxs[i], mins[j], maxs[j])) continue;
					var pair = new Pair(a, b, trigger);
					now.Add(pair);
					string phase = contacts.Contains(pair) ? "Stay" : "Enter";
					if (trigger) {
						events.Add(() => SendPair(pair, "OnTrigger" + phase, b, a));
					} else {
						ContactPoint ca = Contact(mins[i], maxs[i], mins[j], maxs[j]);
						ContactPoint cb = new ContactPoint { m_Normal = -ca.m_Normal };
						events.Add(() => SendPair(pair, "OnCollision" + phase,
							new Collision(b, new[] { ca }), new Collision(a, new[] { cb })));
					}
				}
			}

			var exits = new List<Action>();
			foreach (Pair pair in contacts) {
				if (now.Contains(pair) || !pair.a.Present || !pair.b.Present) continue;
				Pair p = pair;
				if (p.trigger) exits.Add(() => SendPair(p, "OnTriggerExit", p.b, p.a));
				else exits.Add(() => SendPair(p, "OnCollisionExit",
					new Collision(p.b, new ContactPoint[0]), new Collision(p.a, new ContactPoint[0])));
			}

			contacts = now;
			foreach (Action send in exits) send();
			foreach (Action send in events) send();
		}

		static bool Dynamic(Rigidbody body) => body != null && !body.isKinematic;

		static bool Overlap(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB)
			=> minA.x <= maxB.x && minB.x <= maxA.x && minA.y <= maxB.y && minB.y <= maxA.y && minA.z <= maxB.z && minB.z <= maxA.z;

		// The contact as seen by A: the normal pointing from B to A along the
		// axis that needs the least push to separate them.
		static ContactPoint Contact(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB)
		{
			int axis = 0;
			float best = float.PositiveInfinity, sign = 1f;
			for (int i = 0; i < 3; i++) {
				float up = At(maxB, i) - At(minA, i);   // push A towards +axis
				float down = At(maxA, i) - At(minB, i); // push A towards -axis
				float pen = Math.Min(up, down);
				if (pen < best) { best = pen; axis = i; sign = up <= down ? 1f : -1f; }
			}
			return new ContactPoint { m_Normal = Axis(axis, sign) };
		}

		// Each side gets the message on its own object and, if different, on its Rigidbody's object.
		static void SendPair(Pair pair, string message, object argForA, object argForB)
		{
			Send(pair.a, message, argForA);
			Send(pair.b, message, argForB);
		}

		static void Send(Collider self, string message, object arg)
		{
			if (self == null || self.gameObject == null) return;
			GameObject go = self.gameObject;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && !ReferenceEquals(body.gameObject, go))
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

		static Vector3 Axis(int i, float sign) => new Vector3(i == 0 ? sign : 0f, i == 1 ? sign : 0f, i == 2 ? sign : 0f);
	}
}
