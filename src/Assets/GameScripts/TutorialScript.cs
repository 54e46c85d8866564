/*
 * Runs the first-play tutorial as a chain of steps. Timed coroutines show and hide prompt objects
 * and spawn enemies. Static game events (kills, coin and unit pickups, airstrike and medic
 * presses) move the steps forward. Each handler acts once, guarded by a flag that is set in the
 * order the steps unlock. Finishing marks the tutorial shown and loads the store scene; after
 * that, Start only deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class TutorialScript : MonoBehaviour
{
	public ObjectHandler objectHandler;
	public BoxCollider airstrikeBlocker;
	public BoxCollider medicBlocker;
	public BoxCollider suicideBlocker;
	public BoxCollider iconBlocker;
	public SpriteRenderer heroSprite;
	public GameObject Joystick;

	private float WELCOME_SHOW_TIME=5;
	private Vector3 movementAnimScale = new Vector2(1.05f, 1.05f);
	private float MOVEMENT_ANIM_TIME=9;
	private bool firstCoinCollected=false;
	private bool firstEnemyKilled=false;
	private bool hasKilledMoreEnemies=false;
	private bool unitSpawned=false;
	private bool firstUnitCollected=false;
	private bool airstrikeCompleted=false;
	private bool medicCompleted=false;
	public GameObject welcomeComponent;
	public GameObject movementComponent;
	public GameObject enemyKillComponent;
	public GameObject coinComponent;
	public GameObject killMoreEnemiesComponent;
	public GameObject unitSpawnerComponent;
	public GameObject killToSpawnComponent;
	public GameObject getToUnit;
	public GameObject airStrikeComponent;
	public GameObject airstrikeButton;
	public GameObject medicComponent;
	public GameObject medicButton;
	public GameObject tutorialCompleteComponent;
	public GameObject coinArrow;
	private int t_enemyKillCounter=0;

	Vector3 baseHeroScale;
	/*
	 * delays
	 * */
	private float ENEMYKILL_START_DELAY=1;
	private float COINCOLLECT_START_DELAY=1;
	private float KILLMORE_START_DELAY=1;
	private float UNITSPAWNER_DELAY=7;
	private float AIRSTRIKE_DELAY=3;
	private float MEDIC_DELAY=3;
	private float GOTO_STORE_DELAY=5;



	/*
	 * Blink Scale
	 */
	public SpriteRenderer spawnerBar;
	private Vector3 iconScale = new Vector2(1.5f, 1.5f);

	private void OnEnable(){
		// Events are subscribed only while the tutorial is unshown, the same check OnDisable uses
		// to unsubscribe.
		if(!PreferenceManager.getTutorialShown()){
			EnemyUnitScript.TutorialKilledAction += onEnemyKilled;
			UnitScript.OnTutorialCoinCollected += onCoinCollected;
			UnitScript.OnFirstUnitCollected += onUnitCollected;
			HUDScript.OnTutorialAirstrikePressed += onAirstrikePressed;
			HUDScript.OnTutorialMedicPressed += onMedicPressed;
		}
	}

	private void OnDisable(){
		if(!PreferenceManager.getTutorialShown()){
			EnemyUnitScript.TutorialKilledAction -= onEnemyKilled;
			UnitScript.OnTutorialCoinCollected -= onCoinCollected;
			UnitScript.OnFirstUnitCollected -= onUnitCollected;
			HUDScript.OnTutorialAirstrikePressed -= onAirstrikePressed;
			HUDScript.OnTutorialMedicPressed -= onMedicPressed;
		}
	}

	// Use this for initialization
	void Start ()
	{
		if(!PreferenceManager.getTutorialShown()){
			playTutorial();
		}else{
			gameObject.SetActive(false);
		}
	}

	public void playTutorial(){
		welcomeComponent.SetActive(true);
		StartCoroutine("startMovementTutorial");
	}

	IEnumerator startMovementTutorial(){
		yield return new WaitForSeconds(WELCOME_SHOW_TIME);
		welcomeComponent.SetActive(false);
		movementComponent.SetActive(true);
		baseHeroScale = heroSprite.transform.localScale;
		// The hero pulses between its saved scale and movementAnimScale every 0.5 s until
		// finishMovementTutorial cancels the tween and restores baseHeroScale.
		LeanTween.scale(heroSprite.gameObject, movementAnimScale, 0.5f).setLoopPingPong();
		StartCoroutine("finishMovementTutorial");
	}

	IEnumerator finishMovementTutorial(){
		yield return new WaitForSeconds(MOVEMENT_ANIM_TIME);
		LeanTween.cancel(heroSprite.gameObject);
		heroSprite.transform.localScale=baseHeroScale;
		movementComponent.SetActive(false);

		objectHandler.enemySpawner.spawnForTutorial();
		StartCoroutine("startEnemyKillTutorial");
	}

	IEnumerator startEnemyKillTutorial(){
		yield return new WaitForSeconds(ENEMYKILL_START_DELAY);
		enemyKillComponent.SetActive(true);
	}

	/// <summary>
	/// Kills drive three steps in turn. The first kill shows the coin prompt. After it, kills are
	/// counted, and the third opens the unit spawner step. The next kill shows the get-to-unit
	/// prompt, and later kills change nothing.
	/// </summary>
	public void onEnemyKilled(Vector3 pos){
		if(!firstEnemyKilled){
			firstEnemyKilled = true;
			enemyKillComponent.SetActive(false);
			coinArrow.SetActive(true);

			coinArrow.SetActive(true);
			// The arrow sits 100 units up and right of the kill and pulses to double size until
			// the first coin is collected.
			coinArrow.transform.position = new Vector3(pos.x+100, pos.y+100, pos.z);
			LeanTween.scale(coinArrow,new Vector3(2,2), 0.2f).setLoopPingPong();
			coinComponent.SetActive(true);
		}else if(!hasKilledMoreEnemies){
			t_enemyKillCounter++;
			if(t_enemyKillCounter==3){
				hasKilledMoreEnemies = true;
				killMoreEnemiesComponent.SetActive(false);
				StartCoroutine("unitSpawnTutorialStart");
			}
		}else if(!unitSpawned){
			unitSpawned=true;
			killToSpawnComponent.SetActive(false);
			getToUnit.SetActive(true);
		}
	}
		
	public void onCoinCollected(){
		if(!firstCoinCollected){
			LeanTween.cancel(coinArrow);
			coinArrow.SetActive(false);
			firstCoinCollected = true;
			coinComponent.SetActive(false);
			StartCoroutine("startKillMoreTutorial");
		}
	}

	/*
	 * Kill More Enemies
	*/

	IEnumerator startKillMoreTutorial(){
		yield return new WaitForSeconds(KILLMORE_START_DELAY);
		killMoreEnemiesComponent.SetActive(true);
		// Three enemies are spawned, matching the count of 3 that onEnemyKilled waits for.
		for(int i=0; i<3; i++){
			objectHandler.enemySpawner.spawnForTutorial();
		}
	}

	/*
	 * Unit Tutorial
	 * */

	IEnumerator unitSpawnTutorialStart(){
		yield return new WaitForSeconds(KILLMORE_START_DELAY);
		StartCoroutine("unitBarAnimation");
		unitSpawnerComponent.SetActive(true);
		StartCoroutine("unitSpawnTutorialEnd");
	}

	IEnumerator unitBarAnimation(){
		while(true){
			// Flips the bar between red and white every 0.2 s; any other starting colour becomes
			// red first.
			spawnerBar.color = spawnerBar.color == Color.red ? Color.white : Color.red;
			yield return new WaitForSeconds(0.2f);
		}
	}

	IEnumerator unitSpawnTutorialEnd(){
		yield return new WaitForSeconds(UNITSPAWNER_DELAY);
		// StopCoroutine with a name stops only coroutines started by that name, which is why these
		// coroutines are started by string.
		StopCoroutine("unitBarAnimation");
		objectHandler.enemySpawner.spawnForTutorial();
		unitSpawnerComponent.SetActive(false);
		killToSpawnComponent.SetActive(true);
	}

	IEnumerator airStrikeStartTutorial(){
		yield return new WaitForSeconds(AIRSTRIKE_DELAY);
		// Five enemies spawn, and 3 s later the game is paused and the joystick hidden until the
		// airstrike is pressed.
		for(int i=0; i<5; i++){
			objectHandler.enemySpawner.spawnForTutorial();
		}
		StartCoroutine("disableControlsAndForceAirstrike");
	}

	IEnumerator disableControlsAndForceAirstrike(){
		yield return new WaitForSeconds(3);
		// Estimated time drives the pulse from real time, so it keeps animating even if pausing
		// stops scaled time.
		LeanTween.scale(airstrikeButton, iconScale, 0.2f).setLoopPingPong().setUseEstimatedTime(true);
		airStrikeComponent.SetActive(true);
		// The airstrike blocker is off only while this prompt is up; onAirstrikePressed turns it
		// back on.
		airstrikeBlocker.enabled = false;
		Joystick.SetActive(false);
		UtilMethods.pauseGame();
	}

	void onUnitCollected(){
		if(!firstUnitCollected){
			firstUnitCollected = true;
			getToUnit.SetActive(false);
			GC.getObjectHandler().HUD.btnAirstrike.gameObject.SetActive(true);
			StartCoroutine("airStrikeStartTutorial");
		}
	}

	void onAirstrikePressed(){
		if(!airstrikeCompleted){
			airstrikeCompleted = true;

			// Units lose half their health here, just before the medic button is revealed.
			reduceHealth();

			UtilMethods.resumeGame();
			Joystick.SetActive(true);
			LeanTween.cancel(airstrikeButton);
			airStrikeComponent.SetActive(false);
			airstrikeBlocker.enabled = true;
			GC.getObjectHandler().HUD.btnMedic.gameObject.SetActive(true);
			StartCoroutine("startMedicTutorial");
		}
	}

	IEnumerator startMedicTutorial(){
		yield return new WaitForSeconds(MEDIC_DELAY);
		medicComponent.SetActive(true);
		medicBlocker.enabled = false;
		LeanTween.scale(medicButton, iconScale, 0.2f).setLoopPingPong();
	}

	void onMedicPressed(){
		if(!medicCompleted){
			medicComponent.SetActive(false);
			medicBlocker.enabled = true;
			medicCompleted= true;
			LeanTween.cancel(medicButton);
			tutorialCompleteComponent.SetActive(true);

			StartCoroutine("startTutorialComplete");
		}
	}

	IEnumerator startTutorialComplete(){
		yield return new WaitForSeconds(GOTO_STORE_DELAY);
		tutorialCompleteComponent.SetActive(false);
		// Setting the flag before leaving makes the next Start deactivate the tutorial and
		// OnEnable subscribe nothing.
		PreferenceManager.setTutorialShown();
		Application.LoadLevel("StoreScene");
	}

	private void reduceHealth(){
		GameObject[] units = GameObject.FindGameObjectsWithTag("unit");

		foreach(GameObject g in units){
			UnitScript unit = g.GetComponent<UnitScript>();
			// Each unit's current health is halved, e.g. 80 becomes 40, and its bar is redrawn.
			unit.currentHealth = unit.currentHealth/2;
			unit.UpdateHealthBar();
		}
	}
}
