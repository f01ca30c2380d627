/*
 * Drives the highway picker screen. Showing it marks the current highway, hides locks on unlocked
 * icons and slides the icons in. Pressing an icon switches the current highway right away, even a
 * locked one, and for a locked one opens a buy dialog. Buying spends caps and unlocks the highway.
 * Cancelling, or failing to afford it, calls HighwayManager.Revert and moves the checkmark back to
 * whatever CurrentHighway then is.
 */
using UnityEngine;
using System.Collections;

public class SelectHighwayScreen : UIScreen {

	public Transform checkmarkTransform;
	/// <summary>
	/// Index i must correspond to highway id 1000 + i. That mapping is used by UpdateCheckmark,
	/// UpdateHighwayLocks and the icon name parsing.
	/// </summary>
	public Transform[] iconTransforms;
	public UIText textMesh;

	/// <summary>
	/// The checkmark's local position captured in Awake, reapplied under each icon so it sits in
	/// the same spot relative to every one.
	/// </summary>
	Vector3 checkmarkOffset;

	private static SelectHighwayScreen s_Instance = null;

	/// <summary>
	/// Returns the instance registered in OnEnable, falling back to a scene search when none is
	/// registered. It may return null.
	/// </summary>
	public static SelectHighwayScreen i {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(SelectHighwayScreen)) as SelectHighwayScreen;
				if (s_Instance == null) {
					Debug.Log("Error: There needs to be exactly one TeamMatchScreen in the scene.");
				}
			}
			return s_Instance;
		}
	}

	public override void OnDisable() {
		s_Instance = null;
	}

	public override void OnEnable() {
		s_Instance = this;
	}

	public override void Awake() {
		base.Awake();
		checkmarkOffset = checkmarkTransform.localPosition;
	}

	public override void Show() {
		base.Show();
		// Highway ids start at 1000, so subtracting 1000 gives the icon index.
		UpdateCheckmark(SingletonScript<HighwayManager>.i.CurrentHighway - 1000);
		UpdateHighwayLocks();
		textMesh.Text = SingletonScript<HighwayManager>.i.CurrentHighwayPrefab.displayName;
		StartCoroutine(SlideInHelper());
	}

	IEnumerator SlideInHelper() {
		SlideIn.SlideInChildren(iconTransforms[0].parent, 0.6f, new Vector3(0.0f, -3.0f, 0.0f), 0.16f);
		yield return null;
	}

	void IconPressed(UIButton button) {

		string iconName = button.name.ToString();
		// Only the last character of the button name is parsed, as a 1-based digit. A button named
		// "Icon 3" gives hwNum 2 and hwId 1002.
		int hwNum = int.Parse(iconName.Substring(iconName.Length - 1, 1)) - 1;
		int hwId = 1000 + hwNum;

		// Switching before any unlock check lets a locked highway be previewed. Cancel or a failed
		// purchase undoes it through Revert.
		if (hwId != SingletonScript<HighwayManager>.i.CurrentHighway) {
			SingletonScript<HighwayManager>.i.SetHighway(hwId);
		}

		// Read after SetHighway, so it is the cost of the highway just pressed.
		int cost = SingletonScript<HighwayManager>.i.CurrentHighwayPrefab.cost;

		textMesh.Text = SingletonScript<HighwayManager>.i.CurrentHighwayPrefab.displayName;

		UpdateCheckmark(hwNum);

		SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.clickClip, 1.0f, 1.0f);

		bool isUnlocked = SingletonScript<HighwayManager>.i.IsUnlocked(hwId);
		if (!isUnlocked) {
			ShowDialog(SingletonScript<HighwayManager>.i.CurrentHighwayPrefab.displayName, cost);
		}

	}

	void ShowDialog(string hwName, int cost) {
		// "n0" formats the cost with group separators and no decimals; under an en-US culture
		// 12500 shows as "12,500".
		Dialog dialog = DialogManager.ShowTwoButtonDialog("Buy Highway", "Would you like to unlock " + hwName +
		" for " + cost.ToString("n0") + " Gas Caps?", "Buy Highway", "No Thanks");
		// The strings must match the method names below, so renaming either method means updating
		// these strings.
		dialog.SetEvent("Button 1", this.gameObject, "BuyHighwayDialogEvent");
		dialog.SetEvent("Cancel Button", this.gameObject, "CloseDialogEvent");
	}

	void BuyHighwayDialogEvent(Dialog dialog) {
		// Affordability, spending and unlocking all use CurrentHighwayPrefab, which IconPressed
		// just set to the pressed highway.
		if (SingletonScript<HighwayManager>.i.CanAfford(SingletonScript<HighwayManager>.i.CurrentHighwayPrefab)) {

			SingletonScript<CharacterManager>.i.SpendCaps(SingletonScript<HighwayManager>.i.CurrentHighwayPrefab.cost);

			SingletonScript<HighwayManager>.i.UnlockHighway(SingletonScript<HighwayManager>.i.CurrentHighwayPrefab.id);
			SingletonScript<HighwayManager>.i.SetHighway(
				SingletonScript<HighwayManager>.i.CurrentHighwayPrefab.id);
			UpdateHighwayLocks();
			SingletonScript<Store>.i.buyCrumb.Play();
			dialog.Close();
		} else {
			// Reverts the preview first, then offers the gas caps purchase.
			CloseDialogEvent(dialog);
			SingletonScript<Store>.i.ShowBuyGasCapsDialog();
		}
	}

	void CloseDialogEvent(Dialog dialog) {
		SingletonScript<HighwayManager>.i.Revert();
		UpdateCheckmark(SingletonScript<HighwayManager>.i.CurrentHighway - 1000);
		dialog.Close();
	}

	void UpdateCheckmark(int index) {
		checkmarkTransform.GetComponent<Renderer>().enabled = true;
		checkmarkTransform.parent = iconTransforms[index];
		checkmarkTransform.transform.localPosition = checkmarkOffset;

		for (int i = 0; i < iconTransforms.Length; i++) {
			if (i == index) {
				// The selected icon gets full saturation and every other icon gets zero, so only
				// one icon appears in color.
				iconTransforms[i].GetComponent<Renderer>().material.SetFloat("_Saturation", 1.0f);
			} else {
				iconTransforms[i].GetComponent<Renderer>().material.SetFloat("_Saturation", 0.0f);
			}
		}
	}

	/// <summary>
	/// Only hides locks and never re-shows them, and icons without a "Lock" child are skipped.
	/// </summary>
	void UpdateHighwayLocks() {
		for (int i = 0; i < iconTransforms.Length; i++) {
			Transform lock_ = iconTransforms[i].Find("Lock");
			if (lock_ != null && SingletonScript<HighwayManager>.i.IsUnlocked(1000 + i)) {
				lock_.GetComponent<Renderer>().enabled = false;
			}
		}	
	}

}
