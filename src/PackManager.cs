/*
 * Runs Google Play in-app billing through Prime31's GoogleIAB for packs set up in the inspector.
 * Start initializes billing. Once billing is reported as supported, RequestProducts restores saved
 * purchase counts and queries the store. A successful query fills in titles, prices and
 * availability and enables purchasing. A completed purchase with a matching payload and state
 * raises the pack's count, saves it and notifies the pack's callback object.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Prime31;

[Serializable]
public class Pack {
	public string productIdentifier;
	public string ProductIdentifier {
		// Lookups here use this lower-cased form, so configured identifiers may use any case.
		get {return productIdentifier.ToLower();}
	}

	private bool available;
	public bool Available {
		get {return available;}
		set {available = value;}
	}

	private int count;
	public int Count {
		get {return count;}
		set {count = value;}
	}

	public GameObject purchaseCallbackObject;
	public string purchaseMessage;

	private string title;
	public string Title {
		get {return title;}
		set {title = value;}
	}

	private string currencySymbol;
	public string CurrencySymbol {
		get {return currencySymbol;}
		set {currencySymbol = value;}
	}

	private string currencyCode;
	public string CurrencyCode {
		get {return currencyCode;}
		set {currencyCode = value;}
	}

	/// <summary>
	/// Shown until a successful inventory query replaces it with the store's price.
	/// </summary>
	private string formattedPrice = "$1.99";
	public string FormattedPrice {
		get {return formattedPrice;}
		set {formattedPrice = value;}
	}
}

public class PackManager : SingletonScript<PackManager> {
	public Pack[] packs;
	public string androidPublicKey = string.Empty;
	/// <summary>
	/// Sent with each purchase and compared with the payload of the returned purchase before the
	/// pack is credited.
	/// </summary>
	private string developerPayload = "Ljk3^;eL96DJAQk";

	public AudioCrumb purchaseCrumb = null;

	private bool requestSuccessful;
	public bool RequestSuccessful {
		get {return requestSuccessful;}
	}

	private bool billingSupported;

	/// <summary>
	/// Each handler subscribed here is removed in OnDisable, so a disabled manager receives no
	/// billing events.
	/// </summary>
	private void OnEnable() {
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
	}
	
	
	void OnDisable() {
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
	}
	
	void Start() {
		GoogleIAB.init(androidPublicKey);
	}

	public void RequestProducts() {
		for (int i = 0; i < packs.Length; i++) {
			string pi = packs[i].ProductIdentifier;
			// A stored count of zero counts as no purchase and leaves the pack's current Count as
			// it is.
			if (PlayerPrefsx.GetIntSimple("PurchasedPack_" + pi, 0) != 0) {
				packs[i].Count = PlayerPrefsx.GetIntSimple("PurchasedPack_" + pi, 0);
			}
		}
		
		string[] identifiers = new string[packs.Length];
		for (int i = 0; i < packs.Length; i++) identifiers[i] = (packs[i].ProductIdentifier);

		// Without billing support no query is made, so requestSuccessful stays false and
		// PurchasePack returns at once.
		if (billingSupported) GoogleIAB.queryInventory(identifiers);
	}
	
	public void PurchasePack(string productIdentifier, int quantity) {
		if (!requestSuccessful) return;

		productIdentifier = productIdentifier.ToLower();
		Debug.Log("Purchasing Pack Named: " + productIdentifier);
		GoogleIAB.purchaseProduct(productIdentifier, developerPayload);
	}

	
	/// <summary>
	/// With formatName false the identifier is compared as given, so it must already be lower case
	/// to match.
	/// </summary>
	public Pack PackFromIdentifier(string productIdentifier, bool formatName = true) {
		if (formatName) productIdentifier = productIdentifier.ToLower();
		for (int i = 0; i < packs.Length; i++) {
			if (packs[i].ProductIdentifier == productIdentifier) return packs[i];
		} 
		Debug.Log("No Pack Named: " + productIdentifier);
		return null;
	}


	void billingSupportedEvent() {
		billingSupported = true;
		// Products are queried only after billing is confirmed, so the first query waits for this
		// event.
		RequestProducts();
	}
	
	
	void billingNotSupportedEvent(string error) {
		billingSupported = false;
	}
	
	
	void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature) {
		
	}
	
	void purchaseSucceededEvent(GooglePurchase purchase) {
		string product = purchase.productId;
		// The store's product id is passed without lower-casing.
		Pack pack = PackFromIdentifier(product, false);
		if (pack != null &&
		    (purchase.developerPayload == developerPayload) &&
		    (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)) {
			// For example, a Count of 2 becomes 3 and is saved under "PurchasedPack_" plus the
			// lower-cased identifier, where RequestProducts reads it back.
			pack.Count++;
			
			PlayerPrefsx.SetIntSimple("PurchasedPack_" + pack.ProductIdentifier, pack.Count);
			if (pack.purchaseCallbackObject) pack.purchaseCallbackObject.SendMessage(pack.purchaseMessage);

			purchaseCrumb.Play();
			SingletonScript<VOManager>.i.Play(VOManager.Type.CloseCall);
		}
		else {
			// Reached for an unknown product, a different payload, or a state other than
			// Purchased; nothing is credited.
			Debug.Log("No Pack Named: " + product);
			return;
		}
	}
	
	
	void purchaseCancelledEvent(string productId, string developerPayload) {
		Debug.Log("purchaseCancelledEvent: " + productId);
	}
	
	void purchaseFailedEvent(string result, int response) {
		Debug.Log("purchaseFailedEvent: " + result);
	}
	
	
	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {
		// Each SKU updates the first pack with the same identifier. SKUs that match no pack are
		// ignored.
		for (int j = 0; j < skus.Count; j++) {
			for (int i = 0; i < packs.Length; i++) {
				if (skus[j].productId == packs[i].ProductIdentifier) {
					packs[i].Available = true;
					packs[i].Title = skus[j].title;
					packs[i].FormattedPrice = skus[j].price;
					break;
				}
			}
		}

		// Writes the value that HasBoughtSomething compares against when the store reports any
		// owned purchase.
		if (purchases.Count > 0) {
			PlayerPrefsx.SetInt("BoughtSomething", 1205);
		}
		
		// Set even if no SKU matched a pack, which allows purchases from then on.
		requestSuccessful = true;
	}
	
	
	void queryInventoryFailedEvent(string s) {
		
	}

	void OnApplicationQuit() {
		GoogleIAB.unbindService();
	}

	public static bool HasBoughtSomething() {
		return PlayerPrefsx.GetInt("BoughtSomething") == 1205;
	}
}
