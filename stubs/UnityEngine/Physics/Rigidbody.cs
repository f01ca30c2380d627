// Stand-in for UnityEngine's Rigidbody and RigidbodyConstraints: plain integration of velocity and
// forces each fixed step (gravity, drag, constraints, Unity's angular velocity cap); kinematic bodies
// stay where their transform puts them.
using System;

namespace UnityEngine;

[Flags]
public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

public class Rigidbody : Component
{
	public Vector3 velocity, angularVelocity;
	public float mass = 1f, drag, angularDrag = 0.05f;
	public bool useGravity = true, isKinematic, detectCollisions = true;
	public RigidbodyConstraints constraints;
	Vector3 force, torque, lastPosition;
	bool tracked;
	internal Vector3 kinematicVelocity;
	const float MaxAngularVelocity = 7f;

	public void AddForce(Vector3 f) { if (!isKinematic) force += f; }
	public void AddTorque(Vector3 t) { if (!isKinematic) torque += t; }
	public void MovePosition(Vector3 position) { transform.position = position; }
	public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

	internal bool Frozen(int axis) { return ((int)constraints & (2 << axis)) != 0; }
	internal float InverseMass(int axis) { return isKinematic || (axis >= 0 && Frozen(axis)) ? 0f : 1f / Mathf.Max(mass, 1e-7f); }

	// One fixed step from the world pose the body had when the step began (forces act for dt).
	internal void Integrate(float dt, Vector3 pos, Quaternion rot)
	{
		float m = Mathf.Max(mass, 1e-7f);
		Vector3 v = velocity + (force / m + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
		Vector3 w = angularVelocity;
		if (torque.sqrMagnitude > 0f) w += torque / Inertia(m) * dt;
		v *= Mathf.Clamp01(1f - drag * dt);
		w *= Mathf.Clamp01(1f - angularDrag * dt);
		w = Vector3.ClampMagnitude(w, MaxAngularVelocity);
		for (int i = 0; i < 3; i++)
		{
			if (Frozen(i)) v[i] = 0f;
			if (((int)constraints & (16 << i)) != 0) w[i] = 0f;
		}
		velocity = v;
		angularVelocity = w;
		force = torque = Vector3.zero;
		tracked = false;
		transform.position = pos + v * dt;
		transform.rotation = w.sqrMagnitude > 0f ? Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * rot : rot;
	}
	// A kinematic body's velocity, as contacts see it, is how far its transform went in the last step.
	internal void Track(float dt)
	{
		Vector3 p = transform.position;
		kinematicVelocity = tracked ? (p - lastPosition) / dt : Vector3.zero;
		lastPosition = p;
		tracked = true;
		force = torque = Vector3.zero;
	}

	// A scalar moment of inertia: that of the box around this body's colliders (a unit cube without any).
	float Inertia(float m)
	{
		Bounds b = default(Bounds);
		bool any = false;
		foreach (var c in GetComponentsInChildren<Collider>())
			if (c.enabled && c.attachedRigidbody == this)
			{
				if (any) b.Encapsulate(c.WorldBounds()); else b = c.WorldBounds();
				any = true;
			}
		return m * Mathf.Max(any ? b.extents.sqrMagnitude * 2f / 9f : 1f / 6f, 1e-4f);
	}

	internal override void OnAddedInternal() { Physics.Add(this); }
	internal override void OnCloned() { tracked = false; Physics.Add(this); }
	protected internal override void OnDestroyInternal() { Physics.Remove(this); }
}
