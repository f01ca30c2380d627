using UnityEngine;

/// <summary>
/// Rocks the object back and forth about one local axis, up to maxAngle degrees each way; speed 1
/// makes one full sway about every 6.3 seconds. The rest rotation comes back when it is removed.
/// </summary>
public class SwayRotation : MonoBehaviour
{
	public float speed = 1;
	public float maxAngle = 5;
	public Axis axis = Axis.ZAxis;

	Quaternion startRotation;
	float timer;

	void OnEnable()
	{
		startRotation = transform.localRotation;
		timer = 0;
	}

	void OnDisable()
	{
		transform.localRotation = startRotation;
	}

	void Update()
	{
		Vector3 around = axis == Axis.XAxis ? Vector3.right : (axis == Axis.YAxis ? Vector3.up : Vector3.forward);
		transform.localRotation = startRotation * Quaternion.AngleAxis(Mathf.Sin(timer * speed) * maxAngle, around);

		// Runs on unscaled time, as the store's other effects do.
		timer += Time.deltaTime / Time.timeScale;
	}
}
