/*
 * Connects the Google Play billing plugin to the game: Start keeps the handler across scenes and
 * initializes billing once, guarded by a static flag. Static Purchase methods start a purchase;
 * the success handler maps the product ID either to consuming a coin pack, crediting its coins and
 * raising CoinsPurchased, or to setting areAdsDisabled and raising AdStatusRecieved(true). An
 * "Item Already Owned" failure triggers an inventory query whose handler replays the same mapping
 * for every owned purchase. On resume the game is paused and promotional content is shown on
 * alternate resumes.
 */
using UnityEngine;
using System;

public class InAppHandler : MonoBehaviour {

	/// <summary>
	/// Product IDs sent to and matched against the billing plugin; each coin ID pairs with the coin
	/// constant of the same number below.
	/// </summary>
	public const string 	InAppID_AdRemoval = "cm3.noads";
	private const string 	InAppID_Coins1 = "cm3.00001";	
	private const string 	InAppID_Coins2 = "cm3.00002";
	private const string 	InAppID_Coins3 = "cm3.00003";
	private const string 	InAppID_Coins4 = "cm3.00004";
	private const string 	InAppID_Coins5 = "cm3.00005";
	private const string 	InAppID_Coins6 = "cm3.00006";
	private const string 	InAppID_Coins7 = "cm3.00007";

	/// <summary>
	/// Coins added through PreferenceManager and reported through CoinsPurchased when the matching
	/// pack is consumed.
	/// </summary>
	private const int Coins1 = 1000;
	private const int Coins2 = 3500;
	private const int Coins3 = 6000;
	private const int Coins4 = 12000;
	private const int Coins5 = 25000;
	private const int Coins6 = 60000;
	private const int Coins7 = 150000;

	public static event Action<bool> AdStatusRecieved;
	public static event Action<int> CoinsPurchased;
	public static event Action ContinuePurchased;

	/// <summary>
	/// Static so initialization happens once per process, even if several handlers start.
	/// </summary>
	private static bool initialized;
	public static bool areAdsDisabled = false;

	private bool doneInit;
	public void Start()
	{
		// Keeps the handler and its event subscriptions alive across scene loads.
		DontDestroyOnLoad(this);
		initialize ();
	}

	public static void initialize()
	{
		if (!initialized) 
		{
			string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
			Prime31.GoogleIAB.init( key );
			Debug.Log ("after init");
			initialized = true;
		} 
		else 
		{
			Debug.Log("InApp Already initialized.");
		}
	}
	private void OnEnable()
	{
		// Subscribed on enable and removed on disable, so the handlers receive plugin events only
		// while this component is enabled.
		Prime31.GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		Prime31.GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		Prime31.GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		Prime31.GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
	}
	
	private void AdStatus(bool status)
	{
		print ("Ad Status = "+status);
	}
	
