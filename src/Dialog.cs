/*
 * Shows a modal dialog. While it is enabled, it marks the dialog manager as visible and turns on
 * the game camera's input blocker. On start it reveals every child renderer and button, plays the
 * show clip and slides itself into place. Child DialogButtons send ButtonPressed back to it, and
 * SetEvent maps each button's object name to the target and message that a press should trigger.
 * Close destroys the whole object, and Unity then runs OnDisable, which lifts the input block.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Dialog : MonoBehaviour
{
	public class ButtonEvent
	{
		public GameObject target;
		public string messageName;
		public ButtonEvent(GameObject t, string m)
		{
			target = t;
			messageName = m;
		}
	}
	
	public UIText titleText;
	public UIText bodyText;
	public UIText[] buttonText;
	private Dictionary<string, ButtonEvent> buttonEventsDict;
	
	void OnEnable()
	{
		// The table is created here rather than at declaration, so SetEvent only works once the
		// dialog has been enabled. Each later re-enable starts with an empty table.
		buttonEventsDict = new Dictionary<string, ButtonEvent>();
		DialogManager.visible = true;
		GameCamera.i.inputBlocker.enabled = true;
	}
	
	void OnDisable()
	{
		DialogManager.visible = false;
		// OnDisable also runs while objects are being destroyed, so the camera singleton is tested
		// before its blocker is touched.
		if(GameCamera.i)
			GameCamera.i.inputBlocker.enabled = false;
	}

	void Start()
	{
		Show();
	}
    
	public virtual void Show()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		UIButton[] buttons = GetComponentsInChildren<UIButton>();
		
		foreach(var r in renderers)
			r.enabled = true;
		
		foreach(var b in buttons)
			b.Show();
			
		AudioManager.i.PlayClip(UIManager.i.dialogShowClip, 1, 1);
		StartCoroutine(SlideInTransform(transform, 0.5f, Vector3.up * 4));
	}

	public void Close()
	{
		Destroy(gameObject);
	}
	
	public void SetEvent(string buttonName, GameObject target, string messageName)
	{
		// A second call for the same button name replaces the earlier entry.
		buttonEventsDict[buttonName] = new ButtonEvent(target, messageName);
	}
	
	void ButtonPressed(UIButton button)
	{
		string name = button.gameObject.name;
		// The dialog itself is passed as the message argument, so the receiver can call Close on
		// it.
		if(buttonEventsDict.ContainsKey(name))
			buttonEventsDict[name].target.SendMessage(buttonEventsDict[name].messageName, this);
		else
			Debug.Log("No event setup for button: " + name);
	}
	
	IEnumerator SlideInTransform(Transform t, float length, Vector3 startOffset)
	{
		float timer = 0;
		AnimationCurve slideInCurve = DialogManager.i.slideInCurve;
		Vector3 startPosition = t.localPosition;
		Vector3 targetPos = startPosition + startOffset;
		float targetRot = UnityEngine.Random.Range(-2.0f, 2.0f);
		while(timer < length)
		{
			// The curve moves the dialog from the offset position back to its resting one. For
			// example, with Vector3.up * 4 it starts 4 units above and settles at its original
			// localPosition. A random z tilt of up to two degrees either way grows along the same
			// curve.
			Vector3 newPos = Vector3.Lerp(targetPos, startPosition, slideInCurve.Evaluate(timer/length));
			t.localPosition = newPos;
			t.localRotation = Quaternion.Euler(0,180, Mathf.Lerp(0, targetRot, slideInCurve.Evaluate(timer/length)));
			// Unscaled time keeps the slide at real-time speed when the game is slowed or paused.
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
	}
}
