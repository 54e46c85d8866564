/*
 * Drives the main menu. On start it restores the camera position and sound state, plays a timed
 * gun-firing intro through two coroutines, and applies the stored ads choice. Buttons either glide
 * the camera between the main and mode-select positions with iTween or load other scenes, setting
 * GC flags before the load. The sound toggle writes through PreferenceManager and keeps
 * GC.isSoundEnabled, the music and the button sprite in step. Ad removal comes either from the
 * stored preference or from InAppHandler.AdStatusRecieved, which is subscribed in OnEnable and
 * dropped in OnDisable.
 */
using UnityEngine;
using System.Collections;

public class StartScene : MonoBehaviour {


	public GameObject camera;
	public tk2dUIItem storeBtn;
	public tk2dUIItem reStoreBtn;
	public GameObject bullet1;
	public GameObject bullet2;
	public GameObject bullet3;
	public GameObject bullet4;
	public GameObject Fire;
	public Animator Gun;
	public AudioSource shellSound;
	public AudioSource fireSound;
	public AudioSource MenuMusic;
	public SpriteRenderer soundButton;
	public Sprite[] soundSprites;
	
	public Transform mainPostion;
	public Transform modeSelectPosition;

	private void Start () 
	{
		// StoreMain sets this flag when returning here, so the camera jumps straight to the
		// mode-select view and keeps its own z. Clearing the flag makes the jump happen once.
		if (GC.isComingFromStore) {
			GC.isComingFromStore = false;
			camera.transform.position = new Vector3(modeSelectPosition.position.x, modeSelectPosition.position.y, camera.transform.position.z);
		}
		GC.isSoundEnabled = PreferenceManager.getSoundStatus ();
		// Index 0 is the sprite for sound enabled and index 1 for disabled, the same pairing
		// onSoundPressed uses.
		if (GC.isSoundEnabled) {
			soundButton.sprite = soundSprites[0];
		}
		else{
			soundButton.sprite = soundSprites[1];
		}
		AdrenalineManager.isInGameplay = false;
		storeBtn.OnClick += onStoreBtnClicked;
		GC.playSound (fireSound);
		StartCoroutine (bulletAnims ());
		StartCoroutine (fireAnim ());
		ShowAds();
	}

	private void OnEnable()
	{
		storeBtn.OnClick += onStoreBtnClicked;
		InAppHandler.AdStatusRecieved += HandleAdStatusRecieved;
		
	}

	void HandleAdStatusRecieved (bool adsRemoved)
	{
		if (adsRemoved) {
			RemoveAds();
		}
	}
	
	private void OnDisable()
	{
		storeBtn.OnClick -= onStoreBtnClicked;
		InAppHandler.AdStatusRecieved -= HandleAdStatusRecieved;
		
	}

	/// <summary>
	/// Timeline from Start: bullet1 and the shell sound at 1.0 s, bullet2 at 1.1 s, bullet3 and the
	/// menu music at 1.2 s, bullet4 at 1.3 s. At 4.3 s all four are hidden and the Gun animator is
	/// disabled.
	/// </summary>
	IEnumerator bulletAnims () {
		yield return new WaitForSeconds(1f);
		bullet1.SetActive (true);
		GC.playSound (shellSound);
		yield return new WaitForSeconds(0.1f);
		bullet2.SetActive (true);
		yield return new WaitForSeconds(0.1f);
		playMenuMusic ();
		bullet3.SetActive (true);
		yield return new WaitForSeconds(0.1f);
		bullet4.SetActive (true);
		yield return new WaitForSeconds(3f);
		bullet4.SetActive (false);
		bullet3.SetActive (false);
		bullet2.SetActive (false);
		bullet1.SetActive (false);
		Gun.enabled = false;
		shellSound.Stop ();
	}

