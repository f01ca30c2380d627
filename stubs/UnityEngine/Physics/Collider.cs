// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider, CapsuleCollider and PhysicMaterial:
// every collider is a world-space axis-aligned box built from its shape and its transform (scaled,
// rotated, then made axis-aligned); Physics steps and raycasts against these boxes.
namespace UnityEngine;

public class PhysicMaterial : Object
{
	public PhysicMaterial() { }
	public PhysicMaterial(string name) { this.name = name; }
}

public class Collider : Component
{
	public bool enabled = true;
	public bool isTrigger;
	public PhysicMaterial sharedMaterial;
	bool ownMaterial;

	// Reading material gives this collider its own copy, as Unity does.
	public PhysicMaterial material
	{
		get
		{
			if (!ownMaterial || sharedMaterial == null)
			{
				var m = sharedMaterial == null ? new PhysicMaterial("Default") : (PhysicMaterial)sharedMaterial.CloneRaw();
				m.name = (sharedMaterial == null ? "Default" : sharedMaterial.name) + " (Instance)";
				sharedMaterial = m;
				ownMaterial = true;
			}
			return sharedMaterial;
		}
		set { sharedMaterial = value; ownMaterial = value != null; }
	}

	// The nearest Rigidbody on this object or above it.
	public Rigidbody attachedRigidbody
	{
		get
		{
			for (Transform t = transform; t != null; t = t.parent)
				foreach (var c in t.gameObject.components)
					if (c is Rigidbody rb && !rb.destroyed) return rb;
			return null;
		}
	}

	// Empty for a disabled or inactive collider, as in Unity.
	public Bounds bounds { get { return enabled && gameObject.activeInHierarchy ? WorldBounds() : default(Bounds); } }

	internal virtual Bounds WorldBounds()
	{
		LocalBox(out Vector3 center, out Vector3 size);
		Transform t = transform;
		Vector3 s = t.lossyScale;
		Quaternion r = t.rotation;
		Vector3 e = Vector3.Scale(size, s) * 0.5f, ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
		var ext = new Vector3(
			Mathf.Abs(ax.x * e.x) + Mathf.Abs(ay.x * e.y) + Mathf.Abs(az.x * e.z),
			Mathf.Abs(ax.y * e.x) + Mathf.Abs(ay.y * e.y) + Mathf.Abs(az.y * e.z),
			Mathf.Abs(ax.z * e.x) + Mathf.Abs(ay.z * e.y) + Mathf.Abs(az.z * e.z));
		return new Bounds(t.position + r * Vector3.Scale(center, s), ext * 2f);
	}
	internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.one; }
	// A freshly added primitive collider fits the object's renderer, as Unity fits it to the mesh.
	internal virtual void Fit(Vector3 center, Vector3 size) { }

	internal override void OnAddedInternal()
	{
		Physics.Add(this);
		var r = GetComponent<Renderer>();
		if (r == null) return;
		Bounds b = r.bounds;
		Vector3 size = transform.InverseTransformVector(b.size);
		size = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
		if (size.sqrMagnitude > 0f) Fit(transform.InverseTransformPoint(b.center), size);
	}
	internal override void OnCloned() { ownMaterial = false; Physics.Add(this); }
	protected internal override void OnDestroyInternal() { Physics.Remove(this); }
}

public class BoxCollider : Collider
{
	public Vector3 center;
	public Vector3 size = Vector3.one;
	internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
	internal override void Fit(Vector3 c, Vector3 s) { center = c; size = s; }
}

public class SphereCollider : Collider
{
	public Vector3 center;
	public float radius = 0.5f;
	internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = Vector3.one * radius * 2f; }
	internal override void Fit(Vector3 c, Vector3 s) { center = c; radius = Mathf.Max(s.x, Mathf.Max(s.y, s.z)) * 0.5f; }
	internal override Bounds WorldBounds()
	{
		Vector3 s = transform.lossyScale;
		float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2f);
	}
}

public class CapsuleCollider : Collider
{
	public Vector3 center;
	public float radius = 0.5f, height = 2f;
	public int direction = 1;
	internal override void LocalBox(out Vector3 c, out Vector3 s)
	{
		c = center;
		s = Vector3.one * radius * 2f;
		s[direction] = Mathf.Max(height, radius * 2f);
	}
}
