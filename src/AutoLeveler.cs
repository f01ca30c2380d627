/*
 * An empty component that is marked to run in edit mode and adds no behaviour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoLeveler : MonoBehaviour
{

}
