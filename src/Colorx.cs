/*
 * Turns a six-digit hex colour string into an opaque Color, two hex digits per channel divided by
 * 255.
 */
using UnityEngine;
using System.Globalization;

public class Colorx
{
	/// <summary>
	/// "RRGGBB", e.g. "C2C2C2"; alpha is 1.
	/// </summary>
	public static Color Hex(string hex)
	{
		return new Color(Channel(hex, 0), Channel(hex, 2), Channel(hex, 4), 1f);
	}

	static float Channel(string hex, int start)
	{
		return int.Parse(hex.Substring(start, 2), NumberStyles.HexNumber) / 255f;
	}
}
