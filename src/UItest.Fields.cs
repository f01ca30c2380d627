/*
 * Workshop hands UItest both toggles, each off, and the MK2 and MK3 objects.
 */
using UnityEngine;
using UnityEngine.UI;
public partial class UItest
{
	public Toggle toggleMK2;
	public Toggle toggleMK3;
	public GameObject objMK2;
	public GameObject objMK3;
}
