/*
 * Declares two queue modes with the explicit values 0 and 1.
 */
using UnityEngine;


namespace Prime31
{
	public enum TTSQueueMode
	{
		Flush = 0,
		Add = 1
	}
}
