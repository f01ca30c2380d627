using UnityEngine;

/// <summary>
/// Base of the one-per-scene managers: i is the instance, set in Awake or found in the scene the
/// first time it is asked for, so a subclass with its own Awake still gets one.
/// </summary>
public class SingletonScript<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T i
	{
		get
		{
			// A destroyed instance compares equal to null, so a new scene's manager is found again.
			if(instance == null)
				instance = FindObjectOfType(typeof(T)) as T;
			return instance;
		}
	}

	public static bool Exists()
	{
		return i != null;
	}

	protected void Awake()
	{
		instance = this as T;
	}

	public virtual void OnLevelWasLoaded()
	{
	}
}
