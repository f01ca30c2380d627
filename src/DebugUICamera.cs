using UnityEngine;

/// <summary>
/// Has no behaviour; Update is empty.
/// </summary>
public class DebugUICamera : MonoBehaviour {

    void Update() {
    }
}
