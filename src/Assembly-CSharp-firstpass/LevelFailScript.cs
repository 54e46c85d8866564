/*
 * Runs the level-failed panel's menu and retry buttons while it is enabled. Menu clears
 * GC.isGameOver and resumes the game before loading StartScene. Retry resets GC attributes and
 * loads WaitScene.
 */
using UnityEngine;

public class LevelFailScript : MonoBehaviour {
	public tk2dUIItem btnMenu;
	public tk2dUIItem btnRetry;
	public HUDScript HUD;

	void OnEnable ()
	{
		btnRetry.OnClick += onRetryPressed;
		btnMenu.OnClick += onMenuPressed;
	}
	
	void OnDisable()
	{
		btnRetry.OnClick -= onRetryPressed;
		btnMenu.OnClick -= onMenuPressed;
	}

	void Start () {
	}
	
	public void onMenuPressed()
	{
		GC.isGameOver = false;
		UtilMethods.resumeGame ();
		Application.LoadLevel("StartScene");
	}

	public void onRetryPressed()
	{
		GC.resetAttributes ();
		Application.LoadLevel("WaitScene");
	}
}
