/*
 * Drives a boss enemy that picks a random object tagged "unit" as its target, repeatedly moves to
 * a point 300 units diagonally off that target, aims two gun objects at it, and loses health to
 * player bullets, mines, explosions and particles. Start and activateBoss call onSpawn, which
 * re-enables the collider, picks a target and starts both cannons. findTarget launches the
 * MoveTank coroutine, which sets targetPosition after a TimeWaitToMove delay. Update steps toward
 * targetPosition each frame and, once close enough, starts another MoveTank unless one is still
 * waiting. Death paths disable or recycle the object and schedule showLevelComplete.
 */
using UnityEngine;
using System.Collections;

public class BossOneScript : MonoBehaviour
{
	private const float BASE_SCALE = 1f;
	private const float FOLLOW_DIST_MIN = 200f;
	private const float FOLLOW_DIST_MAX = 400f;
	private const float FOLLOW_SPEED = 290f;
	private const float ANIM_START_SCALE = 1.2f;
	/// <summary>
	/// Easing applied by TransformBoss to its final move tween.
	/// </summary>
	public LeanTweenType easeType;
	/// <summary>
	/// Raised from dyingAnimation with the boss position, only while the tutorial has not been
	/// shown; the null check skips the call when nothing is subscribed.
	/// </summary>
	public static event System.Action<Vector3> TutorialKilledAction;
	
	/// <summary>
	/// onSpawn overwrites this with 160 for flame throwers or 240 otherwise, so 20 only holds until
	/// the first spawn.
	/// </summary>
	private float STOP_FOLLOW_DISTANCE = 20f;
	
	private GameObject target;
	
	/// <summary>
	/// Local x of the previous and current moving frame. Comparing them picks the facing: prevX 100
	/// and curX 97 means the boss moved left, so it flips.
	/// </summary>
	private float prevX = 0;
	private float curX = 0;
	
	public GameObject greenBar;
	public Cannon unitCannon1;
	public Cannon unitCannon2;
	public bool pause;

	/// <summary>
	/// Maximum health. currentHealth is reset to it on spawn and activation, and the health bar
	/// width is currentHealth divided by it.
	/// </summary>
	public float health = 20f;
	public GameObject gunObject1;
	public GameObject gunObject2;
	private float gunRotationSpeed = 50f;

	public Animator spriteAnimator;
	public Animator gunAnimator;
	private SpriteRenderer spriteRenderer;
	private bool isAnimating = false;
	
	public GameObject gunSprite;
	public GameObject damageSprite;
	/// <summary>
	/// Squashed scale set on gunSprite at each shot; shootEffect then tweens it back to one over
	/// 0.2 seconds.
	/// </summary>
	private Vector3 gunAnimScale = new Vector3(0.7f, 1.4f, 1f);
	public bool isFlameThrower;


	public int coinsOnKill;
	public int UnlockLevel;
	
	public int FirstTimeProbability;
	public int PerLevelProbabilityIncrement;

	private float currentHealth = 20f;
	/// <summary>
	/// Written only by MoveTank after its delay. Until the first one finishes it holds the Vector3
	/// default (the origin), which is where Update heads meanwhile.
	/// </summary>
	private Vector3 targetPosition;
	public float TimeWaitToMove;
	/// <summary>
	/// True while a MoveTank coroutine is sleeping. Without it, Update would start a new coroutine
	/// on every frame the boss sits within STOP_FOLLOW_DISTANCE.
	/// </summary>
	private bool waitAndFire;

	/// <summary>
	/// Subscribes to each cannon that is present. OnDisable removes the same handlers, so a pooled
	/// object that is re-enabled does not stack duplicate subscriptions.
	/// </summary>
	void OnEnable()
	{
		if (unitCannon1 != null)
			unitCannon1.bulletFired += BulletFired;
		if (unitCannon2 != null)
			unitCannon2.bulletFired += BulletFired;
	}

