/*
 * Drives the pause panel: its resume, menu and retry buttons, Escape as a resume shortcut, and a
 * hint panel showing three of four hints. Handlers are attached in OnEnable and detached in
 * OnDisable. Resume restarts the game, turns the HUD controller back on and hides this panel. Menu
 * and retry resume the game, call GC.showInterstitial and load another scene.
 */
using UnityEngine;


/// <summary>
/// Pause script.
/// </summary>
public class PauseScript : MonoBehaviour {
	private enum  Hint{ AIR_STRIKE = 1, MEDIKITS = 2, ADRENALINE = 3, GIFT = 4}

	public tk2dUIItem btnResume;
	public tk2dUIItem btnMenu;
	public tk2dUIItem btnRetry;
	public HUDScript HUD;

	public Sprite AirStrikeSprite;
	public Sprite MediKitsSprite;
	public Sprite AdrenalineSprite;
	public Sprite GiftSprite;
	public GameObject HintPanel;

	void OnEnable ()
	{
		btnResume.OnClick += onResumePressed;
		btnMenu.OnClick += onMenuPressed;
		btnRetry.OnClick += onRetryPressed;

		// Hints are rebuilt on every enable, so each pause can show a different set.
		loadHint();
	}

	void OnDisable()
	{
		btnResume.OnClick -= onResumePressed;
		btnMenu.OnClick -= onMenuPressed;
		btnRetry.OnClick -= onRetryPressed;
	}

	void Start () {
		loadHint();
	}

	void Update() {
		// Escape resumes only when the tutorial was shown, no level complete/fail panel is
		// showing, and the game is paused.
		if (PreferenceManager.getTutorialShown()) {
			if(!LevelCompleteFailSCript.isShowing) {
				if(Input.GetKeyDown(KeyCode.Escape)) {
					if(UtilMethods.isPaused())
						onResumePressed();
					
				}
			}
		}
	}
	
	public void onRetryPressed()
	{
		Debug.Log ("Menu");
		UtilMethods.resumeGame ();
		GC.showInterstitial ();
		Application.LoadLevel ("WaitScene");
	}

	public void onMenuPressed()
	{
		Debug.Log ("Menu");
		GC.showInterstitial ();
		UtilMethods.resumeGame ();
		Application.LoadLevel("StartScene");
	}

	public void onResumePressed()
	{
		UtilMethods.resumeGame ();
		HUD.Controller.SetActive (true);
		gameObject.SetActive (false);
	}

	private void loadHint() {
		// Random.Range(0, 320) gives 0–319, and dividing by 80 gives 0–3. So val is 1–4 with equal
		// odds and names the one hint left out. For example, 200/80 = 2, so val 3 skips
		// ADRENALINE.
		int val = Random.Range (0, 320)/80 + 1;
		int j = 0;

		for (int i = 1; i <= 4; i++) {
			if (i == val)
				continue;
			// j counts the slots filled, so the three remaining hints fill Hint1 to Hint3 in enum
			// order.
			j++;
			switch ((Hint)i) {
			case Hint.MEDIKITS:
				HintPanel.transform.FindChild ("Hint" + j).FindChild ("Icon").GetComponent<SpriteRenderer> ().sprite = MediKitsSprite;
				HintPanel.transform.FindChild ("Hint" + j).FindChild ("Text").GetComponent<TextMesh> ().text = "Use Medikit To Fill The Energy Bar Of Your " + System.Environment.NewLine + "Soldiers";
				break;
			case Hint.AIR_STRIKE:
				HintPanel.transform.FindChild ("Hint" + j).FindChild ("Icon").GetComponent<SpriteRenderer> ().sprite = AirStrikeSprite;
				HintPanel.transform.FindChild ("Hint" + j).FindChild ("Text").GetComponent<TextMesh> ().text = "Call The Air Strike To Destroy All Enemy " + System.Environment.NewLine + "Troops";
				break;
			case Hint.GIFT:
				HintPanel.transform.FindChild ("Hint" + j).FindChild ("Icon").GetComponent<SpriteRenderer> ().sprite = GiftSprite;
				HintPanel.transform.FindChild ("Hint" + j).FindChild ("Text").GetComponent<TextMesh> ().text = "Receive Gift After Every Hour";
				break;
			case Hint.ADRENALINE:
				HintPanel.transform.FindChild ("Hint" + j).FindChild ("Icon").GetComponent<SpriteRenderer> ().sprite = AdrenalineSprite;
				HintPanel.transform.FindChild ("Hint" + j).FindChild ("Text").GetComponent<TextMesh> ().text = "Keep Your Soldiers Energized With Non Stop" + System.Environment.NewLine + "Battles ";
				break;        
			}
		}
	}
}
