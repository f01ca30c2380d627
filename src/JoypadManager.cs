/*
 * Stands in for joypad input: it hides its icon on Awake and reports no device, no stick movement
 * and no button presses.
 */
using UnityEngine;

public class JoypadManager : SingletonScript<JoypadManager>
{
    public GameObject icon;

    void Awake() {
        icon.GetComponent<Renderer>().enabled = false;
    }

    public static bool IsActive() {
        return false;
    }

    public static Vector2 AnalogInput() {
        return Vector2.zero;
    }

    public static bool ButtonDown(int button) {
        return false;
    }
}
