/*
 * Declares three placement choices, numbered 0 to 2 in declaration order.
 */
using UnityEngine;


namespace Prime31
{
	public enum GPGToastPlacement
	{
		Top = 0,
		Bottom = 1,
		Center = 2
	}
}
