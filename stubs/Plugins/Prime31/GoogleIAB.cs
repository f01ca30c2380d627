// Stand-in for Prime31's Google in-app billing plug-in: billing is supported once bound, the store
// lists the SKUs asked for (title from the id; no price is known here, so "?"), and a purchase
// fails as unpaid unless a test paid for it first with GoogleIAB.SetPaidForTests. Purchases made
// are owned for the rest of the run and listed by queryInventory.
using System;
using System.Collections.Generic;
using Plugins;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public enum GooglePurchaseState { Purchased, Canceled, Refunded }
		public string productId;
		public string developerPayload;
		public GooglePurchaseState purchaseState;
	}

	public class GoogleSkuInfo
	{
		public string productId;
		public string title;
		public string price;
	}

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;

		internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
		internal static void PurchaseSucceeded(GooglePurchase p, string purchaseData)
		{
			// The signature passed with the purchase data is empty, whereas Google Play signs each
			// purchase's data.
			purchaseCompleteAwaitingVerificationEvent?.Invoke(purchaseData, string.Empty);
			purchaseSucceededEvent?.Invoke(p);
		}
		internal static void PurchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }
		internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { queryInventorySucceededEvent?.Invoke(purchases, skus); }
		internal static void QueryInventoryFailed(string error) { queryInventoryFailedEvent?.Invoke(error); }
		internal static void ResetStandIn()
		{
			billingSupportedEvent = null; billingNotSupportedEvent = null; purchaseCompleteAwaitingVerificationEvent = null;
			purchaseSucceededEvent = null; purchaseFailedEvent = null; queryInventorySucceededEvent = null; queryInventoryFailedEvent = null;
		}
	}

	public static class GoogleIAB
	{
		const int UserCanceled = 1, BillingUnavailable = 3;
		static bool bound;
		static readonly Dictionary<string, int> paid = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

		// The products bought in this run (for tests).
		public static IReadOnlyList<GooglePurchase> Purchases { get { return owned; } }

		// Pays for one coming purchase of productId.
		public static void SetPaidForTests(string productId)
		{
			paid.TryGetValue(productId, out int n);
			paid[productId] = n + 1;
		}

		/// <summary>
		/// The public key is ignored and billing is always reported supported, whereas on a real
		/// device Google Play billing can be unavailable and the key serves to check purchase
		/// signatures.
		/// </summary>
		public static void init(string publicKey)
		{
			bound = true;
			StandIns.Post(GoogleIABManager.BillingSupported);
		}

		public static void unbindService() { bound = false; }

		public static void queryInventory(string[] skus)
		{
			StandIns.Post(() =>
			{
				if (!bound) { GoogleIABManager.QueryInventoryFailed("billing service not bound"); return; }
				var infos = new List<GoogleSkuInfo>();
				foreach (string sku in skus) infos.Add(new GoogleSkuInfo { productId = sku, title = Title(sku), price = "?" });
				var purchases = owned.FindAll(p => Array.Exists(skus, s => string.Equals(s, p.productId, StringComparison.OrdinalIgnoreCase)));
				GoogleIABManager.QueryInventorySucceeded(purchases, infos);
			});
		}

		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			if (!bound) { StandIns.Post(() => GoogleIABManager.PurchaseFailed("billing service not bound", BillingUnavailable)); return; }
			if (!paid.TryGetValue(sku, out int n) || n == 0)
			{
				Debug.Log("GoogleIAB: purchase of " + sku + " not paid");
				StandIns.Post(() => GoogleIABManager.PurchaseFailed("purchase of " + sku + " not paid", UserCanceled));
				return;
			}
			paid[sku] = n - 1;
			var p = new GooglePurchase { productId = sku, developerPayload = developerPayload, purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
			owned.Add(p);
			Debug.Log("GoogleIAB: purchased " + sku);
			StandIns.Post(() => GoogleIABManager.PurchaseSucceeded(p, "{\"productId\":\"" + sku + "\",\"purchaseState\":0,\"developerPayload\":\"" + developerPayload + "\"}"));
		}

		// "1k_gas_caps" -> "1k Gas Caps"
		static string Title(string sku)
		{
			var words = sku.Split(new[] { '_', '.', '-', ' ' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < words.Length; i++) words[i] = char.ToUpperInvariant(words[i][0]) + words[i].Substring(1);
			return string.Join(" ", words);
		}

		internal static void ResetStandIn()
		{
			bound = false;
			paid.Clear();
			owned.Clear();
			GoogleIABManager.ResetStandIn();
		}
	}
}
