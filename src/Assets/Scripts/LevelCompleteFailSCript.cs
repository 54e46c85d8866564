/*
 * Shows the end-of-level results panel, saves a new best score and advances the level, then fills
 * a leaderboard of up to ten rows. Start grows the panel and its buttons in with chained tweens,
 * OnEnable hooks the buttons and the static Facebook and App42 events, and an outside caller then
 * runs show with the results. Level mode uses a GameFacebook chain (best score, save,
 * leaderboard); survival mode uses an App42 chain (find the user's score, submit or edit it, fetch
 * friends' scores, look up names and avatars). Each callback reads scoreToSubmit,
 * submitSurvivalScore and hasWon, which show sets, so show must run before any result arrives.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Prime31;
using AssemblyCSharp;
using Score = com.shephertz.app42.paas.sdk.csharp.game.Game.Score;

public class LevelCompleteFailSCript : MonoBehaviour {
	
	/// <summary>
	/// Length in seconds of the adrenaline bar's X-scale tween, which show starts after a 1.5
	/// second delay.
	/// </summary>
	private const float adrenalineTweenTime = 2f;

	public TextMesh HeadingText,HeadingText2, ScoreText, BestScoreText, SoldierKilledText, VehicleKilledText, CoinsText;
	public GameObject adernalineBar;
	public tk2dUIItem Retry, Next;
	public tk2dUIItem InviteFriend,backBtn;
	public GameObject FaceBookButton, LeaderboardPanel;
	public GameObject[] LeaderboardPanelRecords;
	/// <summary>
	/// X scale of the bar at full adrenaline; show multiplies the level by it, so a level of 0.5
	/// gives a scale of 5.25.
	/// </summary>
	public float maxBarScale = 10.5f;
	public Transform ScrollContent;
	
	/// <summary>
	/// Static flag that Start sets and that gates the Escape key in Update; it is not cleared
	/// anywhere in this class.
	/// </summary>
	public static bool isShowing = false;
	/// <summary>
	/// submitSurvivalScore becomes true only when a survival score beats the local best, and then
	/// OnUserIdAcquired edits the stored score instead of only fetching friends. hasWon decides
	/// whether HandleBestScoreLoaded saves a score or only loads the leaderboard.
	/// </summary>
	private bool submitSurvivalScore, hasWon;
	/// <summary>
	/// Holds the level number just won in level mode, or the raw score in survival mode, whether or
	/// not the round was won.
	/// </summary>
	private int scoreToSubmit;
	private App42Leaderboard survivalLeaderBoard;

	private List<string> fbIds,fbDPURL;
	private List<Texture2D> fbPictures;
	private List<double> fbScores;
	private bool isLoading;
	/// <summary>
	/// currentLoadingIndex is the fbIds entry whose name request is pending. leaderboardCount
	/// counts finished avatar downloads and is checked against the total.
	/// </summary>
	private int currentLoadingIndex,leaderboardCount;
	private bool picturesLoaded;

	// Use this for initialization
	void Start () {
		// Buttons start at zero scale so that OnTweenTwoComplete can pop them in one after
		// another.
		FaceBookButton.transform.localScale = backBtn.transform.localScale = InviteFriend.transform.localScale = 
																Next.transform.localScale = Retry.transform.localScale = Vector3.zero;
		this.gameObject.transform.localScale = Vector3.zero;
		// First stage squashes the panel to a thin strip, and its callback then grows it to full
		// size. setUseEstimatedTime makes this first tween ignore Time.timeScale; the later tweens
		// do not set it.
		LeanTween.scale (this.gameObject, new Vector3 (1f, 0.1f, 1f), 0.1f).setOnComplete (OntweenOneComplete).setUseEstimatedTime (true);
		isShowing = true;

		// Looked up once here, and again in the App42 callbacks if it is still null.
		survivalLeaderBoard = getSurvivalLeaderboard();
	}

	void OntweenOneComplete(){
		LeanTween.scale (this.gameObject, new Vector3 (1f, 1f, 1f), 0.25f).setEase (LeanTweenType.easeInBounce).setOnComplete(OnTweenTwoComplete);
	}
	void OnTweenTwoComplete(){
		// Buttons share one duration, with delays in steps of 0.05 s, so they appear in order from
		// Retry to the Facebook button.
		float tweenTime = 0.25f;
		tweenButton(Retry.gameObject,tweenTime,0.05f);
		tweenButton(Next.gameObject,tweenTime,0.10f);
		tweenButton(InviteFriend.gameObject,tweenTime,0.15f);
		tweenButton(backBtn.gameObject,tweenTime,0.20f);
		tweenButton(FaceBookButton.gameObject,tweenTime,0.25f);
	}
	void tweenButton(GameObject btn,float time,float delay){
		LeanTween.scale (btn, Vector3.one, time).setDelay (delay).setEase (LeanTweenType.easeInCubic);
	}

	/// <summary>
	/// Needs an object tagged SurvivalLeaderboard in the scene, otherwise the GetComponent call
	/// fails on a null result.
	/// </summary>
	public App42Leaderboard getSurvivalLeaderboard()
	{
		return GameObject.FindGameObjectWithTag("SurvivalLeaderboard").GetComponent<App42Leaderboard>();
	}

	private void testLeaderboardpanel()
	{
		FaceBookButton.SetActive (false);
		LeaderboardPanel.SetActive (true);
		int len  = 10;

		for(int i=0; i < len ; i++){
			
			if(i < 10)
			{
				GameObject leaderboardItem = LeaderboardPanelRecords[i];
				leaderboardItem.SetActive(true);
				leaderboardItem.transform.parent = ScrollContent;
				
				leaderboardItem.transform.FindChild("Name").gameObject.GetComponent<tk2dTextMesh>().text
					 = "Test";
				leaderboardItem.transform.FindChild("Score").gameObject.GetComponent<tk2dTextMesh>().text
					 = "1234";
				
				tk2dSprite placeholder = leaderboardItem.transform.FindChild("Sprite").gameObject.GetComponent<tk2dSprite>();

				GameObject avatar = (GameObject)Instantiate(placeholder.gameObject);
				avatar.transform.parent = placeholder.transform.parent;
				avatar.transform.position = placeholder.transform.position;

				placeholder.gameObject.SetActive(false);
			
			}
			else
				break;
		}

		tk2dUIScrollableArea ScrollView = LeaderboardPanel.GetComponent<tk2dUIScrollableArea>();
		ScrollView.ContentLength = ScrollView.MeasureContentLength();

	}

	/// <summary>
	/// Subscribes to static events; OnDisable removes every one of these handlers so that the
	/// events do not keep calling a disabled panel.
	/// </summary>
	void OnEnable () {
		GC.isLevelCompleteShown = true;
		Retry.OnClick += retryBtnClick;
		Next.OnClick += NextBtnClick;
		InviteFriend.OnClick += InviteBtnClick;
		backBtn.OnClick += BackBtnClick;

		FacebookManager.sessionOpenedEvent += LoginSuccess;
		GameFacebook.LeaderBoardDataLoaded += LeaderBoardDataLoaded;
		GameFacebook.NewHighScoreToSubmit += newHighScore;
		GameFacebook.BestScoreLoaded += HandleBestScoreLoaded;
		GameFacebook.ScoreSubmitted += HandleScoreSubmitted;

		App42Leaderboard.OnUserIdAcquired += OnUserIdAcquired;
		App42ScoreSubmitResponse.OnSubmitResponse += OnScoreSubmitReponse;
		App42GetScoreByUserReponse.OnScoreResponse += OnScoreGetResponse;
		App42FacebookScoreRetrieveReponse.OnFacebookRetrieveResponse += OnFacebookScoreRetrieveResponse;
		App42ScoreEditReponse.OnScoreEditResponse += OnScoreEditResponse;

	}
	void OnDisable(){
		GC.isLevelCompleteShown = false;
		Retry.OnClick -= retryBtnClick;
		Next.OnClick -= NextBtnClick;
		InviteFriend.OnClick -= InviteBtnClick;
		backBtn.OnClick -= BackBtnClick;

		FacebookManager.sessionOpenedEvent -= LoginSuccess;
		GameFacebook.LeaderBoardDataLoaded -= LeaderBoardDataLoaded;
		GameFacebook.NewHighScoreToSubmit -= newHighScore;
		GameFacebook.BestScoreLoaded -= HandleBestScoreLoaded;
		GameFacebook.ScoreSubmitted -= HandleScoreSubmitted;

		App42Leaderboard.OnUserIdAcquired -= OnUserIdAcquired;
		App42ScoreSubmitResponse.OnSubmitResponse -= OnScoreSubmitReponse;
		App42GetScoreByUserReponse.OnScoreResponse -= OnScoreGetResponse;
		App42FacebookScoreRetrieveReponse.OnFacebookRetrieveResponse -= OnFacebookScoreRetrieveResponse;
		App42ScoreEditReponse.OnScoreEditResponse -= OnScoreEditResponse;

	}

	// Update is called once per frame
	void Update () {
		if(isShowing){
			if(Input.GetKeyDown(KeyCode.Escape)){
				BackBtnClick();
			}
		}
	}

	/// <summary>
	/// Runs once with the round's results. It chooses the heading text, updates the saved best
	/// score and level, animates the score and the bar, and then starts the leaderboard chain for
	/// the current mode.
	/// </summary>
	public void show(bool isWon,int score,int soldierKilled,int vehicleKilled,int Coins,float AdernalineLEvel) {

		GC.ShowPHContent("level_complete");
		GC.showInterstitial ();
		StartCoroutine (showScore (score));
		// The previous best is read before any save, so the comparison below is against the old
		// value.
		int BestScore = GC.isSurvivalMod ? PreferenceManager.getSurvivalBestScore() : PreferenceManager.getBestScore ();
		if (GC.isSurvivalMod) {
			HeadingText.text = "Score";
			HeadingText2.text = score.ToString ();
		} else {
			HeadingText.text = isWon ? "COMPLETED" : "FAILED";
			HeadingText2.text = "LEVEL " + PreferenceManager.getGameLevel ().ToString ();
		}

		// The test is strictly greater: with a best of 100, a score of 100 leaves
		// submitSurvivalScore false, so OnUserIdAcquired only fetches friends' scores.
		if (score > BestScore) {
			
			if (GC.isSurvivalMod) {
				submitSurvivalScore = true;
				PreferenceManager.setSurvivalBestScore(score);
			}
			else {
				PreferenceManager.setBestScore (score);
			}
			BestScore = score;

		}
		BestScoreText.text = BestScore.ToString ();
		SoldierKilledText.text = soldierKilled.ToString ();
		VehicleKilledText.text = vehicleKilled.ToString ();
		CoinsText.text = Coins.ToString ();

		// A level of 0.4 tweens the bar to 4.2 over 2 s, starting 1.5 s after show.
		LeanTween.scaleX (adernalineBar, AdernalineLEvel * maxBarScale, adrenalineTweenTime).setEase (LeanTweenType.easeOutBack).setDelay (1.5f);

		if (isWon) {
			GC.playSound(GC.getSoundManager().levelComplete);
			Next.gameObject.SetActive(true);
			Retry.gameObject.SetActive(false);
			// The level is read before the increment, so the value submitted is the level just
			// finished: winning level 3 submits 3 and stores 4.
			scoreToSubmit = PreferenceManager.getGameLevel();
			PreferenceManager.incrementGameLevel();
		} else {
			GC.playSound(GC.getSoundManager().levelFail);
			Next.gameObject.SetActive(false);
			Retry.gameObject.SetActive(true);
		}

		// Survival mode always submits the raw score, replacing the level number set above even
		// after a win.
		if (GC.isSurvivalMod) {
			scoreToSubmit = score;
		}

		hasWon = isWon;
		if (GC.isSurvivalMod) {
			// With a valid session the App42 chain starts at once. Otherwise it waits for the
			// OnUserIdAcquired event.
			if (FacebookAndroid.isSessionValid ()) {
				OnUserIdAcquired ();
				
				FaceBookButton.SetActive (false);
			}
		} else if (GameFacebook.instance.loggedIn) {
			FaceBookButton.SetActive (false);
			// Leads to BestScoreLoaded, which then saves the score or loads the leaderboard.
			GameFacebook.instance.GetMyScore ();
		}      	
	}
	/// <summary>
	/// Counts up by 5 each frame and then writes the exact score. For 12 it shows 0, 5, 10 and then
	/// 12; for a negative score the loop never runs.
	/// </summary>
	IEnumerator showScore(int score){
		for(int i = 0; i <= score; i+=5){
			ScoreText.text = i.ToString();
			yield return new WaitForEndOfFrame();
		}
		ScoreText.text = score.ToString();
	}

	public void retryBtnClick(){
		GC.levelToLoad = "MainScene";
		GC.isComingFromLevelComplete = true;
		Application.LoadLevel ("StoreScene");
 	}

	public void InviteBtnClick() {
		if (GC.isSurvivalMod) {
			if (FacebookAndroid.isSessionValid ()) {
				survivalLeaderBoard.inviteFriend();
			}
		} else if (GameFacebook.instance.loggedIn) {
			GameFacebook.instance.InvitePlayer ();
		}
	}

	public void NextBtnClick(){
		UtilMethods.resumeGame ();
		GC.levelToLoad = "MainScene";
		GC.isComingFromLevelComplete = true;
		Application.LoadLevel ("StoreScene");
	}

	public void BackBtnClick(){
	
		UtilMethods.resumeGame();
		Application.LoadLevel ("StartScene");
	}

	/// <summary>
	/// Survival mode logs in through FacebookAndroid directly, and the session event later hides
	/// the button through LoginSuccess. Level mode goes through GameFacebook.
	/// </summary>
	public void onLoginPressed() {
		if (GC.isSurvivalMod) {
			FacebookAndroid.loginWithReadPermissions (new string[]{"email"});
		} else {
			GameFacebook.instance.Login ();
		}
	}
	/// <summary>
	/// Last step of the level-mode save path: a finished save triggers the leaderboard fetch.
	/// </summary>
	void HandleScoreSubmitted ()
	{
		GameFacebook.instance.GetLeaderBoard ();
	}
	
	/// <summary>
	/// Keeps the higher of the remote and local bests, for example remote 9 and local 7 stores 9. A
	/// win then saves scoreToSubmit, and the ScoreSubmitted event reloads the leaderboard; a loss
	/// loads the leaderboard directly.
	/// </summary>
	void HandleBestScoreLoaded (int obj)
	{
		int score = PreferenceManager.getBestScore ();
		
		if (obj > score) {
			PreferenceManager.setBestScore (obj);
			score = obj;
		}
		
		BestScoreText.text = score.ToString ();
		
		if (hasWon) {
			GameFacebook.instance.SaveScore (scoreToSubmit);
		} else {
			GameFacebook.instance.GetLeaderBoard ();
		}
		
	}
	
	void LoginSuccess ()
	{
		Debug.Log (" *** GameFacebook >> LoginSuccess *** ");
		FaceBookButton.SetActive (false);
	}

	/// <summary>
	/// Fills one prefab row for each picture, stopping after ten. The names and scores lists are
	/// read at the same index, so each must be at least as long as pics. LeaderboardPanelRecords
	/// needs as many entries as the rows shown.
	/// </summary>
	void LeaderBoardDataLoaded (List<Texture2D> pics, List<string> names, List<double> scores)
	{

		LeaderboardPanel.SetActive (true);

		int i;
		for(i=0; i < pics.Count ; i++)
		{
			if(i < 10)
			{
				GameObject leaderboardItem = LeaderboardPanelRecords[i];
				leaderboardItem.SetActive(true);
				leaderboardItem.transform.parent = ScrollContent;
				print ("Name: " + names[i] + "   Score: " + scores[i]);
				// Only the first space-separated word of a name is shown.
				if(names[i].Contains(" "))
					names[i] = names[i].Split(' ')[0];
				leaderboardItem.transform.FindChild("Name").gameObject.GetComponent<tk2dTextMesh>().text
					 = names[i];
				// Level-mode scores are level numbers, so 7 shows as "LVL 7"; survival scores show
				// without a prefix.
				leaderboardItem.transform.FindChild("Score").gameObject.GetComponent<tk2dTextMesh>().text
					 = (GC.isSurvivalMod ? string.Empty : "LVL ") + scores[i].ToString();
				
				tk2dSprite placeholder = leaderboardItem.transform.FindChild("Sprite").gameObject.GetComponent<tk2dSprite>();
				// The placeholder's size is used only in the log lines below.
				Bounds prevBounds = placeholder.GetBounds();
				float prevWidth = prevBounds.size.x;
				float prevHeight = prevBounds.size.y;
				

				// Builds a sprite from the downloaded texture covering the whole image with its
				// anchor at the corner, placed where the placeholder sits. The placeholder is then
				// hidden.
				GameObject avatar = tk2dSprite.CreateFromTexture(pics[i],tk2dSpriteCollectionSize.PixelsPerMeter(1),
				                                               new Rect(0, 0, pics[i].width,
				         pics[i].height), new Vector2(0, 0f)) ;
				avatar.transform.position = placeholder.transform.position;
				Bounds bounds = avatar.GetComponent<tk2dSprite>().GetBounds();
				
				// Assigning the parent after setting the position keeps the world position, so the
				// avatar stays on the placeholder's spot.
				avatar.transform.parent = placeholder.transform.parent;

				Debug.Log(" *** GameFacebook >> scale *** " + avatar.transform.localScale.ToString());
				Debug.Log(" *** GameFacebook >> orig *** " + prevWidth + "," + prevHeight);

				Debug.Log(" *** GameFacebook >> new *** " + bounds.size.x + "," + bounds.size.y );
				
				placeholder.gameObject.SetActive(false);
				
			}
			else
				break;
		}

		// Re-measured after the rows are moved under ScrollContent so that the scroll range covers
		// them.
		tk2dUIScrollableArea ScrollView = LeaderboardPanel.GetComponent<tk2dUIScrollableArea>();
		ScrollView.ContentLength = ScrollView.MeasureContentLength();
	}
	void newHighScore(){
		
	}
	/// <summary>
	/// Survival mode only. With no stored score id ("none") it fetches the user's score, and
	/// OnScoreGetResponse continues from there. With an id and a new best it edits that score.
	/// Otherwise it goes straight to friends' scores.
	/// </summary>
	void OnUserIdAcquired()
	{
		if (GC.isSurvivalMod) {
			if(survivalLeaderBoard == null)
				survivalLeaderBoard = getSurvivalLeaderboard();
			Debug.Log("user acquired");

			if(PreferenceManager.getApp42UserScoreId().Equals("none"))
			{
				Debug.Log ("no score id found");
				survivalLeaderBoard.getUserScore();
			}
			else
			{
				if(submitSurvivalScore)
				{
					Debug.Log ("score found,editing previous with id : " + PreferenceManager.getApp42UserScoreId());

					survivalLeaderBoard.editUserScore(scoreToSubmit);
				}
				else 
				{
					Debug.Log ("already submitted");
					survivalLeaderBoard.getFacebookFriendsScore();
				}
					
			}
		
		}
	}

	void OnScoreSubmitReponse(AssemblyCSharp.App42ScoreSubmitResponse.RESPONSE code,string scoreId,int errorCode)
	{ 
		if(survivalLeaderBoard == null)
			survivalLeaderBoard = getSurvivalLeaderboard();

		if (code == App42ScoreSubmitResponse.RESPONSE.SUCCESS) {
			Debug.Log ("Score submitted successfully");
			// An id that is already stored is kept; only the first submission records one.
			if(PreferenceManager.getApp42UserScoreId().Equals("none"))
				PreferenceManager.setApp42UserScoreId(scoreId);
			survivalLeaderBoard.getFacebookFriendsScore();
		} else if (code == App42ScoreSubmitResponse.RESPONSE.FAILURE) {
			Debug.Log ("SUBMIT FAILURE : " + errorCode);
		} 
	}

	/// <summary>
	/// For a first lookup it adopts the server's first score id and raises the local best to that
	/// value. It edits only if scoreToSubmit is strictly higher: a server value of 800 against 650
	/// fetches friends and stores 800 as the local best.
	/// </summary>
	void OnScoreGetResponse(App42GetScoreByUserReponse.RESPONSE code,IList<Score> scoreList,int errorCode)
	{
		if(survivalLeaderBoard == null)
			survivalLeaderBoard = getSurvivalLeaderboard();
		
		if (code == App42GetScoreByUserReponse.RESPONSE.SUCCESS) {
			if(scoreList != null)
			{
				
				for (int i = 0; i < scoreList.Count; i++) {
					
					Debug.Log ("UserName:" + scoreList [i].GetUserName () + "\t\tScore:" + scoreList [i].GetValue());
				}
				
			}
			
			if(PreferenceManager.getApp42UserScoreId().Equals("none"))
			{
				Debug.Log ("found previous so editing it");
				PreferenceManager.setApp42UserScoreId(scoreList[0].GetScoreId());
				if((int) scoreList[0].GetValue() > PreferenceManager.getSurvivalBestScore())
				{
					PreferenceManager.setSurvivalBestScore((int) scoreList[0].GetValue());
				}
				if(scoreToSubmit > (int) scoreList[0].GetValue())
					survivalLeaderBoard.editUserScore(scoreToSubmit);
				else
					survivalLeaderBoard.getFacebookFriendsScore();
			}
			
			
		}else if (code == App42GetScoreByUserReponse.RESPONSE.FAILURE) {
			// No score exists for this user yet, so the first score is submitted.
			// OnScoreSubmitReponse then stores its id.
			if(errorCode == GC.App42ErrorCode.USER_NOT_FOUND)
			{
				Debug.Log ("saving new score");
				survivalLeaderBoard.submitUserScore(scoreToSubmit);
				PreferenceManager.setSurvivalBestScore(Mathf.Max(scoreToSubmit, PreferenceManager.getSurvivalBestScore()));
			}
			else 
				Debug.Log ("GET FAILURE : " + errorCode);
		}
	}
	/// <summary>
	/// Builds parallel lists of user names, scores and picture slots, starting one avatar download
	/// per entry. loadNames then swaps the names in and hands everything to LeaderBoardDataLoaded.
	/// </summary>
	void OnFacebookScoreRetrieveResponse(App42FacebookScoreRetrieveReponse.RESPONSE code,IList<Score> scoreList,int errorCode)
	{
		if (code == App42FacebookScoreRetrieveReponse.RESPONSE.SUCCESS) {
			
			Debug.Log ("SUCCESSFULLY FETCHED FB LIST");
			if(scoreList != null)
			{
				fbIds = new List<string>();
				fbDPURL = new List<string>();
				fbScores = new List<double>();
				fbPictures = new List<Texture2D>();
				for (int i = 0; i < scoreList.Count; i++) {
					
					Debug.Log ("UserName:" + scoreList [i].GetUserName () + "\t\tScore:" + scoreList [i].GetValue());
					
					fbIds.Insert(i,scoreList[i].GetUserName());
					fbScores.Insert(i,scoreList[i].GetValue());
					
					Debug.Log("pcuter url" + scoreList[i].GetFacebookProfile().GetPicture());
					
					// The slot is reserved as null so that LoadAvatar can fill it by index in any
					// completion order.
					fbPictures.Insert(i,null);
					StartCoroutine(LoadAvatar(i,scoreList[i].GetFacebookProfile().GetPicture(),scoreList.Count));
					
				}

				StartCoroutine(loadNames());
				
			}
			else
			{
				Debug.Log ("FB LIST IS EMPTY");
			}
			
		} else if (code == App42FacebookScoreRetrieveReponse.RESPONSE.FAILURE) {
			Debug.Log ("FACEBOOK FAILURE : " + errorCode);
		}
		
	}

	/// <summary>
	/// Requests names one at a time: onGetUsername writes to currentLoadingIndex, so the loop waits
	/// on isLoading before moving on. The Count check skips waiting for pictures when the list is
	/// empty, since no download would ever set picturesLoaded.
	/// </summary>
	IEnumerator loadNames()
	{
		yield return null;
		for(int i =0;i<fbIds.Count;i++) {
			isLoading = true;
			currentLoadingIndex = i;
			string request = fbIds[i] + "?fields=name";
			Facebook.instance.graphRequest (request, HTTPVerb.GET, onGetUsername);
			while (isLoading)
				yield return null;
		}
		while (!picturesLoaded && fbIds.Count > 0) {
			yield return null;
		}
		LeaderBoardDataLoaded(fbPictures,fbIds,fbScores);
	}
	void onGetUsername(string error, object result) {
		
		Utils.logObject(result);
		Debug.Log (result);
		Hashtable r = result as Hashtable;
		// On an error the entry keeps its App42 user name.
		string name = error == null ? r["name"] as string : fbIds [currentLoadingIndex];
		Debug.Log ("Facebook user name : " + name);
		fbIds [currentLoadingIndex] = name;
		isLoading = false;
	}

	/// <summary>
	/// Downloads one avatar and stores it in its reserved slot. The download that brings the count
	/// up to the total marks all pictures as loaded.
	/// </summary>
	IEnumerator LoadAvatar(int index,String url,int leaderboardTotal)
	{
		yield return null;

		WWW www = new WWW(url);
		yield return www;

		float elapsedTime = 0f;
		while(!www.isDone)
		{
			elapsedTime += Time.deltaTime;
			if(elapsedTime >= 4f)
				break;
			yield return null;
		}
		
		fbPictures[index] = www.texture;
		
		// With three entries, the third download to finish raises the count to 3 and sets the flag
		// that loadNames is waiting for.
		if(++leaderboardCount >= leaderboardTotal)
		{
			picturesLoaded = true;
		}
	}

	void OnScoreEditResponse(App42ScoreEditReponse.RESPONSE code,IList<Score> scoreList,int errorCode)
	{
		if(survivalLeaderBoard == null)
			survivalLeaderBoard = getSurvivalLeaderboard();

		// A successful edit leads to the same friends' score fetch as a new submission.
		if (code == App42ScoreEditReponse.RESPONSE.SUCCESS) {
			Debug.Log ("SCORE EDITED SUCCCESSFULLY, CALLING FACEBOOK");
			survivalLeaderBoard.getFacebookFriendsScore();
		} else if (code == App42ScoreEditReponse.RESPONSE.FAILURE) {
			Debug.Log ("UNABLE TO  EDIT SCORE : " + errorCode);
		}
	}

}
