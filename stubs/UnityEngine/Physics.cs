// Stand-in for the Unity 3.x engine's physics: Physics queries as plain geometry over the colliders
// of active objects, layers, colliders, CharacterController (moves, stops at solid colliders, raises
// trigger messages) and a Rigidbody that holds its values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		internal Collider m_Collider;
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
	}

	public struct LayerMask
	{
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask m) { return m.m_Mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { m_Mask = i }; }
		// The project's layer setup: the built-in layers and the names the game's code asks for.
		// Whatever a projectile can hit lies in layers 0 to 23, the only ones CollidingObject tests.
		static readonly string[] names = Names();
		static string[] Names()
		{
			string[] n = new string[32];
			n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Player"; n[8] = "Terrain"; n[9] = "Wall";
			n[12] = "Neutrals"; n[16] = "InvisibleColliders"; n[21] = "Enemies"; n[22] = "Companions"; n[23] = "NEPTR";
			return n;
		}
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5, AllLayers = -1;
		/// <summary>
		/// Only stored: nothing in this stub makes a body fall under it, unlike Unity, whose
		/// simulation applies it to each Rigidbody with useGravity set.
		/// </summary>
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<int> ignoredPairs = new HashSet<int>();
		internal static void Reset() { ignoredPairs.Clear(); gravity = new Vector3(0f, -9.81f, 0f); }

		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			int k = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
			if (ignore) ignoredPairs.Add(k); else ignoredPairs.Remove(k);
		}
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredPairs.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2)); }

		// Colliders that take part: enabled, on an active object, on a layer of the mask.
		internal static List<Collider> Colliders(int mask)
		{
			var list = new List<Collider>();
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy || (mask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.components)
					if (c is Collider col && col.Live) list.Add(col);
			}
			return list;
		}

		static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int mask)
		{
			var hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			if (d.sqrMagnitude == 0f) return hits;
			foreach (Collider c in Colliders(mask))
			{
				float t; Vector3 n;
				if (c.Cast(origin, d, radius, out t, out n) && t <= maxDistance)
					hits.Add(new RaycastHit { distance = t, normal = n, point = origin + d * t - n * radius, m_Collider = c });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}
		static bool First(List<RaycastHit> hits, out RaycastHit hit)
		{
			hit = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{ return Cast(origin, 0f, direction, distance, layerMask).Count > 0; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{ return First(Cast(origin, 0f, direction, distance, layerMask), out hitInfo); }
		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{ return Raycast(ray.origin, ray.direction, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{ return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{ return Cast(origin, 0f, direction, distance, layerMask).ToArray(); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{ return RaycastAll(ray.origin, ray.direction, distance, layerMask); }

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{ return First(Cast(origin, radius, direction, distance, layerMask), out hitInfo); }
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{ return SphereCast(ray.origin, radius, ray.direction, out hitInfo, distance, layerMask); }
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{ return Cast(origin, radius, direction, distance, layerMask).ToArray(); }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{ return SphereCastAll(ray.origin, radius, ray.direction, distance, layerMask); }

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			return Colliders(layerMask).FindAll(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}
		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
		{
			return Colliders(layerMask).Exists(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius);
		}

		// Geometry helpers. Direction d is normalized; a ray that starts inside a shape does not hit it.
		internal static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, bool insideHits, out float t, out Vector3 n)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			n = Vector3.zero; t = 0f;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				if (t2 < tmax) tmax = t2;
			}
			if (tmin > tmax || tmax < 0f) return false;
			if (tmin <= 0f || axis < 0) { t = 0f; return insideHits; }
			t = tmin;
			n[axis] = d[axis] > 0f ? -1f : 1f;
			return true;
		}
		internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
		{
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d), cc = oc.sqrMagnitude - r * r, h = b * b - cc;
			t = 0f;
			if (cc <= 0f || h < 0f) return false;
			t = -b - (float)Math.Sqrt(h);
			return t >= 0f;
		}
		internal static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float l = ab.sqrMagnitude;
			return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
		}
		internal static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t, out Vector3 n)
		{
			t = float.PositiveInfinity; n = Vector3.zero;
			if ((ClosestOnSegment(o, a, b) - o).sqrMagnitude <= r * r) return false;
			Vector3 ba = b - a, oa = o - a;
			float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
			float qa = baba - bard * bard;
			if (baba > 1e-12f && qa > 1e-9f)
			{
				float qb = baba * Vector3.Dot(d, oa) - baoa * bard, qc = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba;
				float h = qb * qb - qa * qc;
				if (h >= 0f)
				{
					float tc = (-qb - (float)Math.Sqrt(h)) / qa, y = baoa + tc * bard;
					if (tc >= 0f && y > 0f && y < baba) t = tc;
				}
			}
			float ts;
			if (RaySphere(o, d, a, r, out ts) && ts < t) t = ts;
			if (RaySphere(o, d, b, r, out ts) && ts < t) t = ts;
			if (float.IsPositiveInfinity(t)) return false;
			Vector3 p = o + d * t;
			n = (p - ClosestOnSegment(p, a, b)).normalized;
			return true;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal bool Live { get { return !destroyed && enabled && owner != null && owner.activeInHierarchy; } }
		public Bounds bounds { get { return WorldBounds(); } }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			float t; Vector3 n;
			hitInfo = new RaycastHit();
			if (!Live || !Cast(ray.origin, ray.direction, 0f, out t, out n) || t > distance) return false;
			hitInfo = new RaycastHit { distance = t, normal = n, point = ray.GetPoint(t), m_Collider = this };
			return true;
		}

		// The shape in world space: a ray (d normalized) against the shape grown by `grow`, the point
		// of the shape nearest to p (p itself when inside), and the world bounds.
		internal virtual bool Cast(Vector3 o, Vector3 d, float grow, out float t, out Vector3 n) { t = 0f; n = Vector3.zero; return false; }
		internal virtual Vector3 ClosestPoint(Vector3 p) { return transform.position; }
		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		// Box helpers in the box's own frame (rotation and scale honoured). A box grown by a sphere's
		// radius is the union of three boxes, each grown along one axis, and capsules on its 12 edges.
		void BoxFrame(Vector3 center, Vector3 size, out Vector3 c, out Quaternion rot, out Vector3 h)
		{
			Vector3 s = transform.lossyScale;
			c = transform.TransformPoint(center);
			rot = transform.rotation;
			h = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
		}
		internal bool BoxCast(Vector3 center, Vector3 size, Vector3 o, Vector3 d, float grow, out float t, out Vector3 n)
		{
			Vector3 c, h; Quaternion rot;
			BoxFrame(center, size, out c, out rot, out h);
			Quaternion inv = Quaternion.Inverse(rot);
			Vector3 lo = inv * (o - c), ld = inv * d, ln = Vector3.zero;
			t = float.PositiveInfinity; n = Vector3.zero;
			if ((Vector3.Min(Vector3.Max(lo, -h), h) - lo).sqrMagnitude <= grow * grow) return false;
			float ti; Vector3 ni;
			for (int i = 0; i < (grow > 0f ? 3 : 1); i++)
			{
				Vector3 e = h;
				e[i] += grow;
				if (Physics.RayBox(lo, ld, -e, e, false, out ti, out ni) && ti < t) { t = ti; ln = ni; }
			}
			if (grow > 0f)
				for (int i = 0; i < 3; i++)
					for (int k = 0; k < 4; k++)
					{
						Vector3 a = h;
						a[(i + 1) % 3] *= (k & 1) == 0 ? 1f : -1f;
						a[(i + 2) % 3] *= (k & 2) == 0 ? 1f : -1f;
						Vector3 b = a;
						b[i] = -h[i];
						if (Physics.RayCapsule(lo, ld, a, b, grow, out ti, out ni) && ti < t) { t = ti; ln = ni; }
					}
			if (float.IsPositiveInfinity(t)) return false;
			n = rot * ln;
			return true;
		}
		internal Vector3 BoxClosest(Vector3 center, Vector3 size, Vector3 p)
		{
			Vector3 c, h; Quaternion rot;
			BoxFrame(center, size, out c, out rot, out h);
			Vector3 lp = Quaternion.Inverse(rot) * (p - c), q = Vector3.Min(Vector3.Max(lp, -h), h);
			return q == lp ? p : c + rot * q;
		}
		internal Bounds BoxBounds(Vector3 center, Vector3 size)
		{
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 h = size * 0.5f, e = Vector3.zero;
			for (int r = 0; r < 3; r++) e[r] = Math.Abs(m[r, 0] * h.x) + Math.Abs(m[r, 1] * h.y) + Math.Abs(m[r, 2] * h.z);
			return new Bounds(m.MultiplyPoint3x4(center), e * 2f);
		}
		// Capsule helpers: segment a-b in world space with radius r.
		internal static bool CapsuleCast(Vector3 a, Vector3 b, float r, Vector3 o, Vector3 d, float grow, out float t, out Vector3 n)
		{ return Physics.RayCapsule(o, d, a, b, r + grow, out t, out n); }
		internal static Vector3 CapsuleClosest(Vector3 a, Vector3 b, float r, Vector3 p)
		{
			Vector3 q = Physics.ClosestOnSegment(p, a, b), v = p - q;
			return v.magnitude <= r ? p : q + v.normalized * r;
		}
		internal static Bounds CapsuleBounds(Vector3 a, Vector3 b, float r)
		{
			Bounds bo = new Bounds();
			bo.SetMinMax(Vector3.Min(a, b) - Vector3.one * r, Vector3.Max(a, b) + Vector3.one * r);
			return bo;
		}
		internal static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override bool Cast(Vector3 o, Vector3 d, float grow, out float t, out Vector3 n) { return BoxCast(center, size, o, d, grow, out t, out n); }
		internal override Vector3 ClosestPoint(Vector3 p) { return BoxClosest(center, size, p); }
		internal override Bounds WorldBounds() { return BoxBounds(center, size); }
	}

	// Taken as the box of its mesh's bounds.
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		Bounds Local { get { return sharedMesh != null ? sharedMesh.bounds : new Bounds(); } }
		internal override bool Cast(Vector3 o, Vector3 d, float grow, out float t, out Vector3 n) { return BoxCast(Local.center, Local.size, o, d, grow, out t, out n); }
		internal override Vector3 ClosestPoint(Vector3 p) { return BoxClosest(Local.center, Local.size, p); }
		internal override Bounds WorldBounds() { return BoxBounds(Local.center, Local.size); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		Vector3 C { get { return transform.TransformPoint(center); } }
		float R { get { Vector3 s = transform.lossyScale; return radius * Math.Max(MaxAbs(s.x, s.y), Math.Abs(s.z)); } }
		internal override bool Cast(Vector3 o, Vector3 d, float grow, out float t, out Vector3 n)
		{
			Vector3 c = C;
			float r = R + grow;
			n = Vector3.zero;
			if (!Physics.RaySphere(o, d, c, r, out t)) return false;
			n = (o + d * t - c).normalized;
			return true;
		}
		internal override Vector3 ClosestPoint(Vector3 p) { return CapsuleClosest(C, C, R, p); }
		internal override Bounds WorldBounds() { return new Bounds(C, Vector3.one * (2f * R)); }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		void Segment(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = transform.lossyScale, axis = Vector3.zero;
			axis[direction] = 1f;
			r = radius * MaxAbs(s[(direction + 1) % 3], s[(direction + 2) % 3]);
			float half = Math.Max(0f, height * Math.Abs(s[direction]) * 0.5f - r);
			Vector3 c = transform.TransformPoint(center), w = transform.rotation * axis * half;
			a = c - w; b = c + w;
		}
		internal override bool Cast(Vector3 o, Vector3 d, float grow, out float t, out Vector3 n) { Vector3 a, b; float r; Segment(out a, out b, out r); return CapsuleCast(a, b, r, o, d, grow, out t, out n); }
		internal override Vector3 ClosestPoint(Vector3 p) { Vector3 a, b; float r; Segment(out a, out b, out r); return CapsuleClosest(a, b, r, p); }
		internal override Bounds WorldBounds() { Vector3 a, b; float r; Segment(out a, out b, out r); return CapsuleBounds(a, b, r); }
	}

	// An upright capsule that Move() slides through the world; it raises OnTriggerEnter/Stay/Exit on
	// itself and on the trigger colliders it enters, stays in and leaves.
	public class CharacterController : Collider
	{
		const float Skin = 0.005f;
		public Vector3 center = Vector3.zero;
		/// <summary>
		/// Move never reads slopeLimit or minMoveDistance. Unity's controller stops on slopes
		/// steeper than slopeLimit and skips moves shorter than minMoveDistance.
		/// </summary>
		public float radius = 0.5f, height = 2f, slopeLimit = 45f, stepOffset = 0.3f, skinWidth = 0.08f, minMoveDistance = 0f;
		public bool detectCollisions = true;
		CollisionFlags flags;
		Vector3 lastVelocity;
		readonly Dictionary<Collider, int> inside = new Dictionary<Collider, int>();

		public bool isGrounded { get { return (flags & CollisionFlags.Below) != 0; } }
		public Vector3 velocity { get { return lastVelocity; } }

		// a: bottom sphere centre, b: top sphere centre.
		void Segment(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
			r = radius * MaxAbs(s.x, s.z);
			float half = Math.Max(0f, height * Math.Abs(s.y) * 0.5f - r);
			a = c - Vector3.up * half; b = c + Vector3.up * half;
		}
		internal override bool Cast(Vector3 o, Vector3 d, float grow, out float t, out Vector3 n) { Vector3 a, b; float r; Segment(out a, out b, out r); return CapsuleCast(a, b, r, o, d, grow, out t, out n); }
		internal override Vector3 ClosestPoint(Vector3 p) { Vector3 a, b; float r; Segment(out a, out b, out r); return CapsuleClosest(a, b, r, p); }
		internal override Bounds WorldBounds() { Vector3 a, b; float r; Segment(out a, out b, out r); return CapsuleBounds(a, b, r); }

		bool Blocks(Collider c)
		{
			if (c == this || c.isTrigger || c.transform.IsChildOf(transform)) return false;
			if (c is CharacterController cc && !cc.detectCollisions) return false;
			return !Physics.GetIgnoreLayerCollision(gameObject.layer, c.gameObject.layer);
		}
		Vector3 hitNormal;
		// Nearest solid collider along a sphere sweep from s; hitNormal is its normal there.
		float Sweep(List<Collider> solids, Vector3 s, float r, Vector3 dir, float dist)
		{
			float best = float.PositiveInfinity, t; Vector3 n;
			foreach (Collider c in solids)
				if (c.Cast(s, dir, r, out t, out n) && t <= dist && t < best) { best = t; hitNormal = n; }
			return best;
		}
		static List<Vector3> Samples(Vector3 a, Vector3 b, float r)
		{
			var list = new List<Vector3>();
			int k = Math.Min(8, (int)Math.Ceiling((b - a).magnitude / Math.Max(r, 0.01f)));
			for (int i = 0; i <= k; i++) list.Add(k == 0 ? a : Vector3.Lerp(a, b, i / (float)k));
			return list;
		}

		/// <summary>
		/// Unlike Unity, which calls OnControllerColliderHit for each collider that Move touches,
		/// this stub sends no message for solid contacts. Only trigger messages go out, through
		/// UpdateTriggers.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			flags = CollisionFlags.None;
			if (!Live) return flags;
			Vector3 a, b; float r;
			Segment(out a, out b, out r);
			Bounds reach = CapsuleBounds(a, b, r);
			reach.Encapsulate(CapsuleBounds(a + motion, b + motion, r));
			reach.Expand(stepOffset + 2f * Skin);
			List<Collider> solids = Physics.Colliders(Physics.AllLayers).FindAll(c => Blocks(c) && c.WorldBounds().Intersects(reach));
			Vector3 start = transform.position, delta = Vector3.zero;
			Vector3 h = new Vector3(motion.x, 0f, motion.z);
			float hl = h.magnitude, lift = Math.Min(stepOffset * Math.Abs(transform.lossyScale.y), (b - a).y);
			if (hl > 0f)
			{
				// The part of the move that a contact stops slides on along it (once), as in Unity.
				for (int pass = 0; pass < 2 && hl > 0f; pass++)
				{
					Vector3 dir = h / hl, normal = Vector3.zero;
					float best = hl;
					foreach (Vector3 s in Samples(a + delta + Vector3.up * lift, b + delta, r))
					{
						float t = Sweep(solids, s, r, dir, hl + Skin) - Skin;
						if (t < best) { best = t; normal = new Vector3(hitNormal.x, 0f, hitNormal.z).normalized; }
					}
					if (best < hl) { flags |= CollisionFlags.Sides; best = Math.Max(0f, best); }
					delta += dir * best;
					h = (hl - best) * (dir - normal * Vector3.Dot(dir, normal));
					hl = h.magnitude;
				}
				// Climb a step no higher than stepOffset.
				float up = Sweep(solids, a + delta + Vector3.up * lift, r, Vector3.down, lift);
				if (motion.y <= 0f && lift > 0f && up < lift) delta.y += lift - up + Skin;
			}
			if (motion.y != 0f)
			{
				Vector3 dir = motion.y < 0f ? Vector3.down : Vector3.up;
				float dist = Math.Abs(motion.y), t = Sweep(solids, (motion.y < 0f ? a : b) + delta, r, dir, dist + Skin);
				if (t <= dist + Skin)
				{
					flags |= motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above;
					dist = Math.Max(0f, t - Skin);
				}
				delta += dir * dist;
			}
			transform.position = start + delta;
			lastVelocity = Time.deltaTime > 0f ? delta / Time.deltaTime : Vector3.zero;
			UpdateTriggers(false);
			return flags;
		}

		protected internal override void EngineTick(float dt) { UpdateTriggers(true); }

		void UpdateTriggers(bool tick)
		{
			var now = new List<Collider>();
			if (Live)
			{
				Vector3 a, b; float r;
				Segment(out a, out b, out r);
				List<Vector3> samples = Samples(a, b, r);
				Bounds reach = CapsuleBounds(a, b, r);
				foreach (Collider c in Physics.Colliders(Physics.AllLayers))
				{
					if (!c.isTrigger || c.transform.IsChildOf(transform) || Physics.GetIgnoreLayerCollision(gameObject.layer, c.gameObject.layer)) continue;
					if (!c.WorldBounds().Intersects(reach)) continue;
					if (samples.Exists(s => (c.ClosestPoint(s) - s).sqrMagnitude <= r * r)) now.Add(c);
				}
			}
			int frame = Time.frameCount;
			foreach (Collider c in now)
			{
				int entered;
				if (!inside.TryGetValue(c, out entered)) { inside[c] = frame; Send("OnTriggerEnter", c); }
				else if (tick && entered != frame) Send("OnTriggerStay", c);
			}
			foreach (Collider c in new List<Collider>(inside.Keys))
			{
				if (now.Contains(c)) continue;
				inside.Remove(c);
				if (c.Live && Live) Send("OnTriggerExit", c);
			}
		}
		void Send(string message, Collider other)
		{
			if (destroyed || other.destroyed) return;
			gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			if (!other.destroyed) other.gameObject.SendMessage(message, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Only holds values: nothing in this stub integrates velocity or angularVelocity or applies
	/// gravity or drag. Unity's physics step moves a non-kinematic Rigidbody by them.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool isKinematic, useGravity = true, freezeRotation, detectCollisions = true;
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>
		/// Velocity changes at once here, with Force and Acceleration scaled by Time.deltaTime.
		/// Unity stores the force and applies it in the next physics step, using the fixed
		/// timestep.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.deltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
	}
}
