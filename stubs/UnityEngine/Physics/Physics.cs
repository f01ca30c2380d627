// Stand-in for UnityEngine's Physics, RaycastHit, Collision and ContactPoint. Each fixed step it
// integrates the rigidbodies, finds touching collider boxes (at least one side with a rigidbody,
// layers and IgnoreCollision respected), pushes dynamic bodies out of solid contacts and sends
// OnCollision/OnTrigger Enter, Stay and Exit to both sides. Raycasts hit the nearest box.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine;

public struct RaycastHit
{
	public Vector3 point { get; set; }
	public Vector3 normal { get; set; }
	public float distance { get; set; }
	public Collider collider { get; internal set; }
	public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	public Transform transform { get { var rb = rigidbody; return rb != null ? rb.transform : collider != null ? collider.transform : null; } }
}

public struct ContactPoint
{
	internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
	{
		this.point = point; this.normal = normal; this.thisCollider = thisCollider; this.otherCollider = otherCollider;
	}
	public Vector3 point { get; }
	public Vector3 normal { get; }
	public Collider thisCollider { get; }
	public Collider otherCollider { get; }
}

// What a receiver learns about the other side: its collider, its rigidbody (null when static) and
// the object hit (the rigidbody's object, else the collider's).
public class Collision
{
	/// <summary>
	/// Carries exactly one contact, at the middle of the two boxes' overlap, with the normal of
	/// their least-penetration axis. Unity's contacts come from the colliders' real shapes and may
	/// number more than one.
	/// </summary>
	internal Collision(Collider other, Rigidbody body, Vector3 relativeVelocity, ContactPoint contact)
	{
		collider = other; rigidbody = body; this.relativeVelocity = relativeVelocity; contacts = new[] { contact };
	}
	public Collider collider { get; }
	public Rigidbody rigidbody { get; }
	public Vector3 relativeVelocity { get; }
	public ContactPoint[] contacts { get; }
	public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
	public Transform transform { get { return gameObject.transform; } }
}

public static class Physics
{
	public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;
	public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
	public static int solverIterationCount = 6;
	/// <summary>
	/// Friction is this one constant for every solid contact, and no collider's material is read,
	/// so PhysicMaterial friction and bounciness change nothing. Unity combines the two colliders'
	/// material values.
	/// </summary>
	const float Slop = 1e-3f, Friction = 0.6f; // contact tolerance; Unity's default dynamic friction

	sealed class Shape { public Collider c; public Rigidbody rb; public Bounds b; }
	sealed class Contact { public Shape a, b; public bool trigger; public Vector3 relative; }

	static readonly List<Collider> colliders = new List<Collider>();
	static readonly List<Rigidbody> bodies = new List<Rigidbody>();
	static readonly int[] layerIgnore = new int[32];
	static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
	static Dictionary<(int, int), Contact> touching = new Dictionary<(int, int), Contact>();

	static Physics() { Runtime.ResetHooks += Reset; Runtime.FixedStep += Step; }
	static void Reset()
	{
		colliders.Clear(); bodies.Clear(); ignored.Clear(); touching.Clear();
		Runtime.FixedStep += Step;
	}
	internal static void Add(Collider c) { colliders.Add(c); }
	internal static void Add(Rigidbody b) { bodies.Add(b); }
	internal static void Remove(Collider c) { colliders.Remove(c); }
	internal static void Remove(Rigidbody b) { bodies.Remove(b); }

	static (int, int) Key(Collider a, Collider b)
	{
		int x = a.GetInstanceID(), y = b.GetInstanceID();
		return x < y ? (x, y) : (y, x);
	}
	public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
	{
		if (ignore) ignored.Add(Key(collider1, collider2)); else ignored.Remove(Key(collider1, collider2));
	}
	// The project's layer collision matrix.
	public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
	{
		if (ignore) { layerIgnore[layer1] |= 1 << layer2; layerIgnore[layer2] |= 1 << layer1; }
		else { layerIgnore[layer1] &= ~(1 << layer2); layerIgnore[layer2] &= ~(1 << layer1); }
	}

	public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
	/// <summary>
	/// Each collider's world axis-aligned box is tested rather than its shape, so a sphere, capsule
	/// or rotated box is hit on a face of that box, unlike Unity, which hits the collider's actual
	/// surface.
	/// </summary>
	public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
	{
		hitInfo = default(RaycastHit);
		float best = maxDistance;
		bool found = false;
		foreach (var c in colliders)
		{
			if (c.destroyed || !c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
			if (!Enter(c.WorldBounds(), ray, out float t, out Vector3 n) || t > best) continue;
			best = t;
			found = true;
			hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = c };
		}
		return found;
	}

