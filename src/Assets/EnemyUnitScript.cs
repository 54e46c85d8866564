/*
 * Drives a pooled enemy that picks a random "unit"-tagged object, walks toward it until inside a
 * stop distance, faces its direction of travel and swings its gun toward the target each Update.
 * Damage comes from trigger hits (player bullets, mines, explosions) and particle collisions,
 * lowering currentHealth and the green bar. At zero health it pays coins, counts the kill, may
 * spawn a player unit, and either squashes and tweens or explodes before returning to ObjectPool.
 * onSpawn has to run on each reuse, because it restores the collider, scale, health and stop
 * distance.
 */
using UnityEngine;
using System.Collections;

public class EnemyUnitScript : MonoBehaviour
{
	/// <summary>
	/// UpdateHealthBar sets its x scale to the fraction of health left.
	/// </summary>
	public GameObject greenBar;
	protected const float FOLLOW_DIST_MIN = 200f;
	protected const float FOLLOW_DIST_MAX = 400f;
	/// <summary>
	/// Unflipped size on x and y; x is negated when walking left, and the dying tween returns to
	/// this size.
	/// </summary>
	protected float BASE_SCALE = 0.75f;
	protected GameObject target;
	/// <summary>
	/// onSpawn sets this to 160 for flame throwers and 240 otherwise; walking stops once the
	/// distance to the target is at or below it.
	/// </summary>
	protected float STOP_FOLLOW_DISTANCE;
	protected float FOLLOW_SPEED = 290f;
	public Cannon unitCannon;
	public bool pause;
	public GameObject gunObject;
	public Animator spriteAnimator;
	public Animator gunAnimator;
	protected SpriteRenderer spriteRenderer;
	/// <summary>
	/// True while dying, which stops Update from changing facing so the death tween owns the scale.
	/// </summary>
	protected bool isAnimating;
	public GameObject gunSprite;
	protected float gunRotationSpeed = 50;
	protected Vector3 gunAnimScale = new Vector3(0.7f, 1.4f, 1);
	protected const float ANIM_START_SCALE = 1.2f;
	/// <summary>
	/// prevX and curX hold the last two x positions so Update can tell whether the unit moved left.
	/// </summary>
	protected float prevX;
	protected float curX;
	public GameObject damageSprite;

	public bool isFlameThrower;
	public float health = 20;
	/// <summary>
	/// Start and onSpawn reset this to health; at zero or below, OnTriggerEnter and
	/// OnParticleCollision ignore further hits.
	/// </summary>
	protected float currentHealth = 20;
	public int coinsOnKill = 0;

	protected bool shouldPlayTweenAnimation = true;

	/// <summary>
	/// Adding the handler here and removing it in OnDisable stops it from being attached twice
	/// across pooled enable and disable cycles.
	/// </summary>
	void OnEnable ()
	{
		if (unitCannon != null) {
			unitCannon.bulletFired += BulletFired;
		}
	}

	void OnDisable()
	{
		if (unitCannon != null) {
			unitCannon.bulletFired -= BulletFired;
		}
	}

	void Start ()
	{
		currentHealth = health;
	}

	/// <summary>
	/// Plays the recoil effect only for shots that had a target.
	/// </summary>
	void BulletFired (GameObject target)
	{
		if (target != null) {
			shootEffect ();
		}
	}

