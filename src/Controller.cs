/*
 * A singleton controller interface in which every query reports false, and pauseEvent is a static
 * hook that nothing in this class raises.
 */
using UnityEngine;

public class Controller : SingletonScript<Controller> 
{
    /// <summary>
    /// Being static, pauseEvent is shared across all instances and scenes.
    /// </summary>
    public static System.Action pauseEvent;

    public bool Connected
    {
        get
        {
            return false;
        }
			
    }

    public bool IsExtended
    {
        get
        {
            return false;
		}
    }

    public bool GetButton(string name)
    {
        return false;
    }
}
