/*
 * Drives the in-game HUD. It keeps the airstrike, medic and coin labels in step with
 * PreferenceManager, and scales the kill and spawn progress bars. It routes the airstrike, medic,
 * suicider and pause buttons to their actions, and shows the end-of-level screen. Button and timer
 * handlers are attached in OnEnable and removed in OnDisable. The airstrike stays locked from its
 * click until CircularTimerScript reports completion. While the tutorial has not been shown, the
 * airstrike and medic buttons start hidden, and pressing them raises the static tutorial events.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;
public class HUDScript : MonoBehaviour {
	public TextMesh airstrikeCount;
	public TextMesh enemyKillCount;
	public TextMesh enemySpawnCount;
	public TextMesh coinsCount;
	public TextMesh MedicsCount;
	public TextMesh SuiciderCount;
	public AirstrikeScript airstrike;
	public tk2dUIItem btnAirstrike;
	public tk2dUIItem btnMedic;
	public tk2dUIItem btnSuicider;
	public tk2dUIItem btnPause;
	public UnitSpawnerScript unitSpawner;
	public GameObject airstrikeOverlay;
	public CircularTimerScript airstrikeTimer;
	public GameObject enemyKillBar;
	public GameObject enemySpawnBar;
	public float enemyKillBarMaxScale = 36f;
	public float enemySpawnBarMaxScale = 36f;
	public GameObject Controller;
	public GameObject PauseScreen;
	public GameObject LevelFailScreen;
	public GameObject LevelCompleteScreen;
	public LevelCompleteFailSCript levelCompletePrefab;

	/// <summary>
	/// Static event behind a public add/remove pair, so subscribers belong to no HUD instance and
	/// keep receiving calls until they remove themselves; raised only while the tutorial has not
	/// been shown.
	/// </summary>
	private static event Action onTutorialAirstrikePressed;
	public static event Action OnTutorialAirstrikePressed {
		add { onTutorialAirstrikePressed += value;}
		remove { onTutorialAirstrikePressed -= value; }
	}

	private static event Action onTutorialMedicPressed;
	public static event Action OnTutorialMedicPressed {
		add {onTutorialMedicPressed += value; }
		remove { onTutorialMedicPressed -= value; }
	}

	private bool isAirstrikeActivated;
	public GameObject KillBarBg;

	void Start ()
	{
		// The flag is static and outlives the previous level, so it is cleared here before Escape
		// handling in Update reads it.
		LevelCompleteFailSCript.isShowing = false;
		updateAirstrikeCount();
		updateMedics ();
		updateCoinsCount ();

		//if tutorial is shown, dont show these buttons....
		if (!PreferenceManager.getTutorialShown ()) {
			btnAirstrike.gameObject.SetActive(false);
			btnMedic.gameObject.SetActive(false);
		}
	}

	void Update() {
		// Escape pauses only after the tutorial has been shown, while no end-of-level screen is
		// up, and when the game is not already paused.
		if (PreferenceManager.getTutorialShown()) {
			if(!LevelCompleteFailSCript.isShowing) {
				if(Input.GetKeyDown(KeyCode.Escape)) {
					if(!UtilMethods.isPaused())
						onPauseClicked();
				}
			}
		}
	}

	void OnEnable()
	{
		btnAirstrike.OnClick += OnAirStrikeClicked;
		btnMedic.OnClick += onMedicClicked;
		btnSuicider.OnClick += onSuiciderClicked;		
		// The timer event is static, so this handler runs for any CircularTimerScript completion;
		// the id argument is not examined.
		CircularTimerScript.onTimerComplete += airstrikeTimerComplete;
		btnPause.OnClick += onPauseClicked;
	}

	void OnDisable()
	{
		btnAirstrike.OnClick -= OnAirStrikeClicked;
		btnMedic.OnClick -= onMedicClicked;
		btnSuicider.OnClick -= onSuiciderClicked;
		
		CircularTimerScript.onTimerComplete -= airstrikeTimerComplete;
		btnPause.OnClick -= onPauseClicked;
	}

	/// <summary>
	/// Ends the airstrike lock set in OnAirStrikeClicked: clears the flag, re-enables the button
	/// component and hides the overlay.
	/// </summary>
	public void airstrikeTimerComplete(int id)
	{
		isAirstrikeActivated = false;
		btnAirstrike.enabled = true;
		airstrikeOverlay.SetActive(false);
	}

	public void onPauseClicked()
	{
		UtilMethods.pauseGame ();
		Controller.SetActive (false);
		PauseScreen.SetActive (true);
	}

	public void onMedicClicked()
	{
		// With zero medics nothing happens, not even the sound.
		if (PreferenceManager.getMedicSupport() > 0)
		{
			if(!PreferenceManager.getTutorialShown()) {
				// The tutorial hook fires before the medic is consumed, so a listener still sees
				// the old count.
				if(onTutorialMedicPressed != null)
					onTutorialMedicPressed();
			}
			//reduce medic support.
			PreferenceManager.subMedicSupport();

			//spawn medics at player position.
			unitSpawner.SpawnMedic();

			//update respective UI counts.
			updateMedics ();

			// Once the last medic is spent the button is hidden; Start does not show it again.
			if(PreferenceManager.getMedicSupport() == 0)
			{
				btnMedic.gameObject.SetActive(false);
			}

			GC.playSound(btnMedic.audio);
		}
	}

	public void onSuiciderClicked()
	{
		GC.getObjectHandler ().releaseSuicider (SuiciderCount);
	}



	public void OnAirStrikeClicked ()
	{
		if (PreferenceManager.getAirstrikeCount () > 0)
		{
			// The flag blocks a second strike until airstrikeTimerComplete runs. A click while
			// locked still plays the sound but consumes nothing.
			if(!isAirstrikeActivated)
			{
				if(!PreferenceManager.getTutorialShown()) {
					if(onTutorialAirstrikePressed != null)
						onTutorialAirstrikePressed();
					
				}
				isAirstrikeActivated = true;
				PreferenceManager.reduceAirstrike ();
				updateAirstrikeCount ();
				airstrike.beginStrike ();
				airstrikeOverlay.SetActive (true);
				// Disables the tk2dUIItem component rather than the GameObject, so the button
				// stays visible under the overlay.
				btnAirstrike.enabled = false;
				airstrikeTimer.beginTimer ();
			}
			GC.playSound(btnAirstrike.audio);
		}
	}

	private void updateAirstrikeCount()
	{
		airstrikeCount.text = string.Empty + PreferenceManager.getAirstrikeCount ();
	}

	public void updateEnemyKillCount()
	{
		//calculate offset for killBar.
		updateEnemyKillBar ();
	}

	public void updateMedics()
	{
		MedicsCount.text = PreferenceManager.getMedicSupport ().ToString ();
	}

	private void updateEnemyKillBar()
	{
		float killCount = 0;

		// The bar counts kills within the current spawn cycle. For example, with a cycle of 6 and
		// 9 kills, 9 % 6 = 3, and with a max scale of 36 the offset is 36 / 6 * 3 = 18.
		if(!PreferenceManager.getTutorialShown())
			killCount = GC.Enemy_Killed_Count % GC.Tutorial_Spawn_Counter;
		else
			killCount = GC.Enemy_Killed_Count % GC.Unit_Spawn_Counter;

		float offset = enemyKillBarMaxScale/(PreferenceManager.getTutorialShown() ? GC.Unit_Spawn_Counter : GC.Tutorial_Spawn_Counter) * killCount;
		// A full cycle leaves a remainder of 0, which would collapse the bar. The bar is drawn
		// full instead, and then reset.
		if(offset > enemyKillBarMaxScale ||  offset == 0)
		{
			offset = enemyKillBarMaxScale;
		}

		LeanTween.scaleX (enemyKillBar, offset, 0.5f);
		if(offset == enemyKillBarMaxScale)
		{
			// Waits 1 s, longer than the 0.5 s tween, so the full bar is seen before it drops back
			// to scale 1.
			Invoke("resetEnemyKillBAr",1f);
		}
	}

	private void resetEnemyKillBAr()
	{
		enemyKillBar.transform.localScale = new Vector3(1,1,1);
	}

	public void updateEnemySpawnCount()
	{
		EnemySpawnerScript enemySpawner = GC.getObjectHandler ().enemySpawner;
		// Fills in proportion to enemies spawned so far. With 20 enemies in the level and 5
		// spawned, 36 / 20 * 5 = 9. A count of 0 is shown as a full bar.
		float offset = enemySpawnBarMaxScale/enemySpawner.totalEnemyInLevel * enemySpawner.counter;
	
		if(offset > enemySpawnBarMaxScale ||  offset == 0)
		{
			offset = enemySpawnBarMaxScale;
		}

		enemySpawnBar.transform.localScale = new Vector3(offset, enemySpawnBar.transform.localScale.y, enemySpawnBar.transform.localScale.z);
	}


	public void updateCoinsCount()
	{
		coinsCount.text = "$" + PreferenceManager.getCoins ().ToString ();
	}

	public void onLevelFail()
	{
		// The check on GC.isLevelCompleteShown keeps a second end screen from being built. The
		// score passed on is 10 points per kill.
		if (!GC.isLevelCompleteShown) {
			Controller.SetActive (false);
			LevelCompleteFailSCript instance = Instantiate (levelCompletePrefab) as LevelCompleteFailSCript;
			instance.transform.parent = gameObject.transform;
			// z of -20 places the screen in front of the HUD's own elements.
			instance.transform.localPosition = new Vector3 (0, 0, -20);
			instance.show (false, GC.Enemy_Killed_Count * 10, GC.ENEMIES_KILLED, GC.VEHICLES_KILLED, GC.CoinsCollected, AdrenalineManager.AdrenalineValue);
			AdrenalineManager.isInGameplay = false;
		}
	}

	public void onLevelComplete()
	{
		if (!GC.isLevelCompleteShown) {
			Controller.SetActive (false);
			LevelCompleteFailSCript instance = Instantiate (levelCompletePrefab) as LevelCompleteFailSCript;
			instance.transform.parent = gameObject.transform;
			instance.transform.localPosition = new Vector3 (0, 0, -20);
			instance.show (true, GC.Enemy_Killed_Count * 10, GC.ENEMIES_KILLED, GC.VEHICLES_KILLED, GC.CoinsCollected, AdrenalineManager.AdrenalineValue);
			AdrenalineManager.isInGameplay = false;
		}
	}

	public void animateSpawnBar() {
		// Squashes the bar background, then tweens it back over 0.2 s to give a short pulse.
		KillBarBg.transform.localScale = new Vector3(0.8f, 1.2f, 1f);
		LeanTween.scale(KillBarBg, Vector2.one, 0.2f);
	}
}