	// Where the ray enters the box and the face's normal; a ray starting inside hits nothing, as in Unity.
	static bool Enter(Bounds b, Ray ray, out float distance, out Vector3 normal)
	{
		distance = 0f; normal = Vector3.zero;
		float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
		int axis = -1;
		Vector3 lo = b.min, hi = b.max, o = ray.origin, d = ray.direction;
		for (int i = 0; i < 3; i++)
		{
			if (Mathf.Abs(d[i]) < 1e-12f)
			{
				if (o[i] < lo[i] || o[i] > hi[i]) return false;
				continue;
			}
			float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
			if (t1 > t2) (t1, t2) = (t2, t1);
			if (t1 > tEnter) { tEnter = t1; axis = i; }
			tExit = Mathf.Min(tExit, t2);
		}
		if (axis < 0 || tEnter > tExit || tEnter < 0f) return false;
		distance = tEnter;
		normal[axis] = d[axis] > 0f ? -1f : 1f;
		return true;
	}

	static int Depth(Component c) { int n = 0; for (Transform t = c.transform.parent; t != null; t = t.parent) n++; return n; }
	static Vector3 Velocity(Rigidbody rb) { return rb == null ? Vector3.zero : rb.isKinematic ? rb.kinematicVelocity : rb.velocity; }
	static bool Dynamic(Rigidbody rb) { return rb != null && !rb.isKinematic; }

	static bool Eligible(Collider a, Rigidbody ra, Collider b, Rigidbody rb)
	{
		if (!Object.Alive(a) || !Object.Alive(b) || !a.enabled || !b.enabled || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) return false;
		if (ra == null && rb == null || ReferenceEquals(ra, rb)) return false;
		if ((ra != null && !ra.detectCollisions) || (rb != null && !rb.detectCollisions)) return false;
		if ((layerIgnore[a.gameObject.layer] & (1 << b.gameObject.layer)) != 0 || ignored.Contains(Key(a, b))) return false;
		return a.isTrigger || b.isTrigger || Dynamic(ra) || Dynamic(rb);
	}

	static bool Touch(Bounds a, Bounds b)
	{
		Vector3 alo = a.min, ahi = a.max, blo = b.min, bhi = b.max;
		for (int i = 0; i < 3; i++) if (alo[i] > bhi[i] + Slop || blo[i] > ahi[i] + Slop) return false;
		return true;
	}

