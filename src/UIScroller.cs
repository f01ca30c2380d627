/*
 * Declares a component with no behaviour of its own.
 */
using UnityEngine;

public class UIScroller : MonoBehaviour
{

}
