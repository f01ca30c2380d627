/*
 * Log accepts a message and does nothing with it, so calls to it produce no output.
 */
using UnityEngine;

public class Debugx : MonoBehaviour {


    public static void Log(string s)
    {
    }
}
