/*
 * Animates a UIText counting toward a target number, shown with group separators and followed by
 * endText. SetAmount sets speed to the remaining gap per second, so each count takes about one
 * second; LateUpdate steps the shown value.
 */
using UnityEngine;

public class UICountingText : MonoBehaviour
{
	public UIText text;
	public string endText = string.Empty;

	private int targetAmount;
	private float visibleAmount;

	private float speed = 800;

	void LateUpdate()
	{
		if (visibleAmount != targetAmount)
		{
			// A zero target snaps straight to zero.
			if (targetAmount == 0)
				visibleAmount = 0;
			if (speed > 0)
			{
				visibleAmount = Mathf.MoveTowards(visibleAmount, targetAmount, Time.deltaTime * speed);
			}
			else
			{
				visibleAmount = targetAmount;
			}
			text.Text = ((int)visibleAmount).ToString("n0") + endText;
		}
	}


	public void SetAmount(int amount, bool immediately = false)
	{
		targetAmount = amount;
		// Showing 200 with target 1000 gives speed 800, so the gap closes in one second.
		speed = Mathf.Abs(targetAmount - visibleAmount) / 1.0f;
		if (immediately)
		{
			visibleAmount = amount;
			text.Text = ((int)visibleAmount).ToString("n0") + endText;
		}
	}

	public int TargetAmount { get { return targetAmount; } }
}