	void Update ()
	{	

		if (!pause) {
			// With no target, findTarget is retried every frame until a "unit" object exists.
			if (target == null) {
	
				findTarget ();
			}
	
			if (target != null) {

				if (Vector3.Distance (transform.position, target.transform.position) > STOP_FOLLOW_DISTANCE) {

					Vector3 position = transform.position;
					Vector3 direction = target.transform.localPosition - position;
					direction.z = 0;
					direction.Normalize ();
					// Lerp with t = deltaTime toward a point 290 units ahead moves 290 × deltaTime
					// per frame, about 290 units per second; at 60 fps that is roughly 4.8 units a
					// frame.
					Vector3 toVector = direction * FOLLOW_SPEED + position;
				
						
					transform.position = Vector3.Lerp (position,toVector,Time.deltaTime);
					prevX = curX;
					curX = transform.localPosition.x;

					// Moving left (prevX > curX) turns flame throwers 180° about y and mirrors
					// other units by negating x scale; any other move faces right.
					if (!isAnimating) {

						if (isFlameThrower) {
							transform.localEulerAngles = new Vector3 (0,prevX>curX? 180 : 0,0);
						} else {
							transform.localScale = new Vector3 ( prevX > curX ? -BASE_SCALE : BASE_SCALE, BASE_SCALE, 1);
						}
					}
						
					// set animation state
					if (spriteAnimator != null) {
						spriteAnimator.SetBool ("IsWalking", true);
					}

				} else {
					if (spriteAnimator != null) {
						spriteAnimator.SetBool ("IsWalking", false);
					}
				}

				// The gun keeps aiming even when the unit has stopped walking: the angle is the
				// target direction in degrees minus 270, or 180 minus that when facing left, and t
				// = deltaTime × 50 covers most of the turn in one frame at 60 fps.
				if (gunObject != null) {

					// Flame throwers show facing through y rotation and other units through the
					// sign of x scale, so each branch checks its own marker to pick the mirrored
					// angle.
					if (isFlameThrower) {
						gunObject.transform.localRotation = transform.localEulerAngles.y==0?
							Quaternion.Lerp (gunObject.transform.localRotation, Quaternion.Euler (0, 0, Mathf.Rad2Deg * UtilMethods.getAngle (target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed) :
								Quaternion.Lerp (gunObject.transform.localRotation, Quaternion.Euler (0, 0, 180 - Mathf.Rad2Deg * UtilMethods.getAngle (target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed); 
					} else {
						if (Mathf.Sign (transform.localScale.x) == -1)
							gunObject.transform.localRotation = Quaternion.Lerp (gunObject.transform.localRotation, Quaternion.Euler (0, 0, 180 - Mathf.Rad2Deg * UtilMethods.getAngle (target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed); 
						else
							gunObject.transform.localRotation = Quaternion.Lerp (gunObject.transform.localRotation, Quaternion.Euler (0, 0, Mathf.Rad2Deg * UtilMethods.getAngle (target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed); 
					}

				}

			}

		}
		// doing this because,position is somtimes not calculated correctly and object do not collide
		transform.localPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y, transform.localPosition.z + zOffset);
		// z alternates between its base value and base + 1 on successive frames, since zOffset
		// flips sign after each add, and WakeUp keeps the rigidbody from sleeping; this runs even
		// while paused.
		rigidbody.WakeUp();
		zOffset *= -1;
	}

	/// <summary>
	/// Readies a unit taken from the pool: it hides damage, re-enables the collider that a death
	/// switched off, resets scale and health, picks a target, restarts the cannon and hides any
	/// tank blast.
	/// </summary>
	public void onSpawn ()
	{
		setDamageSpriteVisibility (false);
		if (spriteRenderer == null) {
			spriteRenderer = gameObject.GetComponent<SpriteRenderer> ();
		}

		gameObject.collider.enabled = true;
		gameObject.transform.localScale = new Vector3 (BASE_SCALE, BASE_SCALE, 1);

		findTarget ();
		STOP_FOLLOW_DISTANCE = isFlameThrower ? 160 : 240;
		currentHealth = health;
		UpdateHealthBar ();

		if (unitCannon != null) {
			unitCannon.startFire ();
		}

		if (gunSprite != null) {
			gunSprite.transform.localScale = Vector3.one;
		}

		if (isTank && tankFireBlast != null) {
			tankFireBlast.SetActive (false);
		}
	}

	/// <summary>
	/// Picks at random among objects tagged "unit"; if none are found, target keeps its previous
	/// value.
	/// </summary>
	public virtual void findTarget ()
	{
		GameObject[] goArray = GameObject.FindGameObjectsWithTag ("unit");
		
		if (goArray.Length > 0)
			target = goArray [Random.Range (0, goArray.Length)];
	}
	
	/// <summary>
	/// A disabled collider means the unit already died, and explosions of other enemies are ignored
	/// by name.
	/// </summary>
	public void OnTriggerEnter (Collider colObject){
		//return if collider is already off
		if (!collider.enabled) {
			return;
		}
		if (colObject.name.Equals ("EnemyExplosion")) {
			return;
		}
		// This uses health from before the hit, so the closing kill block runs only for the hit
		// that takes health to zero or below.
		if (currentHealth > 0) {	
	
			PlayerBullet bullet = colObject.gameObject.GetComponent<PlayerBullet> ();
			if (bullet != null && bullet.isPlayerBullet) {
				colObject.gameObject.GetComponent<PlayerBullet> ().Recycle ();  
				currentHealth -= bullet.DAMAGE;

				UpdateHealthBar ();

				hitAnimation ();

				// For example, with health 20 and bullet damage 5, the damage sprite appears at 5
				// left, not at exactly 10.
				if (currentHealth < health / 2) {
					setDamageSpriteVisibility (true);
				}

				if (currentHealth <= 0) {
					GC.getObjectHandler ().drawCoin (transform.position, coinsOnKill, false);
					dyingAnimation ();
					incrementEnemyKilledCounter();
				}
			}
			//if bullet has opened mines
			if (colObject.gameObject.tag == "Mine") {
				// A mine kills outright: the collider goes off at once so later triggers return
				// early, the mine is flagged and destroyed, and the Explosion child shows for 0.5
				// s before recycle.
				currentHealth = 0;
				incrementEnemyKilledCounter ();
				gameObject.collider.enabled = false;
				GC.getObjectHandler ().drawCoin (transform.position, coinsOnKill, false);
				colObject.gameObject.GetComponent<Mine>().isExploded=true;
				Destroy (colObject.gameObject);
				transform.FindChild ("Explosion").gameObject.SetActive (true);
				pause = true;
				Invoke ("recycle", 0.5f);
			}

			//blast particles
			if (colObject.gameObject.tag.Equals ("Explosion")) {
				currentHealth -= GC.EXPLOSION_DAMAGE;
				UpdateHealthBar ();
				
				if (currentHealth <= 0) {
					GC.getObjectHandler ().drawCoin (transform.position, coinsOnKill, false);
					incrementEnemyKilledCounter ();
					dyingAnimation ();
				} 
			}
			
			// This counts each kill once and spawns a player unit on every Nth kill, with N from
			// Tutorial_Spawn_Counter during the tutorial and Unit_Spawn_Counter after it; N = 10
			// spawns on kills 10, 20, 30.
			if (currentHealth <= 0) {
				
				// A counter separate from GC.ENEMIES_KILLED, which incrementEnemyKilledCounter
				// raises.
				GC.Enemy_Killed_Count += 1;
				GC.getObjectHandler ().HUD.updateEnemyKillCount();
				if (!PreferenceManager.getTutorialShown ()) {
					if (GC.Enemy_Killed_Count % GC.Tutorial_Spawn_Counter == 0) {
						//spawn
						GC.playSound (GC.getSoundManager ().unitSpawn);
						
						GC.getObjectHandler ().unitSpawner.SpawnUnit ();
					}
				} else {
					if (GC.Enemy_Killed_Count % GC.Unit_Spawn_Counter == 0) {
						//spawn
						GC.playSound (GC.getSoundManager ().unitSpawn);
						GC.getObjectHandler ().unitSpawner.SpawnUnit ();
					}
			    }
				
				
			}
		}
	}

	/// <summary>
	/// Hides the Explosion child before pooling so the next spawn starts without it; Invoke calls
	/// this 0.5 s after a mine or particle kill.
	/// </summary>
	void recycle ()
	{
		transform.FindChild ("Explosion").gameObject.SetActive (false);
		ObjectPool.Recycle (this);
	}
	
	/// <summary>
	/// Scale x is the fraction left: 15 of 20 gives 0.75, and negative health is clamped so the bar
	/// never flips.
	/// </summary>
	protected void UpdateHealthBar ()
	{		
		if (greenBar != null) {
			greenBar.transform.localScale = new Vector3 (Mathf.Max (0, currentHealth) / health, 1, 1);
		}

	}

	/// <summary>
	/// A lethal particle hit pays coins and goes straight to the explosion and delayed recycle,
	/// bypassing dyingAnimation.
	/// </summary>
	void OnParticleCollision (GameObject col)
	{
		if (col.name.Equals ("enemyParticle") || currentHealth <= 0) {
			return;
		}

		currentHealth -= GC.EXPLOSION_DAMAGE;

		if (currentHealth <= 0) {
			GC.getObjectHandler ().drawCoin (transform.position, coinsOnKill, false);
			transform.FindChild ("Explosion").gameObject.SetActive (true);
			pause = true;
			Invoke ("recycle", 0.5f);
		}
	}

	/// <summary>
	/// Raised with the death position while the tutorial has not been shown.
	/// </summary>
	public static event System.Action<Vector3> TutorialKilledAction;

	/// <summary>
	/// Notifies other components through SendMessage with no receiver required, stops walking and
	/// the flame, clears the target and disables the collider. It then squashes the sprite to x 0.4
	/// and y 1.2 and tweens back to BASE_SCALE over 0.5 s, keeping the facing sign, or just waits
	/// 0.8 s; both paths end in onDyingAnimComplete.
	/// </summary>
	public void dyingAnimation ()
	{
		gameObject.SendMessage ("WillPlayDyingAnimation", SendMessageOptions.DontRequireReceiver);

		if (unitCannon != null && unitCannon.flame != null) {
			unitCannon.flame.SetActive (false);
		}
		
		if (!PreferenceManager.getTutorialShown () && TutorialKilledAction != null) {
			TutorialKilledAction (transform.position);
		}

		if (spriteAnimator != null) {
			spriteAnimator.SetBool ("IsWalking", false);
		}

		isAnimating = true;
		target = null;
		gameObject.collider.enabled = false;
		
		GC.playSound (audio);

		if (shouldPlayTweenAnimation) {
            float scaleX = UtilMethods.Sign (gameObject.transform.localScale.x);
            gameObject.transform.localScale = new Vector3 (scaleX * 0.4f, ANIM_START_SCALE, 1);
			LeanTween.scale (gameObject, new Vector2 (scaleX * BASE_SCALE, BASE_SCALE), 0.5f).setOnComplete (onDyingAnimComplete);
		} else {
			Invoke ("onDyingAnimComplete", 0.8f);
		}

	}
	
	/// <summary>
	/// Clears isAnimating before pooling so a reused unit can turn again.
	/// </summary>
	public void onDyingAnimComplete ()
	{
		isAnimating = false;
		ObjectPool.Recycle (this);
	}
	
	/// <summary>
	/// Tints red for 0.1 s; it needs spriteRenderer, which only onSpawn fills.
	/// </summary>
	public void hitAnimation ()
	{
		if (spriteRenderer != null) {
			spriteRenderer.color = Color.red;
			StartCoroutine (resetColor (0.1f));
		}
	}
	
	/// <summary>
	/// Sets plain white, not any earlier colour.
	/// </summary>
	IEnumerator resetColor (float delay)
	{
		yield return new WaitForSeconds (delay);
		spriteRenderer.color = Color.white;
	}
	
	/// <summary>
	/// The gun is squashed to 0.7 × 1.4 and tweened back to normal size over 0.2 s; tanks also show
	/// tankFireBlast for 0.2 s.
	/// </summary>
	void shootEffect ()
	{
		if (gunSprite != null) {
			gunSprite.transform.localScale = gunAnimScale;
			LeanTween.scale (gunSprite, Vector2.one, 0.2f);
			if (isTank && tankFireBlast != null) {
				Debug.Log ("play tank fire");
				tankFireBlast.SetActive (true);
				StartCoroutine ("disableTankFire");
			}
		}
	}
	
	IEnumerator disableTankFire ()
	{
		yield return new WaitForSeconds (0.2f);
		tankFireBlast.SetActive (false);
	}

	public void setDamageSpriteVisibility (bool flag)
	{
		if (damageSprite != null) {
			damageSprite.SetActive (flag);
		}
	}

	//Tank code written here.
	public bool isTank;

	public GameObject tankFireBlast;

	/// <summary>
	/// Virtual so subclasses can count kills differently.
	/// </summary>
	protected virtual void incrementEnemyKilledCounter()
	{
		GC.ENEMIES_KILLED ++;
	}

	public int UnlockLevel;
	public int FirstTimeProbability;
	public int PerLevelProbabilityIncrement;

	/// <summary>
	/// Flips between 1 and -1 each Update to jiggle the z position.
	/// </summary>
	private int zOffset = 1;
}
