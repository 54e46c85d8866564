/*
 * Store scene controller. It wires the main-menu button to load StartScene and also reacts to
 * Escape. Ad removal, from InAppHandler's event, is saved and applied the same way as in
 * StartScene.
 */
using UnityEngine;
using drarifen.gameControl;

public class StoreScene : MonoBehaviour {

	public tk2dUIItem MainMEnuBtn;

	private void Start () {
		GC.ShowPHContent("store_open");
		MainMEnuBtn.OnClick += onMainMenuBtnClicked;
		GC.showAdmob ();
	}

	private void Update () {
		// Escape is honored only once the tutorial is marked shown and the game is not paused.
		if (PreferenceManager.getTutorialShown () && Input.GetKeyDown (KeyCode.Escape) && !UtilMethods.isPaused ()) {
			onMainMenuBtnClicked ();
		}
	}

	public void onMainMenuBtnClicked()
	{
		Application.LoadLevel ("StartScene");
	}

	private void OnEnable()
	{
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
		InAppHandler.AdStatusRecieved -= HandleAdStatusRecieved;
	}

	public void RemoveAds()
	{
		PreferenceManager.SaveIsAdsRemoved();
		GC.AdsRemoved = true;
		GC.hideAdmob();
		
	}
}
