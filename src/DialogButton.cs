using UnityEngine;

public class DialogButton : UIButton
{
	public UIText text;
	private Renderer textRenderer;
	public Color downColor = new Color(0.7f, 0.7f, 0.7f, 1);
	public Color upColor = Color.white;

	void OnEnable ()
	{
		// The dialog must be this button or one of its ancestors, or the lookup fails with a null
		// reference.
		target = Utilityx.GetComponentUpwardsFrom<Dialog>(gameObject).gameObject;
		// Presses always go to the owning Dialog's ButtonPressed, overriding inspector settings.
		messageName = "ButtonPressed";
		
		if(text)
			textRenderer = text.GetComponent<Renderer>();
	}
	
	/// <summary>
	/// The text tint is set here because UIButton's colour setting does not reach it.
	/// </summary>
	public override void InputDown()
	{
		// Necessary since the font doesn't use a material
		if(textRenderer)
			textRenderer.material.color = downColor;
		
		base.InputDown();
	}
	
	public override void InputUp(bool finished)
	{
		// Necessary since the font doesn't use a material
		if(textRenderer)
			textRenderer.material.color = upColor;
		
		base.InputUp(finished);
	}
}