	void OnDisable()
	{
		if (unitCannon1 != null)
			unitCannon1.bulletFired -= BulletFired;
		if (unitCannon2 != null)
			unitCannon2.bulletFired -= BulletFired;
	}

	void Start()
	{
        currentHealth = health;
        name = "police 0";
		onSpawn();
	}
	
	/// <summary>
	/// Plays the gun squash only when the fired event carries a non-null target.
	/// </summary>
	void BulletFired(GameObject target)
	{
		if (target != null)
		{
			shootEffect();
		}
	}

	void Updateold()
	{
		if (!pause)
		{
			if (target == null)
			{
				findTarget();
			}
				
			if (target != null)
			{
				
				if (Vector3.Distance(transform.position, target.transform.position) > STOP_FOLLOW_DISTANCE)
				{
					Vector3 start = transform.position;
					Vector3 diff = target.transform.localPosition - start;
					diff.z = 0;
					diff.Normalize();
					
					Vector3 newPosition = diff * FOLLOW_SPEED + start;
					
					transform.position = Vector3.Lerp(start, newPosition, Time.deltaTime);
					
					prevX = curX;
					curX = transform.localPosition.x;

					if (!isAnimating)
					{
						if (isFlameThrower)
						{
							transform.localEulerAngles = new Vector3(0, prevX > curX ? 180 : 0, 0);
						}
						else
						{
							transform.localScale = new Vector3(prevX > curX ? -1 : 1, 1, 1);
						}
					}
					
					if (spriteAnimator != null)
					{
						spriteAnimator.SetBool("IsWalking", true);
					}
				}
				else
				{
					if (spriteAnimator != null)			
					{
						spriteAnimator.SetBool("IsWalking", false);
					}					
				}
						
				if (gunObject1 != null)
				{
					if (isFlameThrower)
					{
						if (transform.transform.localEulerAngles.y == 0)
						{
							gunObject1.transform.localRotation = Quaternion.Lerp(gunObject1.transform.localRotation, Quaternion.Euler(0, 0, (180 / Mathf.PI) * UtilMethods.getAngle(target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed);
							gunObject2.transform.localRotation = Quaternion.Lerp(gunObject2.transform.localRotation, Quaternion.Euler(0, 0, (180 / Mathf.PI) * UtilMethods.getAngle(target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed);
						}
						else
						{
							gunObject1.transform.localRotation = Quaternion.Lerp(gunObject1.transform.localRotation, Quaternion.Euler(0, 0, 180 - (180 / Mathf.PI) * UtilMethods.getAngle(target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed);
							gunObject2.transform.localRotation = Quaternion.Lerp(gunObject2.transform.localRotation, Quaternion.Euler(0, 0, 180 - (180 / Mathf.PI) * UtilMethods.getAngle(target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed);
						}
					}
					else
					{
						if (Mathf.Sign(transform.localScale.x) == -1)
						{
							gunObject1.transform.localRotation = Quaternion.Lerp(gunObject1.transform.localRotation, Quaternion.Euler(0, 0, 180 - (180 / Mathf.PI) * UtilMethods.getAngle(target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed);
							gunObject2.transform.localRotation = Quaternion.Lerp(gunObject2.transform.localRotation, Quaternion.Euler(0, 0, 180 - (180 / Mathf.PI) * UtilMethods.getAngle(target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed);
						}
						else
						{
							gunObject1.transform.localRotation = Quaternion.Lerp(gunObject1.transform.localRotation, Quaternion.Euler(0, 0, (180 / Mathf.PI) * UtilMethods.getAngle(target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed);
							gunObject2.transform.localRotation = Quaternion.Lerp(gunObject2.transform.localRotation, Quaternion.Euler(0, 0, (180 / Mathf.PI) * UtilMethods.getAngle(target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed);
						}
					}
					
				}
			}
		}
	}


	/// <summary>
	/// Resets the boss for a new life. It caches the SpriteRenderer that hitAnimation relies on and
	/// re-enables the collider that dyingAnimation turned off. It also sets the stop distance and
	/// health before the cannons start firing.
	/// </summary>
	public void onSpawn()
	{
		setDamageSpriteVisibility(false);
		if (spriteRenderer == null)
		{
			spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		}
		
		gameObject.collider.enabled = true;
		gameObject.transform.localScale = new Vector3(BASE_SCALE, 1, 1);
		findTarget();
		STOP_FOLLOW_DISTANCE = isFlameThrower ? 160 : 240;
		currentHealth = health;
		UpdateHealthBar();
		if (unitCannon1 != null)
			unitCannon1.startFire();
		if (unitCannon2 != null)
			unitCannon2.startFire();
	}
		
	/// <summary>
	/// Chooses uniformly among tagged units. With none, target keeps its old value. MoveTank still
	/// starts but ends at once when target is null, and Update calls this again on the next frame.
	/// </summary>
	public void findTarget()
	{
		GameObject[] units = GameObject.FindGameObjectsWithTag("unit");
		if (units.Length > 0)
		{
			// Integer Random.Range excludes its maximum, so the index runs from 0 to Length - 1.
			target = units[Random.Range(0, units.Length)];
		}	
		StartCoroutine(MoveTank());
	}

	public void OnTriggerEnter(Collider colObject)
	{
		// dyingAnimation disables the collider, so hits arriving after death are ignored here.
		if (!collider.enabled)
		{
			return;
		}
		if (colObject.name.Equals("EnemyExplosion"))
		{
			return;
		}
		if (currentHealth > 0) 
		{
			PlayerBullet pb = colObject.gameObject.GetComponent<PlayerBullet>();
			// Only bullets flagged isPlayerBullet deal damage. The bullet is recycled before its
			// DAMAGE is subtracted.
			if (pb != null && pb.isPlayerBullet)
			{
				colObject.gameObject.GetComponent<PlayerBullet>().Recycle();
				currentHealth -= pb.DAMAGE;
				UpdateHealthBar();	
				hitAnimation();
				
				// The damage sprite appears once health falls below half. For example, with health
				// 20 it shows when currentHealth drops under 10.
				if (currentHealth < health / 2.0f)
				{
					setDamageSpriteVisibility(true);
				}
				
				if (currentHealth <= 0f)
				{
					GC.getObjectHandler().drawCoin(transform.position, coinsOnKill, true);
					dyingAnimation();
					transform.FindChild("Explosion").gameObject.SetActive(true);
					GC.ENEMIES_KILLED++;
				}
			}

			// A mine kills outright. It is marked exploded before being destroyed, and the boss
			// pauses and is returned to the pool after 0.8 seconds.
			if (colObject.gameObject.tag == "Mine")
			{
				currentHealth = 0;
				GC.ENEMIES_KILLED++;
				GC.getObjectHandler().drawCoin(transform.position, coinsOnKill, true);
				colObject.gameObject.GetComponent<Mine>().isExploded = true;
				Destroy(colObject.gameObject);
				transform.FindChild("Explosion").gameObject.SetActive(true);
					pause = true;
					Invoke("recycle", 0.8f);
			}
			
			if (colObject.gameObject.tag.Equals("Explosion") )
			{
				currentHealth -= GC.EXPLOSION_DAMAGE;
				UpdateHealthBar();	
				if (currentHealth <= 0f)
				{
					GC.getObjectHandler().drawCoin(transform.position, coinsOnKill, true);
					GC.ENEMIES_KILLED++;
					dyingAnimation();
				}
			}
			// Runs for any kill made during this call. Before the tutorial is shown, a unit spawns
			// every Tutorial_Spawn_Counter kills; afterwards, every Unit_Spawn_Counter kills. With
			// a counter of 3, units spawn on kills 3, 6 and 9. The level-complete check follows
			// 0.7 seconds later.
			if (currentHealth <= 0f)
			{
				GC.Enemy_Killed_Count ++;
				GC.getObjectHandler().HUD.updateEnemyKillCount();
				if(!PreferenceManager.getTutorialShown())
				{
					if(GC.Enemy_Killed_Count % GC.Tutorial_Spawn_Counter == 0)
					{
						GC.playSound(GC.getSoundManager().unitSpawn);
						GC.getObjectHandler().unitSpawner.SpawnUnit();
					}
				}
				else if (GC.Enemy_Killed_Count % GC.Unit_Spawn_Counter == 0)
				{
					GC.playSound(GC.getSoundManager().unitSpawn);
					GC.getObjectHandler().unitSpawner.SpawnUnit();
				}
				
				Invoke("showLevelComplete",0.7f);
			}
		}
	}
	
	/// <summary>
	/// Pauses and hides the boss. Outside survival mode it also flags the level complete and
	/// notifies the HUD.
	/// </summary>
	private void showLevelComplete()
	{
		pause = true;
		gameObject.SetActive(false);
		if(!GC.isSurvivalMod)
		{
			GC.LevelComplete = true;
			GC.getObjectHandler().HUD.onLevelComplete();
		}
	}

	/// <summary>
	/// Hides the explosion child before pooling, so a reused boss starts without it showing.
	/// </summary>
	private void recycle()
	{
		transform.FindChild("Explosion").gameObject.SetActive(false);
		ObjectPool.Recycle(this);
	}
	
	/// <summary>
	/// Negative health is clamped for display. With health 20 and currentHealth -5, the bar's x
	/// scale becomes 0.
	/// </summary>
	private void UpdateHealthBar()
	{
		if (greenBar != null)
		{
			greenBar.transform.localScale = new Vector3(Mathf.Max(0, currentHealth) / health, 1, 1);
		}
	}

	/// <summary>
	/// Ignores particles named "enemyParticle" and bosses that are already dead. A kill here shows
	/// the explosion, schedules level complete at 0.7 seconds and recycles the boss at 0.8 seconds.
	/// </summary>
	void OnParticleCollision(GameObject col)
	{
		if (col.name.Equals("enemyParticle") || currentHealth <= 0f)
		{
			return;
		}
			
		currentHealth -= GC.EXPLOSION_DAMAGE;
		
		if (currentHealth <= 0f)
		{
			GC.getObjectHandler().drawCoin(transform.position, coinsOnKill, true);
			transform.FindChild("Explosion").gameObject.SetActive(true);
			pause = true;
			Invoke("recycle", 0.8f);
			GC.Enemy_Killed_Count ++;
			GC.ENEMIES_KILLED++;
			GC.getObjectHandler().HUD.updateEnemyKillCount();
			Invoke("showLevelComplete",0.7f);
		}
	}
	
	/// <summary>
	/// Turns off the cannon flames, raises the tutorial event and disables the collider. It then
	/// squashes the body to 0.4 width and 1.2 height, keeping the x sign from UtilMethods.Sign, and
	/// tweens back to BASE_SCALE over 0.5 seconds. onDyingAnimComplete deactivates the object when
	/// the tween ends.
	/// </summary>
	public void dyingAnimation()
	{	
		if (unitCannon1 != null && unitCannon1.flame != null)
		{
			unitCannon1.flame.SetActive(false);
		}
		if (unitCannon2 != null && unitCannon2.flame != null)
		{
			unitCannon2.flame.SetActive(false);
		}

		if (!PreferenceManager.getTutorialShown() && TutorialKilledAction != null)
		{
			TutorialKilledAction (transform.position);
		}

		if (spriteAnimator != null)
		{
			spriteAnimator.SetBool("IsWalking", false);
		}
			
		// While isAnimating is set, Update leaves the facing scale alone so it does not overwrite
		// the tween.
		isAnimating = true;
		target = null;
		gameObject.collider.enabled = false;
		float scale = UtilMethods.Sign(gameObject.transform.localScale.x);
		gameObject.transform.localScale = new Vector3(scale * 0.4f, ANIM_START_SCALE, 1f);			
		GC.playSound(audio);
		LeanTween.scale(gameObject, new Vector2(scale * BASE_SCALE, 1), 0.5f).setOnComplete(onDyingAnimComplete);
	}
	
	public void onDyingAnimComplete()
	{
		isAnimating = false;
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Tints the sprite red for 0.1 seconds. It needs the spriteRenderer cached by onSpawn.
	/// </summary>
	public void hitAnimation()
	{
		spriteRenderer.color = Color.red;
		StartCoroutine(resetColor(0.1f));
	}
	
	IEnumerator resetColor(float delay)
	{
		yield return new WaitForSeconds(delay);
		spriteRenderer.color = Color.white;
	}
	
	void shootEffect()
	{
		if (gunSprite != null)
		{
			gunSprite.transform.localScale = gunAnimScale;
			LeanTween.scale(gunSprite, Vector2.one, 0.2f);
		}
	}
	
	public void setDamageSpriteVisibility(bool flag)
	{
		if (damageSprite != null)
		{
			damageSprite.SetActive(flag);
		}
	}

	IEnumerator TransformBoss ()
	{
		while(!pause) 
		{
			if (target != null)
			{
				int randomH = Random.Range(0, 32);
				Vector3 newPosition;
				if(randomH > 16)
					newPosition = new Vector3(target.transform.localPosition.x > transform.localPosition.x ? target.transform.localPosition.x +FOLLOW_DIST_MIN : target.transform.localPosition.x - FOLLOW_DIST_MIN, transform.localPosition.y, transform.localPosition.z);
				else
					newPosition = new Vector3(transform.localPosition.x, target.transform.localPosition.y > transform.localPosition.y ? target.transform.localPosition.y + FOLLOW_DIST_MIN : target.transform.localPosition.y - FOLLOW_DIST_MIN, transform.localPosition.z);

				LeanTween.moveX(gameObject, transform.localPosition.x - 5, 0.03f).setRepeat(10).setLoopPingPong();
				yield return new WaitForSeconds(0.3f);
				LeanTween.move(gameObject, newPosition, 0.2f).setEase(easeType);
			}
			yield return new WaitForSeconds(5f);
		}
	}

	/// <summary>
	/// After TimeWaitToMove, picks one of four diagonal corners 300 units from the target's
	/// position at that moment. Random.Range(0, 32) &gt; 16 is true for 15 of the 32 values, so
	/// each offset is +300 with probability 15/32 and -300 with 17/32.
	/// </summary>
	IEnumerator MoveTank ()
	{
		if (target != null)
		{
			waitAndFire = true;
			yield return new WaitForSeconds(TimeWaitToMove);
			int randomH = Random.Range(0, 32);
			int randomY = Random.Range(0, 32);

			float randmXOffSet = (randomH > 16) ? 300 : -300;
			float randmYOffSet = (randomY > 16)? 300: -300;

			targetPosition = new Vector3(target.transform.position.x +randmXOffSet, target.transform.position.y + randmYOffSet, target.transform.position.z);
			waitAndFire = false;
		}
	}

	/// <summary>
	/// Each unpaused frame, moves toward targetPosition along a direction flattened to the XY
	/// plane. Lerp from start to start + direction * 290 by deltaTime moves about 4.8 units at 60
	/// fps. Lerp clamps its t, so a single frame never moves more than 290.
	/// </summary>
	void Update()
	{
		if (!pause)
		{
			if (target == null)
			{
				findTarget();
			}
			
			if (target != null)
			{
				
				// Once within the stop distance, the boss idles and starts the next MoveTank,
				// unless one is already waiting.
				if (Vector3.Distance(transform.position, targetPosition) > STOP_FOLLOW_DISTANCE)
				{
					Vector3 start = transform.position;
					Vector3 diff = targetPosition - start;
					diff.z = 0;
					diff.Normalize();
					
					Vector3 newPosition = diff * FOLLOW_SPEED + start;
					
					transform.position = Vector3.Lerp(start, newPosition, Time.deltaTime);
					
					prevX = curX;
					curX = transform.localPosition.x;
					
					if (!isAnimating)
					{
						// Flame throwers face left by a 180 degree turn around y. Other bosses
						// face left by mirroring their x scale.
						if (isFlameThrower)
						{
							transform.localEulerAngles = new Vector3(0, prevX > curX ? 180 : 0, 0);
						}
						else
						{
							transform.localScale = new Vector3(prevX > curX ? -1 : 1, 1, 1);
						}
					}
					
					if (spriteAnimator != null)
					{
						spriteAnimator.SetBool("IsWalking", true);
					}
				}
				else
				{
					if (!waitAndFire)
						StartCoroutine(MoveTank());

					if (spriteAnimator != null)			
					{
						spriteAnimator.SetBool("IsWalking", false);
					}					
				}
				
				// UtilMethods.getAngle is converted with 180/π and offset by -270. When the body
				// faces left, the angle becomes 180 minus that value, so the mirrored gun still
				// points at the target. The lerp factor deltaTime * 50 is about 0.83 per frame at
				// 60 fps.
				if (gunObject1 != null)
				{
					if (isFlameThrower)
					{
						if (transform.transform.localEulerAngles.y == 0)
						{
							gunObject1.transform.localRotation = Quaternion.Lerp(gunObject1.transform.localRotation, Quaternion.Euler(0, 0, (180 / Mathf.PI) * UtilMethods.getAngle(target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed);
							gunObject2.transform.localRotation = Quaternion.Lerp(gunObject2.transform.localRotation, Quaternion.Euler(0, 0, (180 / Mathf.PI) * UtilMethods.getAngle(target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed);
						}
						else
						{
							gunObject1.transform.localRotation = Quaternion.Lerp(gunObject1.transform.localRotation, Quaternion.Euler(0, 0, 180 - (180 / Mathf.PI) * UtilMethods.getAngle(target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed);
							gunObject2.transform.localRotation = Quaternion.Lerp(gunObject2.transform.localRotation, Quaternion.Euler(0, 0, 180 - (180 / Mathf.PI) * UtilMethods.getAngle(target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed);
						}
					}
					else
					{
						if (Mathf.Sign(transform.localScale.x) == -1)
						{
							gunObject1.transform.localRotation = Quaternion.Lerp(gunObject1.transform.localRotation, Quaternion.Euler(0, 0, 180 - (180 / Mathf.PI) * UtilMethods.getAngle(target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed);
							gunObject2.transform.localRotation = Quaternion.Lerp(gunObject2.transform.localRotation, Quaternion.Euler(0, 0, 180 - (180 / Mathf.PI) * UtilMethods.getAngle(target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed);
						}
						else
						{
							gunObject1.transform.localRotation = Quaternion.Lerp(gunObject1.transform.localRotation, Quaternion.Euler(0, 0, (180 / Mathf.PI) * UtilMethods.getAngle(target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed);
							gunObject2.transform.localRotation = Quaternion.Lerp(gunObject2.transform.localRotation, Quaternion.Euler(0, 0, (180 / Mathf.PI) * UtilMethods.getAngle(target.transform.position, transform.position) - 270), Time.deltaTime * gunRotationSpeed);
						}
					}
					
				}
			}
		}
	}		

	/// <summary>
	/// Restores health and reactivates the object, which runs OnEnable. It hides the explosion left
	/// on by a kill, then reruns Start to respawn.
	/// </summary>
	public void activateBoss()
	{
		currentHealth = health;
		UpdateHealthBar();
		gameObject.SetActive(true);
		transform.FindChild("Explosion").gameObject.SetActive(false);
		Start();
	}
}
