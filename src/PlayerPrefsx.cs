using UnityEngine;
using System;

/// <summary>
/// Wrappers over PlayerPrefs; the plain and Simple variants store the same way.
/// </summary>
public class PlayerPrefsx
{
	public static int GetInt(string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static int GetIntSimple(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetIntSimple(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static string GetStringSimple(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetStringSimple(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	/// <summary>
	/// The array is kept as one comma separated string; a missing key gives an empty array.
	/// </summary>
	public static int[] GetIntArray(string key)
	{
		string s = PlayerPrefs.GetString(key, string.Empty);
		if(s.Length == 0)
			return new int[0];
		return Array.ConvertAll(s.Split(','), Utilityx.ParseInt);
	}

	public static void SetIntArray(string key, int[] values)
	{
		PlayerPrefs.SetString(key, string.Join(",", values));
	}
}
