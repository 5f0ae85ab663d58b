// Stand-in for the game engine's physics (UnityEngine): box and sphere colliders with world
// bounds, overlap queries, rigidbodies moved by velocity and gravity, character joints kept at
// their first length, trigger and collision messages (none between joined bodies or between layers
// the collision matrix keeps apart), and moving spheres pushed back out of the static solids they
// entered. There is no other collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
	}

	public struct ContactPoint { public Vector3 point; }

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public ContactPoint[] contacts;
	}

	public abstract class Collider : Component
	{
		static int count;
		internal readonly int id = ++count;
		public bool enabled = true;
		public bool isTrigger;
		public abstract Bounds bounds { get; }
		public Vector3 ClosestPointOnBounds(Vector3 p) { return bounds.ClosestPoint(p); }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.gameObject.rigidbody;
					if (r) return r;
				}
				return null;
			}
		}

		internal bool Touches(Vector3 p, float r)
		{
			SphereCollider s = this as SphereCollider;
			if (s) return (s.WorldCenter - p).magnitude <= s.WorldRadius + r;
			return (bounds.ClosestPoint(p) - p).magnitude <= r;
		}

		internal bool Touches(Collider o)
		{
			SphereCollider s = o as SphereCollider;
			if (s) return Touches(s.WorldCenter, s.WorldRadius);
			s = this as SphereCollider;
			if (s) return o.Touches(s.WorldCenter, s.WorldRadius);
			return bounds.Intersects(o.bounds);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
		public override Bounds bounds
		{
			get
			{
				Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 w = transform.TransformPoint(corner);
					lo = new Vector3(Math.Min(lo.x, w.x), Math.Min(lo.y, w.y), Math.Min(lo.z, w.z));
					hi = new Vector3(Math.Max(hi.x, w.x), Math.Max(hi.y, w.y), Math.Max(hi.z, w.z));
				}
				return new Bounds((lo + hi) / 2, hi - lo);
			}
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		internal float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}
		public override Bounds bounds { get { float r = WorldRadius; return new Bounds(WorldCenter, new Vector3(2 * r, 2 * r, 2 * r)); } }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 velocity;
		public RigidbodyConstraints constraints;
		public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime; }
		public bool IsSleeping() { return false; }
		public void WakeUp() { }
		internal bool Moves { get { return !isKinematic && gameObject.activeSelf; } }
	}

	public class CharacterJoint : Component
	{
		public Rigidbody connectedBody;
		internal Rigidbody measuredFor;
		internal float length;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();
		internal static readonly HashSet<int> ignoredLayers = new HashSet<int>();

		/// <summary>The project's collision matrix: two layers whose objects send each other no messages.</summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore) ignoredLayers.Add(LayerPair(layer1, layer2)); else ignoredLayers.Remove(LayerPair(layer1, layer2));
		}

		static int LayerPair(int a, int b) { return Math.Min(a, b) * 32 + Math.Max(a, b); }
		static bool Ignored(Collider a, Collider b) { return ignoredLayers.Contains(LayerPair(a.gameObject.layer, b.gameObject.layer)); }

		// As in the engine, bodies joined by a CharacterJoint do not collide with each other.
		static bool Joined(Rigidbody a, Rigidbody b)
		{
			if (a == null || b == null) return false;
			CharacterJoint ja = a.gameObject.GetComponent<CharacterJoint>(), jb = b.gameObject.GetComponent<CharacterJoint>();
			return (ja != null && ja.connectedBody == b) || (jb != null && jb.connectedBody == a);
		}

		internal static void Clear() { touching.Clear(); }
		internal static void Forget(Component c)
		{
			Collider col = c as Collider;
			if (col == null) return;
			List<long> gone = new List<long>();
			foreach (KeyValuePair<long, Collider[]> pair in touching)
				if (pair.Value[0] == col || pair.Value[1] == col) gone.Add(pair.Key);
			foreach (long key in gone) touching.Remove(key);
		}

		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in World.Snapshot())
				if (go.activeSelf)
					foreach (Component c in go.components)
					{
						Collider col = c as Collider;
						if (col != null && col.enabled && !col.destroyed) list.Add(col);
					}
			return list;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, -1); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Colliders().FindAll(c => ((1 << c.gameObject.layer) & layerMask) != 0 && c.Touches(position, radius)).ToArray();
		}

		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			List<Rigidbody> bodies = new List<Rigidbody>();
			List<CharacterJoint> joints = new List<CharacterJoint>();
			foreach (GameObject go in World.Snapshot())
				if (go.activeSelf)
					foreach (Component c in go.components)
					{
						if (c is Rigidbody) bodies.Add((Rigidbody)c);
						else if (c is CharacterJoint) joints.Add((CharacterJoint)c);
					}
			Dictionary<Rigidbody, Vector3> before = new Dictionary<Rigidbody, Vector3>();
			foreach (Rigidbody b in bodies)
			{
				if (!b.Moves) continue;
				before[b] = b.transform.position;
				if (b.useGravity) b.velocity += gravity * dt;
				Move(b, b.velocity * dt);
			}
			for (int iteration = 0; iteration < 12; iteration++)
				foreach (CharacterJoint j in joints) Solve(j);
			Contacts();
			PushOut(before.Keys);
			foreach (KeyValuePair<Rigidbody, Vector3> pair in before)
				pair.Key.velocity = (pair.Key.transform.position - pair.Value) / dt * 0.98f;
		}

		// After the messages, a moving sphere is pushed out of the static solids it entered, so
		// that a rope piece rests on an object instead of passing through it.
		static void PushOut(IEnumerable<Rigidbody> moving)
		{
			List<Collider> solids = Colliders().FindAll(c => !c.isTrigger && c.attachedRigidbody == null);
			foreach (Rigidbody b in moving)
			{
				SphereCollider s = b.gameObject.GetComponent<SphereCollider>();
				if (!s || s.isTrigger || !s.enabled || !b.Moves) continue;
				foreach (Collider solid in solids)
				{
					Bounds box = solid.bounds;
					Vector3 c = s.WorldCenter, d = c - box.ClosestPoint(c);
					float r = s.WorldRadius, m = d.magnitude;
					if (m >= r) continue;
					if (m > 1e-5f) { Move(b, d / m * (r - m)); continue; }
					Vector3 lo = c - box.min, hi = box.max - c;
					float[] gaps = { lo.x, hi.x, lo.y, hi.y };
					int k = Array.IndexOf(gaps, Math.Min(Math.Min(lo.x, hi.x), Math.Min(lo.y, hi.y)));
					Move(b, new Vector3(k == 0 ? -lo.x - r : k == 1 ? hi.x + r : 0, k == 2 ? -lo.y - r : k == 3 ? hi.y + r : 0, 0));
				}
			}
		}

		static void Move(Rigidbody b, Vector3 d)
		{
			RigidbodyConstraints c = b.constraints;
			if ((c & RigidbodyConstraints.FreezePositionX) != 0) d.x = 0;
			if ((c & RigidbodyConstraints.FreezePositionY) != 0) d.y = 0;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0) d.z = 0;
			b.transform.position += d;
		}

		static void Solve(CharacterJoint j)
		{
			Rigidbody a = j.rigidbody, b = j.connectedBody;
			if (!a || !b || j.destroyed) return;
			Vector3 d = a.transform.position - b.transform.position;
			if (j.measuredFor != b) { j.measuredFor = b; j.length = d.magnitude; }
			float excess = d.magnitude - j.length;
			if (excess <= 0 || (!a.Moves && !b.Moves)) return;
			Vector3 fix = d.normalized * excess;
			if (a.Moves && b.Moves) { Move(a, fix * -0.5f); Move(b, fix * 0.5f); }
			else if (a.Moves) Move(a, -fix);
			else Move(b, fix);
		}

		static void Contacts()
		{
			List<Collider> all = Colliders();
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			for (int i = 0; i < all.Count; i++)
				for (int k = i + 1; k < all.Count; k++)
				{
					Collider a = all[i], b = all[k];
					if (a.gameObject == b.gameObject) continue;
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || Ignored(a, b) || Joined(ra, rb)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !(ra != null && !ra.isKinematic) && !(rb != null && !rb.isKinematic)) continue;
					if (!a.Touches(b)) continue;
					now[Key(a, b)] = new[] { a, b };
				}
			foreach (KeyValuePair<long, Collider[]> pair in now)
				Notify(pair.Value[0], pair.Value[1], touching.ContainsKey(pair.Key) ? "Stay" : "Enter");
			foreach (KeyValuePair<long, Collider[]> pair in touching)
				if (!now.ContainsKey(pair.Key)) Notify(pair.Value[0], pair.Value[1], "Exit");
			touching.Clear();
			foreach (KeyValuePair<long, Collider[]> pair in now) touching[pair.Key] = pair.Value;
		}

		static long Key(Collider a, Collider b) { return ((long)Math.Min(a.id, b.id) << 32) | (long)Math.Max(a.id, b.id); }

		static void Notify(Collider a, Collider b, string phase)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			if (trigger && phase == "Stay") return;
			Deliver(a, b, trigger, phase);
			Deliver(b, a, trigger, phase);
		}

		// Messages reach every script on the object, enabled or not, as in the engine.
		static void Deliver(Collider to, Collider other, bool trigger, string phase)
		{
			if (!to || !other || !to.gameObject.activeSelf) return;
			object arg = other;
			if (!trigger)
				arg = new Collision { collider = other, contacts = new[] { new ContactPoint { point = other.ClosestPointOnBounds(to.bounds.center) } } };
			foreach (Component c in to.gameObject.components.ToArray())
				if (c is MonoBehaviour && to.gameObject.activeSelf) World.Send(c, (trigger ? "OnTrigger" : "OnCollision") + phase, arg);
		}
	}
}
