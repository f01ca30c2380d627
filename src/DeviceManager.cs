/*
 * A singleton that on Awake keeps the screen from sleeping, requests 60 frames per second and
 * survives scene loads. Its device checks return false whatever the simulate flags are set to, and
 * OSVersion logs and returns the platform's operating-system string.
 */
using UnityEngine;

public class DeviceManager : SingletonScript<DeviceManager> 
{
    public bool simulateIPad;
    public bool simulateJailbroken;

	// Use this for initialization
    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        // DontDestroyOnLoad keeps this object alive across scene loads.
        DontDestroyOnLoad(this);
    }

    public bool IsiPad()
    {
        return false;
        
    }

    public bool IsJailbroken()
    {
        return false;
    }

    public string OSVersion()
    {
        Debug.Log(SystemInfo.operatingSystem);
        return SystemInfo.operatingSystem;
    }
}
