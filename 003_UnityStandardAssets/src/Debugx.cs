using UnityEngine;

public class Debugx : MonoBehaviour {


    /// <summary>
    /// Discards every message.
    /// </summary>
    public static void Log(string s)
    {
        if (System.Environment.GetEnvironmentVariable("DEBUGX") == "1") UnityEngine.Debug.Log("[dbg] " + s);
    }
}
