/*
 * A singleton overlay that shows a message by enabling its background and text renderers and hides
 * it by disabling them; Awake hides it at the start. SetText changes the message without changing
 * visibility.
 */
using UnityEngine;

public class ConnectingUI : SingletonScript<ConnectingUI> {
	public Renderer background;
	public UIText text;
	
	Renderer backgroundRend;
	Renderer textRend;
	bool visible;
	
	void Awake(){
		backgroundRend = background.GetComponent<Renderer>();
		textRend = text.GetComponent<Renderer>();
		Hide();
	}
	
	public void Show(string txt){
		text.Text = txt;
		
		backgroundRend.enabled = true;
		textRend.enabled = true;
		visible = true;
	}
	
	public void SetText(string txt){
		text.Text = txt;
	}
	
	public void Hide(){
		backgroundRend.enabled = false;
		textRend.enabled = false;
		visible = false;
	}
}
