/*
 * Singleton component with no fields or behavior.
 */
using UnityEngine;

public class GreeManager : SingletonScript<GreeManager>
{
	
}
