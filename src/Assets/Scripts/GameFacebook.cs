/*
 * Links the game to Facebook on Android through the Prime31 plugin. It handles login, reading and
 * posting the player's score through the Graph API, a leaderboard with profile pictures, and an
 * invite dialog. The one instance survives scene loads. Callers use its public methods and get
 * results only through the static events. Opening a session fetches the player's score at once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class GameFacebook : MonoBehaviour {

	public static GameFacebook instance;

	/// <summary>
	/// Raised with three parallel lists. Index i of the pictures, names and scores describes the
	/// same entry, in the order the app/scores response lists them.
	/// </summary>
	public static event Action<List<Texture2D>, List<string>, List<double>> LeaderBoardDataLoaded;
	public static event Action NewHighScoreToSubmit;
	public static event Action<int> BestScoreLoaded;
	public static event Action ScoreSubmitted;

	public bool loggedIn;

	void Awake ()
	{
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	void OnEnable ()
	{
		loggedIn = FacebookAndroid.isSessionValid ();
		FacebookManager.sessionOpenedEvent += LoginSuccess;
	}

	void OnDisable ()
	{
		FacebookManager.sessionOpenedEvent -= LoginSuccess;
	}

	public void Login ()
	{
		FacebookAndroid.loginWithReadPermissions (new string[] { "email" });
	}

	void LoginSuccess ()
	{
		loggedIn = true;
		GetMyScore ();
	}

	public void GetMyScore ()
	{
		Facebook.instance.graphRequest ("me/scores", HTTPVerb.GET, onMyScore);
	}

	void onMyScore (string error, object result)
	{
		if (error != null) {
			Debug.Log ("GameFacebook score error : " + error);
			return;
		}
		ArrayList data = getData (result);
		// Only the first entry counts: {"data":[{"score":120}]} gives 120. A missing or empty
		// array gives 0, so listeners can't tell "no score yet" from a score of 0.
		int score = data != null && data.Count > 0 ? Convert.ToInt32 (((Hashtable)data [0]) ["score"]) : 0;
		if (BestScoreLoaded != null)
			BestScoreLoaded (score);
	}

	public void SaveScore (int score)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object> { { "score", score } };
		Facebook.instance.graphRequest ("me/scores", HTTPVerb.POST, parameters, onScoreSaved);
	}

	void onScoreSaved (string error, object result)
	{
		if (error != null)
			Debug.Log ("GameFacebook save error : " + error);
		else if (ScoreSubmitted != null)
			ScoreSubmitted ();
	}

	public void GetLeaderBoard ()
	{
		Facebook.instance.graphRequest ("app/scores", HTTPVerb.GET, onLeaderBoard);
	}

	void onLeaderBoard (string error, object result)
	{
		ArrayList data = getData (result);
		// An error, or a response without a data array, ends here with no log and no event.
		if (error == null && data != null)
			StartCoroutine (loadLeaderBoard (data));
	}

	IEnumerator loadLeaderBoard (ArrayList data)
	{
		List<Texture2D> pics = new List<Texture2D> ();
		List<string> names = new List<string> ();
		List<double> scores = new List<double> ();
		foreach (Hashtable entry in data) {
			Hashtable user = (Hashtable)entry ["user"];
			WWW www = new WWW ("https://graph.facebook.com/" + user ["id"] + "/picture");
			// Pictures download one after another, so a 20-entry board takes 20 downloads in
			// series before the event fires.
			yield return www;
			pics.Add (www.texture);
			names.Add (user ["name"] as string);
			scores.Add (Convert.ToDouble (entry ["score"]));
		}
		if (LeaderBoardDataLoaded != null)
			LeaderBoardDataLoaded (pics, names, scores);
	}

	ArrayList getData (object result)
	{
		Hashtable table = result as Hashtable;
		return table == null ? null : table ["data"] as ArrayList;
	}

	public void InvitePlayer ()
	{
		Dictionary<string,string> friendSelectorOptionsDict = new Dictionary<string,string> ();
		friendSelectorOptionsDict ["message"] = "Lets play together!";
		friendSelectorOptionsDict ["title"] = "Invite a Friend to Play!";
		FacebookAndroid.showDialog ("apprequests", friendSelectorOptionsDict);
	}
}
