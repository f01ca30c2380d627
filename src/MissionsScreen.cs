/*
 * Declares a screen that adds nothing to UIScreen and takes all its behaviour from it.
 */
using UnityEngine;

public class MissionsScreen : UIScreen {
}