	private void playMenuMusic () {
		// Reads the stored preference rather than GC.isSoundEnabled and refreshes the flag from
		// it.
		if (PreferenceManager.getSoundStatus ()) {
			MenuMusic.Play ();
			GC.isSoundEnabled = true;
		} else {
			GC.isSoundEnabled = false;
		}
	}
	/// <summary>
	/// Branches on the stored preference, so the saved value, the flag, the music and the sprite
	/// all flip together. Muting pauses the music rather than stopping it, so unmuting resumes it.
	/// </summary>
	public void onSoundPressed()
	{
		if (PreferenceManager.getSoundStatus ()) {
			PreferenceManager.setSoundStatus(false);
			GC.isSoundEnabled = false;
			MenuMusic.Pause();
			soundButton.sprite = soundSprites[1];
		} else {
			PreferenceManager.setSoundStatus(true);
			GC.isSoundEnabled = true;
			MenuMusic.Play ();
			soundButton.sprite = soundSprites[0];
		}

	}
	/// <summary>
	/// Each of the 3 passes flashes Fire four times in 0.1 s steps, then waits 0.4 s. That makes
	/// 1.1 s per pass, so fireSound stops after about 3.3 s.
	/// </summary>
	IEnumerator fireAnim () {
		for (int i = 0; i < 3; i ++) {
			Fire.SetActive (true);
			yield return new WaitForSeconds(0.1f);
			Fire.SetActive (false);
			yield return new WaitForSeconds(0.1f);
			Fire.SetActive (true);
			yield return new WaitForSeconds(0.1f);
			Fire.SetActive (false);
			yield return new WaitForSeconds(0.1f);
			Fire.SetActive (true);
			yield return new WaitForSeconds(0.1f);
			Fire.SetActive (false);
			yield return new WaitForSeconds(0.1f);
			Fire.SetActive (true);
			yield return new WaitForSeconds(0.1f);
			Fire.SetActive (false);
			yield return new WaitForSeconds(0.4f);
		}
		fireSound.Stop ();
	}
	
	private void Update () 
	{
		
	}

	/// <summary>
	/// The mode flag is set before the load so it is already in place when MainScene starts. The
	/// survival button sets it true instead.
	/// </summary>
	public void onStartBtnClicked()
	{

		GC.isSurvivalMod = false;
		Application.LoadLevel("MainScene");
	}

	public void onSurvivalBtnClicked()
	{
		GC.isSurvivalMod = true;
		Application.LoadLevel("MainScene");
	}
	
	public void onStoreBtnClicked()
	{
		Application.LoadLevel("StoreScene");
	}

	public void RemoveAds()
	{
		PreferenceManager.SaveIsAdsRemoved();
		GC.AdsRemoved = true;
		GC.hideAdmob();

	}

	/// <summary>
	/// If ads are not removed, ShowPHContent("main_menu") runs only while GC.isLaunched is true and
	/// then clears that flag, so later menu visits skip it.
	/// </summary>
	public void ShowAds()
	{
		GC.AdsRemoved = PreferenceManager.getIsAdsRemoved();
		if(GC.AdsRemoved)
		{
			GC.hideAdmob();
			RemoveAds();
		}
		else
		{
			GC.initTapJoy();
			GC.showAdmob();
			if (GC.isLaunched) {
				GC.ShowPHContent ("main_menu");
				GC.isLaunched = false;
			}
		}
	}

	public void onPlayButtonClicked()
	{
		// Switching the mode-select object off and back on after one fixed-update step reruns its
		// disable/enable callbacks. Meanwhile the camera glides there over 1 second.
		StartCoroutine (resetGameObject(modeSelectPosition.gameObject));
		iTween.MoveTo(camera, new Vector3(modeSelectPosition.position.x, modeSelectPosition.position.y, camera.transform.position.z), 1);
	}

	private IEnumerator resetGameObject(GameObject obj)
	{
		obj.SetActive (false);
		yield return new WaitForFixedUpdate ();
		obj.SetActive (true);
	}

	public void onBackToMainButtonClicked()
	{
		iTween.MoveTo(camera, new Vector3(mainPostion.position.x, mainPostion.position.y, camera.transform.position.z), 1);
	}

    public void onRestoreBtnClicked()
    {
        // The query covers just this one SKU, and no result is handled inside this class.
        string[] skuArray = { "cm3.noads" };
        Prime31.GoogleIAB.queryInventory(skuArray);
    }
}
