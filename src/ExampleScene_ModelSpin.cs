using UnityEngine;

/// <summary>
/// Spins the model from one-finger drags and lets the spin coast to a stop.
/// </summary>
public class ExampleScene_ModelSpin : MonoBehaviour
{
	public float rotationRate = .2f;
	
	private Vector2 lastTouchPos;
	private int staticTouchCount;
	private float rotationSpeedX;
	private float rotationSpeedY;
	private float rotationDampening = .95f;
	private bool touchSpinActive;
	
	// Use this for initialization
	void Start () {
	}
	
	int counter=0; // used in debugging mouse clicks to make sure we have control of the hit counter
	
	// Update is called once per frame
	void Update ()
	{
		runTouches();
	}

	void runTouches()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		
		// Input only counts when the pointer ray hits this object's own collider.
		if (Physics.Raycast(ray, out hit) && (hit.collider == gameObject.GetComponent<Collider>()))
		{
			if(Input.touchCount == 1)
			{
				Touch touch = Input.touches[0];
				
				touchSpinActive = true;
				if (touch.phase == TouchPhase.Moved)
				{	
					// accelerate the rate of rotation if the user is moving the finger - further rotation will be natural
					staticTouchCount = 0;
					// Speed is the finger movement since the last sample scaled by rotationRate,
					// e.g. 10 px at 0.2 gives 2 degrees per frame.
					rotationSpeedX = (touch.position.x - lastTouchPos.x)*rotationRate;
					rotationSpeedY = (touch.position.y - lastTouchPos.y)*rotationRate;
					lastTouchPos.x = touch.position.x;
					lastTouchPos.y = touch.position.y;
				}
				// initial touch down - we don't know which direction we want to go yet
				else if (touch.phase == TouchPhase.Began)
				{
					lastTouchPos.x = touch.position.x;
					lastTouchPos.y = touch.position.y;
				}
				// if we're not doing any of the above, it means our finger is not moving at all, so stop the rotation
				else if (touch.phase == TouchPhase.Stationary)
				{
					// after a few frames of a Stationary Touch, we know that we should stop the rotation
					staticTouchCount++;
					// Needs two stationary frames in a row before the spin stops.
					if(staticTouchCount > 1)
					{
						touchSpinActive = false;
					}
				}
				else if (touch.phase == TouchPhase.Ended)
				{
					// additional way to end the rotation - in case our Stationary counter hasn't hit its threshold
					if(staticTouchCount > 0)
					{
						staticTouchCount = 0;
						touchSpinActive = false;
					}
				}
			}
		}
		
		// rotate the game object itself
		if(touchSpinActive)
		{
			// A vertical drag tilts about the world x axis and a horizontal drag turns about y.
			transform.Rotate(-rotationSpeedY,rotationSpeedX,0,Space.World);
			
			// make the spin slow down due to a dampening effect
			rotationSpeedX *= rotationDampening;
			// Each frame keeps 95% of the speed, so the spin fades out over time.
			rotationSpeedY *= rotationDampening;
			
			// check to see if our spin is slow enough to definitively stop it
			if (rotationSpeedX*rotationSpeedX < 0.05 && rotationSpeedY*rotationSpeedY < 0.05)
			{
				touchSpinActive = false;
			}
		}
	}
	
	/// <summary>
	/// Update never calls this; only runTouches is used.
	/// </summary>
	void runMouse()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		
		if (Physics.Raycast(ray, out hit) && (hit.collider == gameObject.GetComponent<Collider>()) && Input.GetMouseButton(0))
		{
			Debug.Log ("HIT" + counter);
			counter++;
			
			transform.Rotate(Input.GetAxis("Mouse X")*500*Time.deltaTime, Input.GetAxis("Mouse Y")*500*Time.deltaTime, 0,Space.Self);
		}
	}
}