	// Least-penetration axis of two boxes; normal points from b towards a.
	static float Penetration(Bounds a, Bounds b, out int axis, out Vector3 normal)
	{
		float best = float.PositiveInfinity;
		axis = 0;
		Vector3 alo = a.min, ahi = a.max, blo = b.min, bhi = b.max;
		for (int i = 0; i < 3; i++)
		{
			float p = Mathf.Min(ahi[i] - blo[i], bhi[i] - alo[i]);
			if (p < best) { best = p; axis = i; }
		}
		normal = Vector3.zero;
		normal[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
		return best;
	}

	/// <summary>
	/// Contacts come from overlapping world boxes, and each is resolved once in a single pass,
	/// whereas Unity's solver works on the true shapes over several iterations.
	/// </summary>
	static void Step(float dt)
	{
		var moving = bodies.Where(b => !b.destroyed && b.gameObject.activeInHierarchy).OrderBy(Depth).ToList();
		foreach (var b in moving) if (b.isKinematic) b.Track(dt);
		moving.RemoveAll(b => b.isKinematic);
		// Every body steps from its pose at the start, so a parent's move doesn't carry a dynamic child.
		var poses = moving.Select(b => (b.transform.position, b.transform.rotation)).ToList();
		for (int i = 0; i < moving.Count; i++) moving[i].Integrate(dt, poses[i].Item1, poses[i].Item2);

		var withBody = new List<Shape>();
		var still = new List<Shape>();
		foreach (var c in colliders)
		{
			if (c.destroyed || !c.enabled || !c.gameObject.activeInHierarchy) continue;
			var s = new Shape { c = c, rb = c.attachedRigidbody, b = c.WorldBounds() };
			(s.rb != null ? withBody : still).Add(s);
		}
		var now = new Dictionary<(int, int), Contact>();
		for (int i = 0; i < withBody.Count; i++)
		{
			for (int j = i + 1; j < withBody.Count; j++) Test(withBody[i], withBody[j], now);
			foreach (var s in still) Test(withBody[i], s, now);
		}
		Resolve(now.Values);

		var old = touching;
		touching = now;
		foreach (var pair in now) Send(pair.Value, (pair.Value.trigger ? "OnTrigger" : "OnCollision") + (old.ContainsKey(pair.Key) ? "Stay" : "Enter"));
		foreach (var pair in old)
		{
			Contact k = pair.Value;
			if (now.ContainsKey(pair.Key) || !Eligible(k.a.c, k.a.c.attachedRigidbody, k.b.c, k.b.c.attachedRigidbody)) continue;
			k.relative = Velocity(k.a.rb) - Velocity(k.b.rb);
			Send(k, k.trigger ? "OnTriggerExit" : "OnCollisionExit");
		}
	}

	static void Test(Shape a, Shape b, Dictionary<(int, int), Contact> now)
	{
		if (!Eligible(a.c, a.rb, b.c, b.rb) || !Touch(a.b, b.b)) return;
		now[Key(a.c, b.c)] = new Contact { a = a, b = b, trigger = a.c.isTrigger || b.c.isTrigger, relative = Velocity(a.rb) - Velocity(b.rb) };
	}

	// Pushes dynamic bodies out along the axis of least penetration, stops their approach and rubs
	// off some sliding speed; a frozen axis can't be pushed along.
	static void Resolve(IEnumerable<Contact> contacts)
	{
		var moved = new Dictionary<Rigidbody, Vector3>();
		Vector3 Offset(Rigidbody rb) { return rb != null && moved.TryGetValue(rb, out var d) ? d : Vector3.zero; }
		foreach (var k in contacts)
		{
			if (k.trigger) continue;
			Rigidbody ra = k.a.rb, rb = k.b.rb;
			Bounds ba = k.a.b, bb = k.b.b;
			ba.center += Offset(ra);
			bb.center += Offset(rb);
			float pen = Penetration(ba, bb, out int axis, out Vector3 n);
			float wa = ra != null ? ra.InverseMass(axis) : 0f, wb = rb != null ? rb.InverseMass(axis) : 0f;
			if (pen <= 0f || wa + wb <= 0f) continue;
			if (wa > 0f) moved[ra] = Offset(ra) + n * (pen * wa / (wa + wb));
			if (wb > 0f) moved[rb] = Offset(rb) - n * (pen * wb / (wa + wb));
			Vector3 rel = Velocity(ra) - Velocity(rb);
			float vn = Vector3.Dot(rel, n);
			if (vn >= 0f) continue;
			float j = -vn / (wa + wb);
			if (wa > 0f) ra.velocity += n * (j * wa);
			if (wb > 0f) rb.velocity -= n * (j * wb);
			Vector3 vt = rel - n * vn;
			float ta = ra != null ? ra.InverseMass(-1) : 0f, tb = rb != null ? rb.InverseMass(-1) : 0f, vtm = vt.magnitude;
			if (vtm < 1e-6f || ta + tb <= 0f) continue;
			float jt = Mathf.Min(vtm / (ta + tb), Friction * j);
			if (ta > 0f) ra.velocity -= vt / vtm * (jt * ta);
			if (tb > 0f) rb.velocity += vt / vtm * (jt * tb);
		}
		foreach (var pair in moved) pair.Key.transform.position += pair.Value;
	}

	static void Send(Contact k, string message)
	{
		Bounds ba = k.a.b, bb = k.b.b;
		Penetration(ba, bb, out _, out Vector3 n);
		Vector3 point = (Vector3.Max(ba.min, bb.min) + Vector3.Min(ba.max, bb.max)) * 0.5f;
		Deliver(k.a, message, k.trigger ? k.b.c : (object)new Collision(k.b.c, k.b.rb, k.relative, new ContactPoint(point, n, k.a.c, k.b.c)));
		Deliver(k.b, message, k.trigger ? k.a.c : (object)new Collision(k.a.c, k.a.rb, -k.relative, new ContactPoint(point, -n, k.b.c, k.a.c)));
	}

	// To the collider's object, and to its rigidbody's object when that is another one.
	static void Deliver(Shape s, string message, object arg)
	{
		GameObject g = s.c.gameObject;
		if (Object.Alive(g)) g.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		if (Object.Alive(s.rb) && s.rb.gameObject != g && Object.Alive(s.rb.gameObject)) s.rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}
}
