/*
 * A singleton that holds a TextMesh reference and a time-left count and has no behaviour of its
 * own.
 */
using UnityEngine;

public class ClockUI : SingletonScript<ClockUI> {
	public TextMesh textMesh;
	
	int timeLeft;
}
