// Stand-in for the UnityEngine.SocialPlatforms namespace, which a script imports without using a
// member of it; the leaderboards the game reaches are the Play Game Services plug-in's.
namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { Today, Week, AllTime }
}
