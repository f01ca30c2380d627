/// <summary>
/// Hands achievements on to Play Game Services. The callers report totals as a percentage, not
/// steps, so only a completed achievement (100 percent or more) is sent, as an unlock.
/// </summary>
public class AchievementManager
{
	public static void ReportAchievement(string id, float percent)
	{
		if (percent < 100)
			return;
		#if UNITY_ANDROID
		Prime31.PlayGameServices.unlockAchievement(id, true);
		#endif
	}
}
