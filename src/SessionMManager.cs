/*
 * Singleton whose two static counters both return -1 without querying anything.
 */
using UnityEngine;

public class SessionMManager : SingletonScript<SessionMManager>
{
	
	public static int UnclaimedSessionCount() {
		return -1;
	}
	
	public static int AchievementsAwarded() {
		return -1;
	}
	
}
