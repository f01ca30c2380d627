/*
 * Drives the in-game store screen: browsing character categories plus a boost-tank page,
 * previewing and unlocking riders, changing their skins, and buying boosts and gas caps through
 * dialogs. Show resets the view to category 0 through SetCategory, which swaps the icon set and
 * calls UpdateIcons and UpdateCheckmark to restyle icons, buttons and the checkmark.
 * selectedObjectID holds the previewed rider, which may be locked, while the CharacterManager
 * singleton holds the committed one. Dialog buttons are wired to handler methods on this object by
 * name, and LateUpdate polls the gas cap and boost totals so the counters follow every purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Store : SingletonScript<Store> {

	/// <summary>
	/// Reparented under whichever player icon shows the committed character; its original local
	/// position and scale are cached in Awake.
	/// </summary>
	public Transform checkmarkTransform;
	public Transform[] playerIconTransforms;
	public Transform[] boostIconTransforms;
	public Dialog buyGasCapsDialogPrefab;
	/// <summary>
	/// Instance created by ShowBuyGasCapsDialog and reused by the BoughtGasCaps handlers to bounce
	/// an item and close the dialog.
	/// </summary>
	private BuyGasCapsDialog buyGasCapsDialog;
	
	UIScreen screen;
	public bool Visible
	{
		get
		{
			return visible;
		}
	}
	/// <summary>
	/// Captured once in Awake so every reparent restores the same offset and every animation
	/// returns to the same scale.
	/// </summary>
	Vector3 checkmarkOffset, checkmarkStartScale;
	
	public UIText groupText;
	public Transform tapToCustomizeTransform;
	public UIButton unlockNowButton;	
	public Transform unlockCostTransform;	
	
	public UICountingText gasCapsText;
	public UICountingText boostTanksText;
	
	public UIText unlockCostText;
	
	public Transform boostsCountUITransform;
	public UIButton tauntButton;
	public UIButton[] customizeButtons;
	public Texture2D noIconTexture;
	
	public AudioCrumb unlockCrumb, buyCrumb;
	public AudioClip iconStopClip;
	
	public GameObject unlockEffectPrefab;
	
	/// <summary>
	/// Id of the character being previewed; it can differ from CharacterManager.SelectedCharacterID
	/// while a locked rider is shown. In the boost view, IsSelectedItem compares it directly
	/// against icon indices.
	/// </summary>
	int selectedObjectID;
	/// <summary>
	/// Index into CategoryName's list; the value equal to characterDict's key count is the boost
	/// page.
	/// </summary>
	int currentCategoryNum;
	string currentCategoryName;
	Dictionary<string, List<Character>> characterDict;
	bool viewingBoosts;
	
	/// <summary>
	/// Last totals pushed to the counters; LateUpdate compares them with the managers' values so it
	/// only calls SetAmount when something changed.
	/// </summary>
	int gasCapsTextCount, boostTanksTextCount;
	float gasCapsButtonYStartPos;
	/// <summary>
	/// Time.timeSinceLevelLoad of the last taunt from a customize button; SetCharacter resets it to
	/// 0 so the next press can taunt at once.
	/// </summary>
	float lastTauntTime;
	bool visible;
	
	private void Awake()
	{
		screen = GetComponent<UIScreen>();
		checkmarkOffset = checkmarkTransform.localPosition;
		checkmarkStartScale = checkmarkTransform.localScale;
	}
	
	void Start () {
		
		// Everything that indexes by category depends on this dictionary, so Start must run before
		// SetCategory or CategoryName are used.
		characterDict = SingletonScript<CharacterManager>.i.GetCharacterCategoryDict();
		
		currentCategoryNum = 0;
		currentCategoryName = CategoryName(0);
		
		viewingBoosts = false;
		
		gasCapsTextCount = SingletonScript<CharacterManager>.i.GasCaps;
		// Start passes true here, while LateUpdate passes false on later changes to get the
		// counting animation.
		gasCapsText.SetAmount(gasCapsTextCount, true);
		boostTanksTextCount = SingletonScript<BoostManager>.i.Boosts;
		boostTanksText.SetAmount(boostTanksTextCount, true);
		
	}
	
	/// <summary>
	/// Builds the dictionary's keys in enumeration order and appends a boost page label as the
	/// final entry. With two character categories the array has three entries, and n = 2 gives the
	/// boost label; any n past the last index throws.
	/// </summary>
	string CategoryName(int n)
	{
		string[] names = new string[characterDict.Count + 1];
		characterDict.Keys.CopyTo(names, 0);
		names[names.Length-1] = "- Boost Tanks -";
		return names[n];
	}
	
	public void Show()
	{
		screen.Show();
		SingletonScript<AdManager>.i.CacheRewardedVideo();
		
		// Starts the preview on the rider already shown on the title screen before the category is
		// set, so SetCategory's lock check sees the right id.
		selectedObjectID = SingletonScript<TitleManager>.i.TitleMotorcycle.characterID;
		SetCategory(0);
		UpdateIcons(true);
		StartCoroutine(SlideInHelper());
		visible = true;
		
		tauntButton.Show();
		
		SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.storeShowClip, 1f, 1f);
	}
	
	/// <summary>
	/// Starts the slide-in on the player icons' parent and yields a single frame; it does no other
	/// work.
	/// </summary>
	IEnumerator SlideInHelper()
	{
		SlideIn.SlideInChildren(playerIconTransforms[0].parent, 1.3f, new Vector3(0, -4f, 0), 0.16f);
		yield return null;
	}
	
	private void SetCategory(int cat)
	{
		
		currentCategoryNum = cat;
		currentCategoryName = CategoryName(cat);
		
		// The boost page has index equal to the key count, one past the last real category.
		viewingBoosts = (currentCategoryNum == characterDict.Keys.Count);
		
		foreach (Transform t in playerIconTransforms)
		{
			Utilityx.SetVisibility(t, !viewingBoosts);
		}
		foreach (Transform t in boostIconTransforms)
		{
			Utilityx.SetVisibility(t, viewingBoosts);
		}
		
		// A locked rider previewed in another category is dropped when the category changes, and
		// the committed rider is restored instead.
		if (!SingletonScript<CharacterManager>.i.CharacterIsUnlocked(selectedObjectID))
		{
			SetCharacter(SingletonScript<CharacterManager>.i.SelectedCharacterID);
		}
		
		// Reset the icons
		for (int i=0; i<playerIconTransforms.Length; ++i)
		{
			Pulse pulse = playerIconTransforms[i].GetComponent<Pulse>();
			Destroy(pulse);
			
			SwayRotation rotator = playerIconTransforms[i].GetComponent<SwayRotation>();
			Destroy(rotator);
		}
		
		if (!viewingBoosts)
		{
			for (int i=0; i<playerIconTransforms.Length; ++i)
			{
				// Categories can hold fewer riders than there are icon slots; the loop below hides
				// the unused slots.
				if (i >= characterDict[currentCategoryName].Count) break;
				
				Texture2D thumb = SingletonScript<CharacterManager>.i.IconTexture(characterDict[currentCategoryName][i].id);
				
				playerIconTransforms[i].gameObject.SetActive(true);
				playerIconTransforms[i].GetComponent<UIButton>().Show();
				// Falls back to the placeholder texture when the manager returns no icon for a
				// rider.
				playerIconTransforms[i].GetComponent<Renderer>().material.mainTexture = thumb ? thumb : noIconTexture;
				
			}
			if (characterDict[currentCategoryName].Count < playerIconTransforms.Length)
			{
				for (int i=characterDict[currentCategoryName].Count; i<playerIconTransforms.Length; ++i)
				{
					playerIconTransforms[i].GetComponent<UIButton>().Hide(true);
					playerIconTransforms[i].gameObject.SetActive(false);
				}
			}
			
			for (int i=0; i<boostIconTransforms.Length; ++i)
			{
				boostIconTransforms[i].GetComponent<UIButton>().Hide(true);
				boostIconTransforms[i].gameObject.SetActive(false);
			}
			
		}

		else if (viewingBoosts)
		{
			for (int i=0; i<playerIconTransforms.Length; ++i)
			{
				playerIconTransforms[i].GetComponent<UIButton>().Hide(true);
				playerIconTransforms[i].gameObject.SetActive(false);
			}
			for (int i=0; i<boostIconTransforms.Length; ++i)
			{
				boostIconTransforms[i].gameObject.SetActive(true);
				boostIconTransforms[i].GetComponent<UIButton>().Show();
			}
		}
		
		// Passing false keeps the unlock-cost pop-in from replaying on a plain category change.
		groupText.Text = currentCategoryName.ToUpper();
		
		UpdateIcons(false);
		UpdateCheckmark(false);
		
	}
	
	private void SetCharacter(int characterID, bool forceRefresh = false)
	{
		
		// forceRefresh lets BuyCharacterDialogEvent rerun this for the id that is already
		// previewed, which would otherwise return here.
		if (selectedObjectID == characterID && !forceRefresh) return;
		
		selectedObjectID = characterID;
		
		SingletonScript<TitleManager>.i.SpawnCharacter(characterID);
		
		SingletonScript<MusicManager>.i.StopMusic();
		SingletonScript<MusicManager>.i.SetTrack(characterID);
		SingletonScript<MusicManager>.i.PlayMusic();
		
		lastTauntTime = 0;
		
		// Check checkmark behavior
		bool selectedNewCharacter = !(characterID == SingletonScript<CharacterManager>.i.SelectedCharacterID);
		
		// Its return value decides whether the committed selection moved; only when it did and the
		// rider is new does the checkmark animate and the click play.
		bool changeCharacter = SingletonScript<CharacterManager>.i.SetCharacter(selectedObjectID);
		if (selectedNewCharacter && changeCharacter) {
			UpdateCheckmark(selectedNewCharacter);
			SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.clickClip, 1f, 1f);
		}
		
		// Change the buttons around on the screen
		UpdateIcons(true);
	}
	
	/// <summary>
	/// Follows the committed character, not the preview. The renderer is hidden first and only
	/// re-enabled if that character sits in the current category, so on the boost page or in
	/// another category the checkmark stays hidden.
	/// </summary>
	void UpdateCheckmark(bool animateIn)
	{
		int characterID = SingletonScript<CharacterManager>.i.SelectedCharacterID;
		
		checkmarkTransform.GetComponent<Renderer>().enabled = false;
		if (viewingBoosts) return;
		
		for (int i=0; i<playerIconTransforms.Length; ++i)
		{
			if (i >= characterDict[currentCategoryName].Count) break;
			
			if (characterDict[currentCategoryName][i].id == characterID)
			{
				if (animateIn) {
					BerpIn berpin = checkmarkTransform.gameObject.GetComponent<BerpIn>();
					Destroy(berpin);
					// Starts at 110% of the cached scale and eases back to it in 0.2 seconds,
					// which gives the pop effect.
					checkmarkTransform.localScale = checkmarkStartScale * 1.1f;
					BerpTo.BerpToTransform(checkmarkTransform, 0.2f, checkmarkStartScale);
				}
				
				checkmarkTransform.GetComponent<Renderer>().enabled = true;
				checkmarkTransform.parent = playerIconTransforms[i];
				checkmarkTransform.localPosition = checkmarkOffset;
			}
		}
	}
	
	/// <summary>
	/// Polls each frame instead of waiting to be notified, so purchases, rewards and spending made
	/// anywhere update the counters.
	/// </summary>
	void LateUpdate()
	{
		// Number tween
		if (gasCapsTextCount != SingletonScript<CharacterManager>.i.GasCaps)
		{
			gasCapsTextCount = SingletonScript<CharacterManager>.i.GasCaps;
			gasCapsText.SetAmount(gasCapsTextCount, false);
		}
		
		if (boostTanksTextCount != SingletonScript<BoostManager>.i.Boosts)
		{
			boostTanksTextCount = SingletonScript<BoostManager>.i.Boosts;
			boostTanksText.SetAmount(boostTanksTextCount, false);
		}
		
	}
	
	/// <summary>
	/// selectionChanged only controls whether the unlock-cost pop-in animation restarts; the icon
	/// styling runs on every call.
	/// </summary>
	void UpdateIcons(bool selectionChanged)
	{
		if (SingletonScript<CharacterManager>.i.CharacterIsUnlocked(selectedObjectID))
		{
			unlockNowButton.Hide(true);
		}
		else
		{
			unlockNowButton.Show();
			if (selectionChanged) {
				// Replaces any running BerpIn so repeated selections restart the pop-in from scale
				// 0.9 instead of stacking components.
				BerpIn berpin = unlockCostTransform.gameObject.GetComponent<BerpIn>();
				Destroy(berpin);
				unlockCostTransform.localScale = Vector3.one * 0.9f;
				
				berpin = unlockCostTransform.gameObject.AddComponent<BerpIn>();
				berpin.startScale = 1.3f;
				berpin.length = 0.55f;
			}
			
			if (!viewingBoosts)
			{			
				Character character = SingletonScript<CharacterManager>.i.CharacterFromID(selectedObjectID);
				// Skipped on the boost page, where the previewed id is not used for a cost.
				unlockCostText.Text = character.cost.ToString("n0");
			}
		
		}
		// Deselect icons, select the current one
		for (int i=0; i<playerIconTransforms.Length; ++i)
		{
			Material playerMat = playerIconTransforms[i].GetComponent<Renderer>().material;
			
			Pulse pulse = playerIconTransforms[i].GetComponent<Pulse>();
			Destroy(pulse);
			
			SwayRotation rotator = playerIconTransforms[i].GetComponent<SwayRotation>();
			Destroy(rotator);
			
			if (IsSelectedItem(i))
			{
				// The selected icon is shown fully saturated and the others at 0; the boost page
				// overrides this below so all its icons look saturated.
				playerMat.SetFloat("_Saturation", 1);
				
				rotator = playerIconTransforms[i].gameObject.AddComponent<SwayRotation>();
				rotator.enabled = true;
				rotator.speed = 1f;
				rotator.maxAngle = 2f;
				rotator.axis = Axis.ZAxis;
				
				pulse = playerIconTransforms[i].gameObject.AddComponent<Pulse>();
				pulse.enabled = true;
				pulse.maxScale = 1.1f;
				pulse.length = 2;
			}
			else playerMat.SetFloat("_Saturation", 0);
			
			if (viewingBoosts)
				playerMat.SetFloat("_Saturation", 1);
			
		}
		
		// Customize buttons appear only in the first two categories and only for an unlocked
		// preview; every other case hides them.
		if (currentCategoryNum == 0 || currentCategoryNum == 1)
		{
			if (SingletonScript<CharacterManager>.i.CharacterIsUnlocked(selectedObjectID))
			{
				foreach (UIButton button in customizeButtons) button.Show();
			}
			else
			{
				foreach (UIButton button in customizeButtons) button.Hide(true);
			}
		}
		else
		{
			foreach (UIButton button in customizeButtons) button.Hide(true);
		}
		
		// Flames on the title bike are shown only while the boost page is open.
		SingletonScript<TitleManager>.i.TitleMotorcycle.SetFlames(viewingBoosts, false);
		
	}
	
	bool IsSelectedItem(int i)
	{
		if (!viewingBoosts)
		{
			if (i >= characterDict[currentCategoryName].Count) return false;
			return (characterDict[currentCategoryName][i].id == selectedObjectID);
		}
		else
		{
			return i == selectedObjectID;
		}
		
	}
	
	/// <summary>
	/// The pressed button's index comes from the last character of its name: a name ending in 3
	/// gives index 2. Only one digit is read, so slots are numbered 1 to 9.
	/// </summary>
	void IconPressed(UIButton button)
	{
		// Get what # button was pressed, should be on the end of the string...
		string buttonName = button.name.ToString();
		int buttonNum = int.Parse(buttonName.Substring(buttonName.Length-1, 1)) - 1;
		
		if (!viewingBoosts)
		{
			Character character = characterDict[currentCategoryName][buttonNum];
			
			// Pressing the icon that is already previewed does nothing.
			if (selectedObjectID == character.id) return;
	
			SetCharacter(character.id);
		}
		else
		{
			// Parallel tables by button index: index 0 gives 2 boosts for free by rewarded video,
			// 1 gives 10 for 500 caps, 2 gives 100 for 5000. Buy10BoostsDialogEvent and
			// Buy100BoostsDialogEvent spend their own hard-coded costs, so the tables and handlers
			// have to change together.
			int[] boostNums = new int[3] {2, 10, 100};
			int[] boostCosts = new int[3] {0, 500, 5000};
			int boostCount = boostNums[buttonNum];
			int boostCost = boostCosts[buttonNum];
			
			if (boostCost == 0) {
				SingletonScript<AdManager>.i.ShowRewardedVideo(finishedVideoCallback, "BoostsStoreRewardedVideo");			
			} else {
				// Affordability is checked only here, before the confirmation dialog opens.
				if (SingletonScript<CharacterManager>.i.GasCaps >= boostCost)
				{
					ShowBuyBoostsDialog(boostCount, boostCost);
				}
				else
				{
					ShowNotEnoughGasCapsDialog("boosts", boostCost);
				}
			}
		}
	}
	
	/// <summary>
	/// Grants the same 2 boosts listed at index 0 of the boost table in IconPressed.
	/// </summary>
	private void finishedVideoCallback()
	{		
		SingletonScript<BoostManager>.i.PurchaseBoosts(2, true);
	}
	
	public void Hide()
	{
		screen.Hide();
		visible = false;
		
		// Hides the cost display, which UpdateIcons does not show again by itself.
		Utilityx.SetVisibility(unlockCostTransform, false);
		
	}
	
	void TauntPressed()
	{
		if (!SingletonScript<TitleManager>.i.TitleMotorcycle.DoingTrick) SingletonScript<TitleManager>.i.TitleMotorcycle.StoreTaunt();
	}
	
	/// <summary>
	/// Unlocked riders cycle to the next bike skin; locked ones taunt instead, at most once per two
	/// seconds. With the last taunt at 10.0 s, a press at 11.5 s (1.5 s later) is ignored and one
	/// at 12.1 s taunts.
	/// </summary>
	void CustomizeBikePressed()
	{
		if (SingletonScript<CharacterManager>.i.CharacterIsUnlocked(selectedObjectID))
		{
			NextBikeSkin();
		}
		else if (Time.timeSinceLevelLoad - lastTauntTime > 2f)
		{
			SingletonScript<TitleManager>.i.TitleMotorcycle.Taunt(-1);
			lastTauntTime = Time.timeSinceLevelLoad;
		}
	}
	
	void CustomizeBikerPressed()
	{
		if (SingletonScript<CharacterManager>.i.CharacterIsUnlocked(selectedObjectID))
		{
			NextBodySkin();
		}
		else if (Time.timeSinceLevelLoad - lastTauntTime > 2f)
		{
			SingletonScript<TitleManager>.i.TitleMotorcycle.Taunt(-1);
			lastTauntTime = Time.timeSinceLevelLoad;
		}
	}

	/// <summary>
	/// Asks CharacterManager for the next body skin index of the previewed rider and applies that
	/// texture to the title biker's material.
	/// </summary>
	void NextBodySkin()
	{
		int newBodyIndex = SingletonScript<CharacterManager>.i.NextBodyTexture(selectedObjectID);
		SingletonScript<TitleManager>.i.TitleMotorcycle.BikerRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BodyTexture(selectedObjectID, newBodyIndex);
	}
	
	void NextBikeSkin()
	{
		int newBikeIndex = SingletonScript<CharacterManager>.i.NextBikeTexture(selectedObjectID);
		SingletonScript<TitleManager>.i.TitleMotorcycle.BikeRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BikeTexture(selectedObjectID, newBikeIndex);
	}
	
	/// <summary>
	/// The modulus is one more than the key count, so the boost page is in the cycle. With three
	/// categories (boost page 3), pressing from 3 gives (3 + 1) % 4 = 0.
	/// </summary>
	void NextTypePressed()
	{
		SetCategory((currentCategoryNum + 1) % (characterDict.Keys.Count + 1)); // 1 Greater for the boost category
		
		SlideIn.SlideInChildren(playerIconTransforms[0].parent, 0.3f, new Vector3(0, 0.5f, 0), 0.2f);
		SlideIn.SlideInChildren(boostIconTransforms[0].parent, 0.3f, new Vector3(0, 0.5f, 0), 0.2f);
	}
	
	void PreviousTypePressed()
	{
		SetCategory(Mathfx.Repeat(currentCategoryNum - 1, characterDict.Keys.Count + 1)); // 1 Greater for the boost category
		
		SlideIn.SlideInChildren(playerIconTransforms[0].parent, 0.3f, new Vector3(0, 0.5f, 0), 0.2f);
		SlideIn.SlideInChildren(boostIconTransforms[0].parent, 0.3f, new Vector3(0, 0.5f, 0), 0.2f);
	}
	
	/// <summary>
	/// Only ids of 1000 or more go through the unlock dialog; smaller ids skip it, yet the
	/// analytics event below is sent for every press.
	/// </summary>
	void UnlockPressed()
	{
		if (selectedObjectID >= 1000)
		{
			if (SingletonScript<CharacterManager>.i.CanAffordCharacter(selectedObjectID))
			{
				Character character = SingletonScript<CharacterManager>.i.CharacterFromID(selectedObjectID);
				Dialog dialog = DialogManager.ShowTwoButtonDialog("Get Character", "Would you like to unlock this rider for " + character.cost.ToString("n0") + " gas caps?", "Unlock Rider", "No Thanks");
				// Handlers are bound by method name, so renaming BuyCharacterDialogEvent or
				// CloseDialogEvent means updating these strings too.
				dialog.SetEvent("Button 1", gameObject, "BuyCharacterDialogEvent");
				dialog.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
			}
			else
			{
				ShowNotEnoughGasCapsDialog("characters", 0);
			}
		}
		
		// Track analytics
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps.ToString();
		dict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
		dict["Player Skin"] = SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		dict["Bike Skin"] = SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		dict["Boosts"] = SingletonScript<BoostManager>.i.Boosts.ToString();
		dict["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id.ToString();
		BAGAnalytics.TrackEvent("Unlock Now Button Press", dict);
	}
	
	/// <summary>
	/// The confirm button is wired only for counts of 10 or 100, the two paid rows in IconPressed's
	/// table.
	/// </summary>
	private void ShowBuyBoostsDialog(int boostCount, int cost) {
		Dialog dialog = DialogManager.ShowTwoButtonDialog("Get Boosts", "Would you like to get " + boostCount.ToString("n0") + " boosts for " + cost.ToString("n0") + " Gas Caps?", "Get " + boostCount.ToString("n0") + " Boosts", "No Thanks");
		if (boostCount == 10) {
			dialog.SetEvent("Button 1", gameObject, "Buy10BoostsDialogEvent");
		} else if (boostCount == 100) {
			dialog.SetEvent("Button 1", gameObject, "Buy100BoostsDialogEvent");
		}
		dialog.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
	}
	
	/// <summary>
	/// The dialog comes from a prefab each call and is stored in a field for the BoughtGasCaps
	/// handlers. Price text slots 0 to 2, Buttons 1 to 3 and BounceItem indices 0 to 2 all refer to
	/// the 1K, 10K and 100K packs in that order.
	/// </summary>
	public void ShowBuyGasCapsDialog() {
		buyGasCapsDialog = Instantiate(buyGasCapsDialogPrefab) as BuyGasCapsDialog;
        Dialog dialog = buyGasCapsDialog.gameObject.GetComponent<Dialog>();
		
		Pack capsPack1K = SingletonScript<PackManager>.i.PackFromIdentifier("1K_GAS_CAPS", true);
		Pack capsPack10K = SingletonScript<PackManager>.i.PackFromIdentifier("10K_GAS_CAPS", true);
		Pack capsPack100K = SingletonScript<PackManager>.i.PackFromIdentifier("100K_GAS_CAPS", true);
		buyGasCapsDialog.priceText[0].Text = capsPack1K.FormattedPrice;
		buyGasCapsDialog.priceText[1].Text = capsPack10K.FormattedPrice;
		buyGasCapsDialog.priceText[2].Text = capsPack100K.FormattedPrice;
		
		dialog.SetEvent("Button 1", gameObject, "PurchaseGasCaps1k");
        dialog.SetEvent("Button 2", gameObject, "PurchaseGasCaps10k");
        dialog.SetEvent("Button 3", gameObject, "PurchaseGasCaps100k");
        dialog.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
		
		// Track analytics
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps.ToString();
		dict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
		dict["Player Skin"] = SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		dict["Bike Skin"] = SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		dict["Boosts"] = SingletonScript<BoostManager>.i.Boosts.ToString();
		dict["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id.ToString();
		BAGAnalytics.TrackEvent("Show IAP Store", dict);
	}
	
	/// <summary>
	/// Opens the category at index 2; that index is the boost page only when characterDict has
	/// exactly two keys.
	/// </summary>
	void ShowBoostsScreen()
	{
		SetCategory(2);
	}
	
	/// <summary>
	/// shortGasCaps appears only in the boost message; the character call passes 0 and that text
	/// does not use it.
	/// </summary>
	void ShowNotEnoughGasCapsDialog(string objectKind, int shortGasCaps)
	{
		if (objectKind == "characters") {
			Dialog dialog = DialogManager.ShowTwoButtonDialog("Not Enough Gas Caps", "Sorry, you don't have enough gas caps for this character!", "Get Gas Caps", "Okay");
			dialog.SetEvent("Button 1", gameObject, "ShowGasCapsEvent");
			dialog.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
		} else if (objectKind == "boosts") {
			Dialog dialog = DialogManager.ShowTwoButtonDialog("Not Enough Gas Caps", "Sorry, you don't have the " + shortGasCaps.ToString("n0") + " gas caps for these boosts!", "Get Gas Caps", "Okay");
			dialog.SetEvent("Button 1", gameObject, "ShowGasCapsEvent");
			dialog.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
		}
	}
	
	/// <summary>
	/// Closes the dialog before unlocking, then calls SetCharacter with forceRefresh because
	/// selectedObjectID already holds this id; that commits the rider and refreshes the icons,
	/// checkmark and unlock button.
	/// </summary>
	void BuyCharacterDialogEvent(Dialog dialog)
	{
		dialog.Close();
	
		buyCrumb.Play();
		Instantiate(unlockEffectPrefab, SingletonScript<TitleManager>.i.TitleMotorcycle.transform.position, SingletonScript<TitleManager>.i.TitleMotorcycle.transform.rotation);
		
		SingletonScript<CharacterManager>.i.UnlockCharacter(selectedObjectID);
		
		SetCharacter(selectedObjectID, true);
		
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps.ToString();
		dict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
		dict["Player Skin"] = SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		dict["Bike Skin"] = SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		dict["Boosts"] = SingletonScript<BoostManager>.i.Boosts.ToString();
		dict["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id.ToString();
		dict["Item Purchased"] = "Character " + selectedObjectID;
		BAGAnalytics.TrackEvent("Store Item Purchase", dict);
		
		SingletonScript<TitleManager>.i.TitleMotorcycle.Taunt(-1);
	}

	void Buy10BoostsDialogEvent(Dialog dialog)
	{
		dialog.Close();
		
		buyCrumb.Play();
		Instantiate(unlockEffectPrefab, SingletonScript<TitleManager>.i.TitleMotorcycle.transform.position, SingletonScript<TitleManager>.i.TitleMotorcycle.transform.rotation);
		// Spends the 500 caps the 10-boost row costs in IconPressed; the balance was checked there
		// when the dialog opened.
		SingletonScript<CharacterManager>.i.SpendCaps(500);
		SingletonScript<BoostManager>.i.PurchaseBoosts(10, false);
		
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps.ToString();
		dict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
		dict["Player Skin"] = SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		dict["Bike Skin"] = SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		dict["Boosts"] = SingletonScript<BoostManager>.i.Boosts.ToString();
		dict["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id.ToString();
		dict["Item Purchased"] = "10 Boosts";
		BAGAnalytics.TrackEvent("Store Item Purchase", dict);
		
		SingletonScript<TitleManager>.i.TitleMotorcycle.Taunt(-1);
	}
	
	void Buy100BoostsDialogEvent(Dialog dialog)
	{
		dialog.Close();
		
		buyCrumb.Play();
		Instantiate(unlockEffectPrefab, SingletonScript<TitleManager>.i.TitleMotorcycle.transform.position, SingletonScript<TitleManager>.i.TitleMotorcycle.transform.rotation);
		SingletonScript<CharacterManager>.i.SpendCaps(5000);
		SingletonScript<BoostManager>.i.PurchaseBoosts(100, false);
		
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps.ToString();
		dict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
		dict["Player Skin"] = SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		dict["Bike Skin"] = SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		dict["Boosts"] = SingletonScript<BoostManager>.i.Boosts.ToString();
		dict["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id.ToString();
		dict["Item Purchased"] = "100 Boosts";
		BAGAnalytics.TrackEvent("Store Item Purchase", dict);
		
		SingletonScript<TitleManager>.i.TitleMotorcycle.Taunt(-1);
	}
	
	/// <summary>
	/// Chained from the not-enough-caps dialog: it closes that dialog and opens the gas cap store.
	/// </summary>
	void ShowGasCapsEvent(Dialog dialog)
	{
		dialog.Close();
		ShowBuyGasCapsDialog();
	}
	
	/// <summary>
	/// Starts the pack purchase and logs it; the caps are added in BoughtGasCaps1k, not in this
	/// handler.
	/// </summary>
	void PurchaseGasCaps1k(Dialog dialog)
	{
		SingletonScript<PackManager>.i.PurchasePack("1K_GAS_CAPS", 1);
		
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps.ToString();
		dict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
		dict["Player Skin"] = SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		dict["Bike Skin"] = SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		dict["Boosts"] = SingletonScript<BoostManager>.i.Boosts.ToString();
		dict["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id.ToString();
		dict["Purchase Amount"] = "1k";
		BAGAnalytics.TrackEvent("Buy Gas Caps", dict);
	}
	
	void PurchaseGasCaps10k(Dialog dialog)
	{
		SingletonScript<PackManager>.i.PurchasePack("10K_GAS_CAPS", 1);
		
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps.ToString();
		dict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
		dict["Player Skin"] = SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		dict["Bike Skin"] = SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		dict["Boosts"] = SingletonScript<BoostManager>.i.Boosts.ToString();
		dict["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id.ToString();
		dict["Purchase Amount"] = "10k";
		BAGAnalytics.TrackEvent("Buy Gas Caps", dict);
	}
	
	void PurchaseGasCaps100k(Dialog dialog)
	{
		SingletonScript<PackManager>.i.PurchasePack("100K_GAS_CAPS", 1);
		
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps.ToString();
		dict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
		dict["Player Skin"] = SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		dict["Bike Skin"] = SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		dict["Boosts"] = SingletonScript<BoostManager>.i.Boosts.ToString();
		dict["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id.ToString();
		dict["Purchase Amount"] = "100k";
		BAGAnalytics.TrackEvent("Buy Gas Caps", dict);
	}
	
	/// <summary>
	/// Adds the caps, bounces the first item of the open gas cap dialog and closes it a second
	/// later; LateUpdate then animates the counter up to the new total.
	/// </summary>
	void BoughtGasCaps1k() {
		buyCrumb.Play();
		unlockCrumb.Play();
		SingletonScript<CharacterManager>.i.GiveGasCaps(1000);
		
		buyGasCapsDialog.BounceItem(0);
		StartCoroutine(BuyGasCapsDialogAnimation(buyGasCapsDialog));
	}

	void BoughtGasCaps10k() {
		buyCrumb.Play();
		unlockCrumb.Play();
		SingletonScript<CharacterManager>.i.GiveGasCaps(10000);
		
		buyGasCapsDialog.BounceItem(1);			
		StartCoroutine(BuyGasCapsDialogAnimation(buyGasCapsDialog));
	}
	void BoughtGasCaps100k() {
		buyCrumb.Play();
		unlockCrumb.Play();
		SingletonScript<CharacterManager>.i.GiveGasCaps(100000);
		
		buyGasCapsDialog.BounceItem(2);			
		StartCoroutine(BuyGasCapsDialogAnimation(buyGasCapsDialog));
	}
	
	/// <summary>
	/// Waits one second so the bounce and sounds can play before the dialog closes.
	/// </summary>
	IEnumerator BuyGasCapsDialogAnimation(BuyGasCapsDialog dialog) {
		yield return new WaitForSeconds(1f);
		SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.dialogCancelClip, 1f, 1f);
		dialog.Close();
	}
	
	/// <summary>
	/// Shared cancel handler for every dialog here: it plays the cancel sound and closes the
	/// dialog.
	/// </summary>
	void CloseDialogEvent(Dialog dialog)
	{
		SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.dialogCancelClip, 1f, 1f);
		dialog.Close();
	}
	
}
