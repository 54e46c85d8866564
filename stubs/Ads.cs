// Stand-in for the ad plugins: Upsight (placements) and drarifen.gameControl.MoPubAndroid (MoPub banners/interstitials,
// Tapjoy), written from the game's calls. Nothing is shown: each call is recorded in Requests and logged.
using System.Collections.Generic;
using UnityEngine;

public static class Upsight
{
	public static List<string> Requests = new List<string>();

	public static void init(string appToken, string appSecret) { Record("init " + appToken); }
	public static void requestAppOpen() { Record("requestAppOpen"); }
	/// <summary>
	/// Only the placement is recorded; the overlay, animation and dimension arguments are ignored,
	/// whereas the Upsight plugin uses them when it shows content.
	/// </summary>
	public static void sendContentRequest(string placementID, bool showsOverlayImmediately, bool shouldAnimate, Dictionary<string, object> dimensions)
	{
		Record("sendContentRequest " + placementID);
	}

	static void Record(string request) { Requests.Add(request); Debug.Log("Upsight: " + request); }
}

namespace drarifen.gameControl
{
	public static class MoPubAndroid
	{
		public static List<string> Requests = new List<string>();

		public static void reportApplicationOpen() { Record("reportApplicationOpen"); }
		public static void createBanner(string adUnitId) { Record("createBanner " + adUnitId); }
		public static void showBanner(bool shouldShow) { Record("showBanner " + shouldShow); }
		public static void destroyBanner() { Record("destroyBanner"); }
		public static void requestInterstitialAd(string adUnitId) { Record("requestInterstitialAd " + adUnitId); }
		public static void showInterstitialAd(string adUnitId) { Record("showInterstitialAd " + adUnitId); }
		public static void initTapjoy() { Record("initTapjoy"); }

		static void Record(string request) { Requests.Add(request); Debug.Log("MoPub: " + request); }
	}
}
