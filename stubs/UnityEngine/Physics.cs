// Stand-in for the Unity engine (UnityEngine.dll): geometric physics - colliders as spheres and axis-aligned boxes, rigidbodies, character controller, queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		internal bool Solid { get { return !isTrigger; } }

		// World shape: a sphere (radius in half.x) or an axis-aligned box.
		internal virtual bool Shape(out Vector3 center, out Vector3 half) { center = transform.position; half = Vector3.zero; return false; }

		internal Vector3 Scaled(Vector3 v)
		{
			Vector3 s = transform.lossyScale;
			return new Vector3(Math.Abs(v.x * s.x), Math.Abs(v.y * s.y), Math.Abs(v.z * s.z));
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
		internal override bool Shape(out Vector3 c, out Vector3 half)
		{
			Vector3 s = Scaled(Vector3.one);
			c = transform.TransformPoint(center);
			half = Vector3.one * radius * Math.Max(s.x, Math.Max(s.y, s.z));
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
		/// <summary>
		/// The box stays axis-aligned in world space, so the object's rotation is ignored, whereas
		/// Unity's BoxCollider turns with its transform.
		/// </summary>
		internal override bool Shape(out Vector3 c, out Vector3 half)
		{
			c = transform.TransformPoint(center);
			half = Scaled(size) * 0.5f;
			return false;
		}
	}

	public class CharacterController : Collider
	{
		public float height = 2, radius = 0.5f;
		public Vector3 center;
		public bool isGrounded { get; private set; }
		readonly List<Collider> inside = new List<Collider>();

		internal override bool Shape(out Vector3 c, out Vector3 half)
		{
			c = transform.TransformPoint(center);
			// The capsule is treated as an axis-aligned box of radius by half-height, where Unity
			// uses a true capsule. This Move also has no step offset or slope limit.
			half = Scaled(new Vector3(radius, Math.Max(height * 0.5f, radius), radius));
			return false;
		}

		// Moves, is pushed out of solid colliders (standing on one below makes it grounded), and enters/leaves triggers.
		public void Move(Vector3 motion)
		{
			Transform t = transform;
			t.position += motion;
			isGrounded = false;
			List<Collider> now = new List<Collider>();
			foreach (Collider other in Physics.Live())
			{
				if (Physics.Within(other.transform, t)) continue;
				Vector3 n;
				float depth;
				if (!Physics.Overlap(this, other, out n, out depth)) continue;
				// Solid hits only push the controller out and send no message, whereas Unity's
				// Move calls OnControllerColliderHit for them.
				if (other.isTrigger) { now.Add(other); continue; }
				t.position += n * depth;
				if (n.y > 0.5f) isGrounded = true;
			}
			foreach (Collider c in now) if (!inside.Contains(c)) Physics.Trigger(this, c, "OnTriggerEnter");
			foreach (Collider c in inside) if (!now.Contains(c) && c && c.go.Live && go.Live) Physics.Trigger(this, c, "OnTriggerExit");
			inside.Clear();
			inside.AddRange(now);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		/// <summary>
		/// freezeRotation is stored but never read, because these bodies never rotate. There is
		/// also no drag or angular velocity as in Unity.
		/// </summary>
		public bool useGravity = true, isKinematic, freezeRotation;
		Vector3 accel, kick;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.Force) accel += force / mass;
			else if (mode == ForceMode.Acceleration) accel += force;
			else if (mode == ForceMode.Impulse) kick += force / mass;
			else kick += force;
		}
		/// <summary>
		/// The position is ignored, so no torque results, whereas Unity adds torque when the point
		/// is away from the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }
		/// <summary>
		/// upwardsModifier is ignored, and the push runs from the blast centre to the body's
		/// position, unlike Unity, which lifts by the modifier and measures to the nearest point of
		/// the body's collider.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 d = transform.position - explosionPosition;
			float dist = d.magnitude;
			if (dist > explosionRadius) return;
			AddForce(d.normalized * explosionForce * (1 - dist / explosionRadius), mode);
		}

		internal void Integrate(float dt)
		{
			if (useGravity) velocity += Physics.gravity * dt;
			velocity += accel * dt + kick;
			accel = kick = Vector3.zero;
			transform.position += velocity * dt;
		}
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		internal Collider col;
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get { return col; } }
		public Transform transform { get { return col != null ? col.transform : null; } }
		public Rigidbody rigidbody { get { return col != null ? col.attachedRigidbody : null; } }
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static readonly Dictionary<long, Collider[]> contacts = new Dictionary<long, Collider[]>();

		internal static List<Collider> Live()
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in Host.objects)
				if (go.Live)
					foreach (Component c in go.components)
						if (c is Collider && ((Collider)c).enabled) all.Add((Collider)c);
			return all;
		}

		internal static bool Within(Transform t, Transform root)
		{
			for (; t != null; t = t.par) if (t == root) return true;
			return false;
		}

		internal static bool Overlap(Collider a, Collider b, out Vector3 n, out float depth)
		{
			Vector3 ca, ha, cb, hb;
			bool sa = a.Shape(out ca, out ha), sb = b.Shape(out cb, out hb);
			return Overlap(ca, ha, sa, cb, hb, sb, out n, out depth);
		}

		// Whether shape a overlaps shape b; n pushes a out of b by depth.
		static bool Overlap(Vector3 ca, Vector3 ha, bool sa, Vector3 cb, Vector3 hb, bool sb, out Vector3 n, out float depth)
		{
			n = Vector3.up;
			depth = 0;
			if (sa && sb)
			{
				Vector3 d = ca - cb;
				float dist = d.magnitude;
				depth = ha.x + hb.x - dist;
				if (dist > 1e-6f) n = d / dist;
				return depth > 0;
			}
			if (sa || sb)
			{
				Vector3 c = sa ? ca : cb, bc = sa ? cb : ca, bh = sa ? hb : ha;
				float r = sa ? ha.x : hb.x;
				Vector3 q = new Vector3(Mathf.Clamp(c.x, bc.x - bh.x, bc.x + bh.x), Mathf.Clamp(c.y, bc.y - bh.y, bc.y + bh.y), Mathf.Clamp(c.z, bc.z - bh.z, bc.z + bh.z));
				Vector3 d = c - q;
				float dist = d.magnitude;
				if (dist > 1e-6f)
				{
					if (dist >= r) return false;
					n = (sa ? d : -d) / dist;
					depth = r - dist;
					return true;
				}
				return Overlap(ca, sa ? Vector3.one * r : ha, false, cb, sb ? Vector3.one * r : hb, false, out n, out depth);
			}
			Vector3 off = ca - cb;
			float[] o = { ha.x + hb.x - Math.Abs(off.x), ha.y + hb.y - Math.Abs(off.y), ha.z + hb.z - Math.Abs(off.z) };
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				if (o[i] <= 0) return false;
				if (o[i] < o[axis]) axis = i;
			}
			float sign = (axis == 0 ? off.x : axis == 1 ? off.y : off.z) >= 0 ? 1 : -1;
			n = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
			depth = o[axis];
			return true;
		}

		// Distance along a ray (direction normalized) to where it enters the collider; none if it starts inside.
		static bool Cast(Collider col, Vector3 o, Vector3 d, out float dist, out Vector3 normal)
		{
			Vector3 c, h;
			dist = 0;
			normal = Vector3.zero;
			if (col.Shape(out c, out h))
			{
				Vector3 m = o - c;
				float b = Vector3.Dot(m, d), k = m.sqrMagnitude - h.x * h.x;
				if (k <= 0 || b > 0 || b * b - k < 0) return false;
				dist = -b - (float)Math.Sqrt(b * b - k);
				normal = (o + d * dist - c).normalized;
				return true;
			}
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] oo = { o.x - c.x, o.y - c.y, o.z - c.z }, dd = { d.x, d.y, d.z }, hh = { h.x, h.y, h.z };
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dd[i]) < 1e-9f) { if (Math.Abs(oo[i]) > hh[i]) return false; continue; }
				float t1 = (-hh[i] - oo[i]) / dd[i], t2 = (hh[i] - oo[i]) / dd[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > near) { near = t1; axis = i; }
				far = Math.Min(far, t2);
			}
			if (near > far || near <= 0) return false;
			dist = near;
			float sign = dd[axis] > 0 ? -1 : 1;
			normal = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
			return true;
		}

		static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, Predicate<Collider> accept)
		{
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			bool any = false;
			foreach (Collider col in Live())
			{
				float dist;
				Vector3 normal;
				if ((accept != null && !accept(col)) || ((1 << col.go.layer) & layerMask) == 0 || !Cast(col, origin, d, out dist, out normal) || dist > maxDistance) continue;
				if (any && dist >= hit.distance) continue;
				any = true;
				hit = new RaycastHit { col = col, point = origin + d * dist, normal = normal, distance = dist };
			}
			return any;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Cast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers, null); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(origin, direction, out hitInfo, maxDistance, layerMask, null); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers, null); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, null); }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { return Linecast(start, end, out hitInfo, DefaultRaycastLayers); }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) { return Cast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, null); }

		static Collider[] Overlapping(Vector3 c, Vector3 h, bool sphere, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider col in Live())
			{
				Vector3 cc, ch, n;
				float depth;
				bool s = col.Shape(out cc, out ch);
				if (((1 << col.go.layer) & layerMask) != 0 && Overlap(c, h, sphere, cc, ch, s, out n, out depth)) found.Add(col);
			}
			return found.ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return Overlapping(position, Vector3.one * radius, true, layerMask); }
		/// <summary>
		/// orientation is ignored, so the box is axis-aligned, whereas Unity rotates the query box.
		/// </summary>
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) { return Overlapping(center, halfExtents, false, layerMask); }

		// One step: non-kinematic bodies move (sweeping so fast ones do not pass through), are pushed out of solid colliders,
		// and Enter/Exit messages go to both sides of each new or ended contact.
		internal static void Step(float dt)
		{
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			foreach (GameObject go in Host.objects.ToArray())
				foreach (Component comp in go.components.ToArray())
				{
					Rigidbody rb = comp as Rigidbody;
					if (rb == null || rb.isKinematic || !go.Live || rb.destroyed) continue;
					Vector3 from = rb.transform.position;
					rb.Integrate(dt);
					List<Collider> all = Live();
					List<Collider> own = all.FindAll(c => c.attachedRigidbody == rb);
					Vector3 move = rb.transform.position - from;
					RaycastHit hit;
					if (own.Count > 0 && move.sqrMagnitude > 0 && Cast(from, move, out hit, move.magnitude, AllLayers, c => c.Solid && c.attachedRigidbody != rb))
					{
						// stops just inside what it hit, so the contact below finds it
						Vector3 c, h;
						bool s = own[0].Shape(out c, out h);
						float size = s ? h.x : Math.Min(h.x, Math.Min(h.y, h.z));
						rb.transform.position = from + move.normalized * Math.Max(0, hit.distance - size * 0.5f);
					}
					foreach (Collider mine in own)
						foreach (Collider other in all)
						{
							Vector3 n;
							float depth;
							if (other.attachedRigidbody == rb || !Overlap(mine, other, out n, out depth)) continue;
							now[Key(mine, other)] = new[] { mine, other };
							if (mine.isTrigger || other.isTrigger) continue;
							rb.transform.position += n * depth;
							float into = Vector3.Dot(rb.velocity, n);
							// Only the velocity component into the surface is removed, so contacts
							// have no bounce or friction, whereas Unity applies the colliders'
							// physic materials.
							if (into < 0) rb.velocity -= n * into;
						}
				}
			foreach (KeyValuePair<long, Collider[]> p in now)
				if (!contacts.ContainsKey(p.Key)) Contact(p.Value[0], p.Value[1], "Enter");
			foreach (KeyValuePair<long, Collider[]> p in contacts)
				if (!now.ContainsKey(p.Key) && p.Value[0] && p.Value[1] && p.Value[0].go.Live && p.Value[1].go.Live) Contact(p.Value[0], p.Value[1], "Exit");
			contacts.Clear();
			foreach (KeyValuePair<long, Collider[]> p in now) contacts[p.Key] = p.Value;
		}

		static long Key(Collider a, Collider b) { return a.id < b.id ? (long)a.id << 32 | (uint)b.id : (long)b.id << 32 | (uint)a.id; }

		static void Contact(Collider a, Collider b, string when)
		{
			if (a.isTrigger || b.isTrigger) { Trigger(a, b, "OnTrigger" + when); return; }
			foreach (GameObject go in Receivers(a)) Host.Send(go, "OnCollision" + when, new Collision { collider = b });
			foreach (GameObject go in Receivers(b)) Host.Send(go, "OnCollision" + when, new Collision { collider = a });
		}

		internal static void Trigger(Collider a, Collider b, string message)
		{
			foreach (GameObject go in Receivers(a)) Host.Send(go, message, b);
			foreach (GameObject go in Receivers(b)) Host.Send(go, message, a);
		}

		// The collider's object and, if elsewhere, its rigidbody's object.
		static List<GameObject> Receivers(Collider c)
		{
			List<GameObject> list = new List<GameObject> { c.go };
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null && rb.go != c.go) list.Add(rb.go);
			return list;
		}
	}
}
