public class Stringx
{
	/// <summary>
	/// Cuts s to at most maxLength characters.
	/// </summary>
	public static string LimitString(string s, int maxLength)
	{
		return s.Length <= maxLength ? s : s.Substring(0, maxLength);
	}
}
