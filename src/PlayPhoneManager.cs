/*
 * Singleton component whose only method, Start, does nothing.
 */
using UnityEngine;

public class PlayPhoneManager : SingletonScript<PlayPhoneManager>
{
	void Start()
	{
	}
}
