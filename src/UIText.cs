/*
 * Wraps a TextMesh so that text changes are buffered and written at most once per frame, in
 * LateUpdate, and only when the value changed.
 */
using UnityEngine;

public class UIText : MonoBehaviour
{
	private TextMesh textMesh;
    private string text;
    private bool textDirty = true;

    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            if(value != text)
            {
                text = value;
                textDirty = true;
            }
        }
    }

	void Start ()
	{
		// The TextMesh is fetched in Start, but Text set earlier still appears, because the dirty
		// flag waits for the first LateUpdate.
		textMesh = GetComponent(typeof(TextMesh)) as TextMesh;
	}

    void LateUpdate()
    {
        if(textDirty)
        {
		    textMesh.text = text;
            textDirty = false;
        }
    }

	public void Show()
	{
		GetComponent<Renderer>().enabled = true;
	}
	
	public void Hide()
	{
		GetComponent<Renderer>().enabled = false;
	}
}
