/*
 * Opens a dialog whose buttons lead to external store pages and a social profile, plus a cancel
 * button that closes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoreGamesDialog : Dialog {
	
	public AnimationCurve bounceCurve;
	
	
	//default
	public override void Show() {
		base.Show();
		
		// Each button, found by name, is bound to a method of this object named by a string, so
		// renaming a handler is not caught by the compiler.
		SetEvent( "Button 1", base.gameObject, "Game1Pressed" );
		SetEvent( "Button 2", base.gameObject, "Game2Pressed" );
		SetEvent( "Button Rate Us", base.gameObject, "RateUsPressed" );
		SetEvent( "Button Tweet Us", base.gameObject, "TwitterPressed" );
		
		SetEvent( "Cancel Button", base.gameObject, "CloseDialogEvent" );
	}
	
	/// <summary>
	/// Hides t, waits the delay, shows it, then raises it by up to 0.2 units following bounceCurve.
	/// Dividing by timeScale makes the timer run at real-time speed, so at a timeScale of 0.5 the
	/// bounce still lasts length seconds.
	/// </summary>
	IEnumerator FadeTransform( float delay, float length, Transform t ) {
		float timer = 0.0f;
		Vector3 startPosition = t.localPosition;
		Utilityx.SetVisibility( t, false );
		
		yield return new WaitForSeconds( delay );
		
		Utilityx.SetVisibility( t, true );
		
		while( timer < length ) {
			t.localPosition = new Vector3( startPosition.x, startPosition.y + bounceCurve.Evaluate( timer / length ) * 0.2f, startPosition.z );
			timer += Time.deltaTime / Time.timeScale;
			yield return null;	
		}
	}
	
	public void BounceItem( int index ) {
	}
	
	void Game1Pressed() {
		Application.OpenURL( "https://play.google.com/store/apps/details?id=com.lansazo.jamcity" );
	}
	
	void Game2Pressed() {
		Application.OpenURL( "https://play.google.com/store/apps/details?id=com.lansazo.basketballlegends" );
	}
	
	void RateUsPressed() {
		Application.OpenURL( "https://play.google.com/store/apps/details?id=com.lansazo.highwayrider" );
	}
	
	void TwitterPressed() {
		Application.OpenURL( "http://twitter.com/lansazoapps" );
	}
	
	/// <summary>
	/// Plays the cancel sound before closing the dialog passed in.
	/// </summary>
	void CloseDialogEvent( Dialog dialog ) {
		SingletonScript<AudioManager>.i.PlayClip( SingletonScript<UIManager>.i.dialogCancelClip, 1.0f, 1.0f );
		dialog.Close();	
	}
}
