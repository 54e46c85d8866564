/*
 * Connects the game to the App42 leaderboard and to Facebook login. The object persists across
 * scene loads, and Start builds the ServiceAPI from keys held in GC. Each request method builds a
 * fresh ScoreBoardService and passes one of the callback objects below, whose static events carry
 * the results. When a Facebook session opens, LoginSuccess keeps the access token and fetches the
 * user's id and name, which become GC.App42_userId and App42_userName before OnUserIdAcquired
 * fires. Requests need Start to have run, and user-specific ones need that id.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;
using AssemblyCSharp;
using UnityEngine;
using Prime31;

public class App42Leaderboard : MonoBehaviour
{

	/// <summary>
	/// Starts with an empty handler so it can be raised without a null check.
	/// </summary>
	public static event Action OnUserIdAcquired = delegate { };

	ServiceAPI serviceAPI;
	ScoreBoardService scoreBoardService;
	String success;
	/// <summary>
	/// Number of entries the top-N and Facebook ranking requests ask for.
	/// </summary>
	int numberOfRecords = 5;

	/// <summary>
	/// One callback object per kind of request, reused for every call of that kind.
	/// </summary>
	App42ScoreSubmitResponse scoreSubmitCallBack = new App42ScoreSubmitResponse ();
	App42ScoreRetrieveReponse scoreRetrieveCallBack = new App42ScoreRetrieveReponse ();
	App42FacebookScoreRetrieveReponse facebookRetrieveCallBack = new App42FacebookScoreRetrieveReponse ();
	App42GetScoreByUserReponse userScoreCallBack = new App42GetScoreByUserReponse ();
	App42ScoreEditReponse editCallBack = new App42ScoreEditReponse ();

	void OnEnable ()
	{
		FacebookManager.sessionOpenedEvent += LoginSuccess;

	}
	
	void OnDisable ()
	{
		FacebookManager.sessionOpenedEvent -= LoginSuccess;
	}

	void Awake ()
	{
		DontDestroyOnLoad (this.gameObject);
	}

	void Start ()
	{
		serviceAPI = new ServiceAPI (GC.App42_apiKey, GC.App42_secretKey);
	}
	
	public void submitUserScore (double pScore)
	{
		scoreBoardService = serviceAPI.BuildScoreBoardService ();
		scoreBoardService.SaveUserScore (GC.App42_gameName, GC.App42_userId, pScore, scoreSubmitCallBack);
	}

	private void getOverallScore ()
	{
		scoreBoardService = serviceAPI.BuildScoreBoardService ();
		scoreBoardService.GetTopNRankings (GC.App42_gameName, numberOfRecords, scoreRetrieveCallBack);
	}

	public void getFacebookFriendsScore ()
	{
		Debug.Log ("GET FACEBOOK LIST");
		scoreBoardService = serviceAPI.BuildScoreBoardService ();
		scoreBoardService.GetTopNRankersFromFacebook (GC.App42_gameName, GC.App42_fbAccessToken, numberOfRecords, facebookRetrieveCallBack);
	}

	public void getUserScore ()
	{
		scoreBoardService = serviceAPI.BuildScoreBoardService ();
		if (scoreBoardService == null) {
			Debug.Log ("score service is null");
		}
		scoreBoardService.GetScoresByUser (GC.App42_gameName, GC.App42_userId, userScoreCallBack);
	}

	/// <summary>
	/// Targets the score id that OnScoreSubmitReponse saved.
	/// </summary>
	public void editUserScore (double pScore)
	{
		scoreBoardService = serviceAPI.BuildScoreBoardService ();
		scoreBoardService.EditScoreValueById (PreferenceManager.getApp42UserScoreId (), pScore, editCallBack);
	}
	
	private void OnScoreSubmitReponse (App42ScoreSubmitResponse.RESPONSE code, string scoreId, int errorCode)
	{
		if (code == App42ScoreSubmitResponse.RESPONSE.SUCCESS) {
			Debug.Log ("Score submitted successfully");
			// Only the first successful submission stores its id, while the saved value is still
			// "none"; later ones keep that id for editUserScore.
			if (PreferenceManager.getApp42UserScoreId ().Equals ("none")) {
				PreferenceManager.setApp42UserScoreId (scoreId);
			}
		} else if (code == App42ScoreSubmitResponse.RESPONSE.FAILURE) {
			Debug.Log ("Unable to submit score, please try again");
		}
	}

	private void OnScoreRetrieveResponse (App42ScoreRetrieveReponse.RESPONSE code, IList<Game.Score> scoreList, int errorCode)
	{
		if (code == App42ScoreRetrieveReponse.RESPONSE.SUCCESS) {
			if (scoreList != null) {
				for (int i = 0; i < scoreList.Count; i++) {
					Debug.Log ("UserName:" + scoreList [i].GetUserName () + "\t\tScore:" + scoreList [i].GetValue ());
				}
			}
		} else if (code == App42ScoreRetrieveReponse.RESPONSE.FAILURE) {
			Debug.Log ("Unable to retrieve list, please try again");
		}
	}

	private void OnFacebookScoreRetrieveResponse (App42FacebookScoreRetrieveReponse.RESPONSE code, IList<Game.Score> scoreList, int errorCode)
	{
		if (code == App42FacebookScoreRetrieveReponse.RESPONSE.SUCCESS) {
			if (scoreList != null) {
				for (int i = 0; i < scoreList.Count; i++) {
					Debug.Log ("UserName:" + scoreList [i].GetUserName () + "\t\tScore:" + scoreList [i].GetValue ());
				}
			}
		} else if (code == App42FacebookScoreRetrieveReponse.RESPONSE.FAILURE) {
			Debug.Log ("Unable to retrieve list, please try again");
		}
	}
	
	/// <summary>
	/// Runs when a Facebook session opens: it keeps the access token for the friends ranking
	/// request, then issues a Graph GET for id and name whose reply goes to onGetUsername.
	/// </summary>
	void LoginSuccess ()
	{
		GC.App42_fbAccessToken = FacebookAndroid.getAccessToken ();

		Debug.Log("Facebook Acess Token received");

		Debug.Log (" *** GameFacebook >> LoginSuccess *** ");
		
		Facebook.instance.graphRequest ("me?fields=id,name", Prime31.HTTPVerb.GET, onGetUsername);
		
	}
	
	void onGetUsername (string error, object result)
	{
		// On a Graph error the user id stays unchanged and OnUserIdAcquired is not raised.
		if (error != null)
			return;
		
		
		Prime31.Utils.logObject (result);
		
		Debug.Log(result);
		
		// The reply is read as a Hashtable holding "id" and "name" strings.
		Hashtable resultDict = result as Hashtable;
		String userFbId = resultDict [ "id" ] as string;
		String userFbName = resultDict [ "name" ] as string;

		Debug.Log ("Facebook user id : " + userFbId);
		Debug.Log ("Facebook user name : " + userFbName);

		GC.App42_userName = userFbName;
		GC.App42_userId = userFbId;

		OnUserIdAcquired (); //used to enable elements requiring a userId
	}

	/// <summary>
	/// Opens Facebook's apprequests dialog with a fixed title and message so the player can invite
	/// friends.
	/// </summary>
	public void inviteFriend() {
		string title = "Invite a Friend to Play!";
		string message = "Lets play together!";
		
		Dictionary<string,string> friendSelectorOptionsDict = new Dictionary<string,string>();
		friendSelectorOptionsDict["message"] = message;
		friendSelectorOptionsDict["title"] = title;
		
		FacebookAndroid.showDialog("apprequests", friendSelectorOptionsDict);
	}

}
