// Stand-in for Prime31's Google Play billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo, Utils),
// written from the game's calls. Nothing is ever paid here: a purchase fails as unpaid unless a test approved that sku
// with GoogleIAB.ApproveForTest (one approval, one purchase).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		/// <summary>
		/// Only the product id is kept on these classes; Prime31's purchase and sku classes also
		/// carry store data such as the order id, purchase token and price.
		/// </summary>
		public string productId;
		public override string ToString() { return "<GooglePurchase> productId: " + productId; }
	}

	public class GoogleSkuInfo
	{
		public string productId;
		public override string ToString() { return "<GoogleSkuInfo> productId: " + productId; }
	}

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;

		internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void RaiseInventory(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
		internal static void RaisePurchaseSucceeded(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
		internal static void RaisePurchaseFailed(string error, int code) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, code); }
	}

	public static class GoogleIAB
	{
		static readonly List<string> owned = new List<string>();
		static readonly List<string> approved = new List<string>();

		public static void init(string publicKey)
		{
			Debug.Log("GoogleIAB.init");
			// Billing support is announced at once, inside init, and the key is not checked; the
			// plugin answers later through the manager's events and can report that billing is not
			// supported.
			GoogleIABManager.RaiseBillingSupported();
		}

		public static void queryInventory(string[] skus)
		{
			List<GooglePurchase> purchases = new List<GooglePurchase>();
			List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
			{
				infos.Add(new GoogleSkuInfo { productId = sku });
				if (owned.Contains(sku)) purchases.Add(new GooglePurchase { productId = sku });
			}
			GoogleIABManager.RaiseInventory(purchases, infos);
		}

		public static void purchaseProduct(string sku)
		{
			Debug.Log("GoogleIAB.purchaseProduct " + sku);
			if (owned.Contains(sku)) { GoogleIABManager.RaisePurchaseFailed("Item Already Owned: " + sku, 7); return; }
			if (!approved.Remove(sku)) { GoogleIABManager.RaisePurchaseFailed("Purchase of " + sku + " failed: unpaid (no billing here)", 1); return; }
			owned.Add(sku);
			GoogleIABManager.RaisePurchaseSucceeded(new GooglePurchase { productId = sku });
		}

		public static void consumeProduct(string sku)
		{
			owned.Remove(sku);
		}

		public static void ApproveForTest(string sku) { approved.Add(sku); }
		public static void ResetForTest() { owned.Clear(); approved.Clear(); }
	}

	public static class Utils
	{
		public static void logObject(object obj) { Debug.Log(Format(obj)); }

		static string Format(object obj)
		{
			if (obj == null || obj is string) return obj == null ? "null" : (string)obj;
			IDictionary dict = obj as IDictionary;
			if (dict != null)
			{
				List<string> parts = new List<string>();
				foreach (DictionaryEntry e in dict) parts.Add(e.Key + ": " + Format(e.Value));
				return "{" + string.Join(", ", parts) + "}";
			}
			IEnumerable list = obj as IEnumerable;
			if (list != null)
			{
				List<string> parts = new List<string>();
				foreach (object o in list) parts.Add(Format(o));
				return "[" + string.Join(", ", parts) + "]";
			}
			return obj.ToString();
		}
	}
}
