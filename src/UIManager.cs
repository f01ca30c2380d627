/*
 * Singleton with no behavior that holds the inspector-assigned UI sound clips for clicks, back,
 * dialogs, title widgets, the store and gas caps.
 */
using UnityEngine;

public class UIManager : SingletonScript<UIManager>
{
	public AudioClip clickClip;
	public AudioClip altClickClip;
	public AudioClip backClip;

	public AudioClip dialogShowClip;
	public AudioClip dialogCancelClip;

	public AudioClip titleWidgetsShowClip;

	public AudioClip storeShowClip;
	public AudioClip gasCapsClickClip;
}
