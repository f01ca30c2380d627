// Stand-in for UnityEngine.UI's Toggle: an on/off switch on a screen-space overlay canvas, so its
// position is its centre in screen pixels and `size` its width and height. A click on it (a finger
// down and up on it) flips isOn, as the event system's click does; nothing is drawn.
namespace UnityEngine.UI
{
	public class Toggle : MonoBehaviour
	{
		public bool isOn = true;
		public Vector2 size = new Vector2(160f, 30f);
		bool pressed;

		bool Under(Vector3 point)
		{
			return Mathf.Abs(point.x - transform.position.x) <= size.x / 2f && Mathf.Abs(point.y - transform.position.y) <= size.y / 2f;
		}

		void Update()
		{
			if (Input.GetMouseButtonDown(0)) pressed = Under(Input.mousePosition);
			else if (Input.GetMouseButtonUp(0) && pressed)
			{
				pressed = false;
				if (Under(Input.mousePosition)) isOn = !isOn;
			}
		}
	}
}
