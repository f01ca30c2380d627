/*
 * Starts Play Game Services authentication through Prime31 when its button is pressed.
 */
using UnityEngine;

public class SignInToOpenKitButton : MonoBehaviour {

	void ButtonPressed(){
		Prime31.PlayGameServices.authenticate();
	}
}
