using UnityEngine;

/// <summary>
/// Plain MonoBehaviour base; Script.Instantiate is Object.Instantiate.
/// </summary>
public class Script : MonoBehaviour
{
}
