/*
 * Runs the level-complete panel's three buttons. Handlers are attached in OnEnable and removed in
 * OnDisable, so clicks count only while the panel is active. Menu and next resume the game before
 * loading a scene. Retry resets GC attributes and loads WaitScene.
 */
using UnityEngine;

public class LevelCompleteScript : MonoBehaviour {
	public tk2dUIItem btnMenu;
	public tk2dUIItem btnRetry;
	public tk2dUIItem btnNext;
	public HUDScript HUD;

	void OnEnable ()
	{
		btnRetry.OnClick += onRetryPressed;
		btnMenu.OnClick += onMenuPressed;
		btnNext.OnClick += onNextPressed;
	}

	void OnDisable()
	{
		btnRetry.OnClick -= onRetryPressed;
		btnMenu.OnClick -= onMenuPressed;
		btnNext.OnClick -= onNextPressed;
	}

	void Start () {
	
	}
	
	public void onMenuPressed()
	{
		UtilMethods.resumeGame ();
		Application.LoadLevel("StartScene");
	}

	public void onRetryPressed()
	{
		GC.resetAttributes ();
		Application.LoadLevel("WaitScene");
	}

	public void onNextPressed()
	{
		UtilMethods.resumeGame ();
		// Next goes to StoreScene first. The target level and the flag are set before the load, so
		// they are already in place when StoreScene starts.
		GC.levelToLoad = "MainScene";
		GC.isComingFromLevelComplete = true;
		Application.LoadLevel ("StoreScene");
	}
}