	private void OnDisable()
	{
		// Remove all event handlers
		Prime31.GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		Prime31.GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		Prime31.GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		Prime31.GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
	}
	
	
	void billingSupportedEvent()
	{
		Debug.Log( "billingSupportedEvent" );

	}
	
	
	void queryInventorySucceededEvent( System.Collections.Generic.List<Prime31.GooglePurchase> purchases, System.Collections.Generic.List<Prime31.GoogleSkuInfo> skus )
	{
		Debug.Log( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
		Prime31.Utils.logObject( purchases );
		Prime31.Utils.logObject( skus );
		
		for (int i = 0; i < purchases.Count; i++) 
		{
			Prime31.GooglePurchase purchase = purchases[i];
			// Ad removal is not consumed, so it stays in the inventory and is restored by each
			// query; coin packs are consumed below so they can be bought again.
			if(purchase.productId.Equals(InAppID_AdRemoval))
			{
				AdStatusRecieved(true);
				areAdsDisabled = true;
				
			}
			else if(purchase.productId.Equals(InAppID_Coins1))
			{
				Prime31.GoogleIAB.consumeProduct(InAppID_Coins1);
				PreferenceManager.addCoins(Coins1);
				CoinsPurchased(Coins1);
				
			}
			else if(purchase.productId.Equals(InAppID_Coins2))
			{
				Prime31.GoogleIAB.consumeProduct(InAppID_Coins2);
				PreferenceManager.addCoins(Coins2);
				CoinsPurchased(Coins2);
				
			}
			else if(purchase.productId.Equals(InAppID_Coins3))
			{
				Prime31.GoogleIAB.consumeProduct(InAppID_Coins3);
				PreferenceManager.addCoins(Coins3);
				CoinsPurchased(Coins3);
				
			}
			else if(purchase.productId.Equals(InAppID_Coins4))
			{
				Prime31.GoogleIAB.consumeProduct(InAppID_Coins4);
				PreferenceManager.addCoins(Coins4);
				CoinsPurchased(Coins4);
				
			}
			else if(purchase.productId.Equals(InAppID_Coins5))
			{
				Prime31.GoogleIAB.consumeProduct(InAppID_Coins5);
				PreferenceManager.addCoins(Coins5);
				CoinsPurchased(Coins5);
				
			}
			else if(purchase.productId.Equals(InAppID_Coins6))
			{
				Prime31.GoogleIAB.consumeProduct(InAppID_Coins6);
				PreferenceManager.addCoins(Coins6);
				CoinsPurchased(Coins6);
				
			}
			else if(purchase.productId.Equals(InAppID_Coins7))
			{
				Prime31.GoogleIAB.consumeProduct(InAppID_Coins7);
				PreferenceManager.addCoins(Coins7);
				CoinsPurchased(Coins7);
				
			}
		}
		// Reports ads as enabled only when neither this query nor an earlier event found the ad
		// removal product.
		if (!areAdsDisabled) 
		{
			AdStatusRecieved(false);
		}

	}
	void queryInventoryFailedEvent( string error )
	{
		Debug.Log( "queryInventoryFailedEvent: " + error );
		if (!areAdsDisabled) 
		{
			AdStatusRecieved(false);
		}


	}
	void purchaseSucceededEvent( Prime31.GooglePurchase purchase )
	{
		Debug.Log( "purchaseSucceededEvent: " + purchase );

		// Same mapping as the inventory handler, for one purchase; a product ID matching none of
		// the known ones changes nothing.
		if(purchase.productId.Equals(InAppID_AdRemoval))
		{
			AdStatusRecieved(true);
			areAdsDisabled = true;
		}
		else if(purchase.productId.Equals(InAppID_Coins1))
		{
			Prime31.GoogleIAB.consumeProduct(InAppID_Coins1);
			PreferenceManager.addCoins(Coins1);
			CoinsPurchased(Coins1);
		}
		else if(purchase.productId.Equals(InAppID_Coins2))
		{
			Prime31.GoogleIAB.consumeProduct(InAppID_Coins2);
			PreferenceManager.addCoins(Coins2);
			CoinsPurchased(Coins2);
		}
		else if(purchase.productId.Equals(InAppID_Coins3))
		{
			Prime31.GoogleIAB.consumeProduct(InAppID_Coins3);
			PreferenceManager.addCoins(Coins3);
			CoinsPurchased(Coins3);
		}
		else if(purchase.productId.Equals(InAppID_Coins4))
		{
			Prime31.GoogleIAB.consumeProduct(InAppID_Coins4);
			PreferenceManager.addCoins(Coins4);
			CoinsPurchased(Coins4);
		}
		else if(purchase.productId.Equals(InAppID_Coins5))
		{
			Prime31.GoogleIAB.consumeProduct(InAppID_Coins5);
			PreferenceManager.addCoins(Coins5);
			CoinsPurchased(Coins5);
		}
		else if(purchase.productId.Equals(InAppID_Coins6))
		{
			Prime31.GoogleIAB.consumeProduct(InAppID_Coins6);
			PreferenceManager.addCoins(Coins6);
			CoinsPurchased(Coins6);
		}
		else if(purchase.productId.Equals(InAppID_Coins7))
		{
			Prime31.GoogleIAB.consumeProduct(InAppID_Coins7);
			PreferenceManager.addCoins(Coins7);
			CoinsPurchased(Coins7);
		}
	}
	void purchaseFailedEvent( string error, int errorCode )
	{
		Debug.Log( "purchaseFailedEvent: " + error );

		// Matched by text in the error message; the query then credits and consumes any owned coin
		// pack and restores ad removal through queryInventorySucceededEvent.
		if (error.Contains ("Item Already Owned")) 
		{
			Debug.Log ("Item Already Owned, now querying");
			Prime31.GoogleIAB.queryInventory(new string[]{InAppID_AdRemoval,
					InAppID_Coins1,InAppID_Coins2,InAppID_Coins3,InAppID_Coins4,InAppID_Coins5,InAppID_Coins6,InAppID_Coins7});
		} 
		else
		{ 
		}
	}

	/// <summary>
	/// Each Purchase method only starts the flow; the outcome arrives through the subscribed
	/// success or failure handler.
	/// </summary>
	public static void Purchase_AdRemoval()
	{
		Debug.Log ("Purchasing ad removal");
		Prime31.GoogleIAB.purchaseProduct(InAppID_AdRemoval);
	}
	public static void Purchase_Coins1()
	{
		Prime31.GoogleIAB.purchaseProduct(InAppID_Coins1);
	}
	public static void Purchase_Coins2()
	{
		Prime31.GoogleIAB.purchaseProduct(InAppID_Coins2);
	}
	public static void Purchase_Coins3()
	{
		Prime31.GoogleIAB.purchaseProduct(InAppID_Coins3);
	}
	public static void Purchase_Coins4()
	{
		Prime31.GoogleIAB.purchaseProduct(InAppID_Coins4);
	}
	public static void Purchase_Coins5()
	{
		Prime31.GoogleIAB.purchaseProduct(InAppID_Coins5);
	}
	public static void Purchase_Coins6()
	{
		Prime31.GoogleIAB.purchaseProduct(InAppID_Coins6);
	}
	public static void Purchase_Coins7()
	{
		Prime31.GoogleIAB.purchaseProduct(InAppID_Coins7);
	}
	private bool shownOnce;
	private void OnApplicationPause(bool pauseStatus)
	{
		// The first pause callback only sets doneInit, so it never pauses the game or shows
		// content.
		if (!doneInit) {
			doneInit=true;
		} else {
			if(!pauseStatus){
				// On resume the game is paused through the HUD unless it is already over or the
				// level is complete.
				if(GC.getHUD() != null && !GC.isGameOver && !GC.LevelComplete)
				{
					GC.getHUD().onPauseClicked();
				}
				// shownOnce alternates, so the "game_resume" content is shown on every second
				// resume.
				if(!shownOnce)
				{
					shownOnce=true;
					GC.ShowPHContent("game_resume");
				}
				else
				{
					shownOnce=false;
				}
				print("On Resume");
			}
		}
	}
	
	
	
}
