/*
 * Drives one squad soldier: it either leads the squad or trails behind the unit ahead of it, aims
 * and animates its gun, and takes damage from enemy fire. The squad is a doubly linked list held
 * in each unit's `node`. The leader adds strays it touches to the tail, and `RemoveFromList`
 * splices out a dead unit or promotes the next one to leader. `Start` (or the spawner, through
 * `onSpawn`) sets health and the cannon up before any unit moves. `Update` turns the gun toward
 * `currentTarget`, which the cannon's `bulletFired` callback sets. `LateUpdate` moves followers
 * toward their predecessor. Hits arrive through trigger and particle collisions and end in the
 * dying animation and a return to `ObjectPool`.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Base behaviour for every soldier type; subclasses override the virtual Unity callbacks and
/// `setPlayerUpgrades`.
/// </summary>
public class UnitScript : UnitBase
{
	#region Public Parameters

	public static event Action OnTutorialCoinCollected;
    public static event Action OnFirstUnitCollected;
    
	public Node node;
	public GameObject indicator;
    
	protected virtual void Start()
	{
		// A non-leader gets the same reset the spawner applies to pooled units. The leader only
		// needs a fresh node and full health, because it is never inside anyone's chain as a
		// follower.
		if (isLeader == false)
		{
			onSpawn();
		}
		else
		{
            if (PreferenceManager.getTutorialShown() == false)
            {
                // While the tutorial has not been shown, the leader's cannon gets a fixed range of
                // 300.
                unitCannon.range = 300;
            }

			node			= new Node();
			currentHealth	= health;
			UpdateHealthBar();

            unitCannon.startFire();
		}

        if (unitCannon != null)
        {
            // Hooks the cannon's fire callback, so `currentTarget` and the gun recoil follow each
            // shot.
            unitCannon.bulletFired += BulletFired;
        }

        // Each step of squad spread shortens the gap a follower keeps. Example: spread 2 gives 50
        // - 2 * 10 = 30.
        STOP_FOLLOW_DISTANCE = STOP_FOLLOW_DISTANCE - (PreferenceManager.getSquadSpread() * STEP_FOLLOW_DISTANCE);
	}

    /// <summary>
    /// Empty hook for subclasses that apply upgrades to the player.
    /// </summary>
    public virtual void setPlayerUpgrades()
    { }

    /// <summary>
    /// Base follow speed; `onSpawn` adds squad-speed and adrenaline bonuses to it.
    /// </summary>
    private const float MAX_FOLLOW_SPEED = 295f;

	/// <summary>
	/// Followers stop closing in once they are this near their predecessor, measured in local
	/// space; `Start` shrinks it by the squad spread.
	/// </summary>
	private float STOP_FOLLOW_DISTANCE   = 50;
	private float STEP_FOLLOW_DISTANCE   = 10;
	private float FOLLOW_SPEED;

	/// <summary>
	/// Stray last touched in `onUnitCollision`; kept only for the duration of that call's linking.
	/// </summary>
	private UnitScript collidedUnit;
    private float cLeft, cRight, cTop, cDown;
    /// <summary>
    /// x positions from the last two moving frames; `LateUpdate` compares them to pick the facing
    /// direction.
    /// </summary>
    private float prevX, curX;
    /// <summary>
    /// Flips between -1 and 1 every frame in `Update`.
    /// </summary>
    private float offsetForShake = -1f;
	public float PrevX{
		set{ prevX = value;}
		get{ return prevX;}
	}

	public float CurX{
		set{ curX = value;}
		get{ return curX;}
	}

    public GameObject	greenBar;
    public Cannon unitCannon;

    #region gunRotation
  
    public GameObject gunObject;
   
    public GameObject currentTarget;
   

  
    public float gunRotationSpeed = 50.0f;
  

    #endregion

   

    public Animator spriteAnimator;
    public Animator gunAnimator;

    public SpriteRenderer sprite;

    public bool isFlameThrower;
    public SpriteRenderer body;
    public SpriteRenderer hand;
    public GameObject gunSprite;
    public GameObject damageSprite;

    private Vector3 baseXScale = Vector3.one;
    private const float BASE_SCALE = 1f;
    /// <summary>
    /// Recoil pose for the gun: x squashed to 0.75, then tweened back to `BASE_SCALE`.
    /// </summary>
    private Vector3 gunAnimScale = new Vector3(0.75f,1f,1f);
    /// <summary>
    /// Maximum health; also the cap for `upgradeHealth` and the reference for the health bar and
    /// the damage sprite.
    /// </summary>
    public float health           = 20.0f;
    public float maxUpgradedHealth = 40.0f;
	public float currentHealth    = 20.0f;
	
	#endregion

    /// <summary>
    /// Called by the cannon on each shot. A null target also clears `currentTarget`, which makes
    /// `Update` swing the gun back to rest.
    /// </summary>
    void BulletFired(GameObject target)
    {
        currentTarget = target;
        if (gunAnimator!=null && (target != null))
        {
            gunAnimator.SetTrigger("Fire");
        }
        if (target!=null)
        {
            shootEffect();
        }
    }

    void shootEffect()
    {
        if (gunSprite!=null)
        {
            gunSprite.transform.localScale = gunAnimScale;
            // Stretches the gun back to full x scale over 0.2 s, giving a short recoil.
            LeanTween.scaleX(gunSprite, BASE_SCALE, 0.2f);
        }
    }

    /// <summary>
    /// Resets a pooled unit to a fresh stray: gun scale, damage overlay, collider, rotation and
    /// scale. Re-enabling the collider undoes `dyingAnimation`, which turned it off so dead units
    /// ignore hits.
    /// </summary>
    public void onSpawn()
    {
        if (gunSprite != null)
        {
            gunSprite.transform.localScale = baseXScale;
        }
        setDamageSpriteVisibility(false);
		this.gameObject.collider.enabled = true;
        transform.eulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;

        // A new Node drops any links left from the unit's previous life in the squad.
        node						= new Node();
        currentHealth				= health;

        UpdateHealthBar();
        if (unitCannon != null)
        {
            unitCannon.startFire();
        }
		
		isLeader 	= false;
		isFollowing = false;
        // Example: squad speed 2 and adrenaline 3.7 give 295 + (2 + 3 * 2) * 5 = 335.
        FOLLOW_SPEED = MAX_FOLLOW_SPEED + (PreferenceManager.getSquadSpeed() + Mathf.FloorToInt(AdrenalineManager.AdrenalineValue) * 2) * 5;
    }

    protected virtual void Update()
    {
        // Alternates the sign, so the ±0.000001 nudges cancel over every two frames and the unit
        // does not drift.
        offsetForShake = offsetForShake * -1;
        transform.Translate((0.000001f * offsetForShake), 0, 0);

        if(gunObject != null)
        {
            // There is not target rotate back to original rotation
            if(currentTarget == null)
            {
                // Quaternion.Lerp clamps t to 1, so at speed 50 any frame longer than 0.02 s snaps
                // straight to the goal.
                gunObject.transform.localRotation = Quaternion.Lerp(gunObject.transform.localRotation, Quaternion.Euler(0, 0, 0),
                                                        Time.deltaTime * gunRotationSpeed);
            }
            else
            {
                if(sprite != null)
                {
                    // 57.2958 is degrees per radian, so the angle from `UtilMethods.getAngle` is
                    // used as radians. A units sprite mirrored by a y rotation of 180 reflects the
                    // angle as 180 minus it. Example: an angle of 0 rad aims at -270 normally and
                    // at -90 when mirrored.
                    flipGun();

                    // Standard rotation, to which we add the current angular difference between our target and gameObject that the unit is attached too
                    if(sprite.transform.localEulerAngles.y == 0)
                    {
                        gunObject.transform.localRotation = Quaternion.Lerp(gunObject.transform.localRotation,
                                                    Quaternion.Euler(0, 0, (57.2958f * UtilMethods.getAngle(currentTarget.transform.position, this.transform.position)) -270),
                                                    Time.deltaTime * gunRotationSpeed);
                    }
                    // Opposite rotation, opposite to which we subtract the current angular difference between our target and gameObject that the unit is attached too
                    else
                    {
                        gunObject.transform.localRotation = Quaternion.Lerp(gunObject.transform.localRotation,
                                                    Quaternion.Euler(0, 0, (180 - 57.2958f  * UtilMethods.getAngle(currentTarget.transform.position, this.transform.position)) -270),
                                                    Time.deltaTime * gunRotationSpeed);
                    }
                }
                else
                {
                    // Non-flamethrowers mirror through a negative x scale. Flamethrowers mirror
                    // through a y rotation of 180, matching how `LateUpdate` turns each kind.
                    if(!isFlameThrower)
                    {
                        // Opposite rotation, opposite to which we subtract the current angular difference between our target and gameObject that the unit is attached too
                        if(Mathf.Sign(transform.localScale.x) == -1)
                        {
                            // With negative x scale, the gun is upside down on the other
                            // half-circle, so the inverted flip test is used.
                            flipGunInverted();

                            gunObject.transform.localRotation = Quaternion.Lerp(gunObject.transform.localRotation,
                                                        Quaternion.Euler(0, 0, (180 - 57.2958f  * UtilMethods.getAngle(currentTarget.transform.position, this.transform.position)) -270),
                                                        Time.deltaTime * gunRotationSpeed);
                        }
                        // Standard rotation, to which we add the current angular difference between our target and gameObject that the unit is attached too
                        else
                        {
                            flipGun();

                            gunObject.transform.localRotation = Quaternion.Lerp(gunObject.transform.localRotation,
                                                        Quaternion.Euler(0, 0, (57.2958f * UtilMethods.getAngle(currentTarget.transform.position, this.transform.position)) -270),
                                                        Time.deltaTime * gunRotationSpeed);
                        }
                    }
                    else
                    {
                        if(transform.localEulerAngles.y == 0)
                        {
                            gunObject.transform.localRotation = Quaternion.Lerp(gunObject.transform.localRotation,
                                                    Quaternion.Euler(0, 0, (57.2958f * UtilMethods.getAngle(currentTarget.transform.position, this.transform.position)) -270),
                                                    Time.deltaTime * gunRotationSpeed);
                        }
                        else
                        {
                            gunObject.transform.localRotation = Quaternion.Lerp(gunObject.transform.localRotation,
                                                    Quaternion.Euler(0, 0, (180 - 57.2958f  * UtilMethods.getAngle(currentTarget.transform.position, this.transform.position)) -270),
                                                    Time.deltaTime * gunRotationSpeed);
                        }
                        
                    }

                }
            }
        }

		
	}
	protected virtual void LateUpdate()
	{
		// Only linked followers move; the leader is moved elsewhere, and strays stay put until
		// recruited. A follower needs `node.Previous` set.
		if( isLeader == false && isFollowing == true)
		{
            if (spriteAnimator != null && isLeader == false)
            {
                // The walking animation mirrors the global `GC.isMovingAnim` flag, not this unit's
                // own motion.
                if (GC.isMovingAnim == true)
                {
                    spriteAnimator.SetBool("IsWalking", true);
                }
                else
                {
                    spriteAnimator.SetBool("IsWalking", false);
                }
            }

			if(Vector3.Distance(transform.localPosition, node.Previous.transform.localPosition) > STOP_FOLLOW_DISTANCE)
			{
				Vector3 start 	= transform.position;
				Vector3 end 	= node.Previous.transform.position;
				
				Vector3 temp= end - start;
				temp.z = 0;
				temp.Normalize();
				// The target point is `FOLLOW_SPEED` units out along the flat direction to the
				// predecessor. Lerping there by deltaTime moves about FOLLOW_SPEED * deltaTime per
				// frame. Example: 335 * 0.02 = 6.7 units.
				Vector3 end1= temp * FOLLOW_SPEED + start;
				transform.position = Vector3.Lerp(start, end1, Time.deltaTime);

				// Updated only while moving, so a unit that has stopped keeps the facing it had
				// last.
				prevX = curX;
				curX = transform.localPosition.x;

                //Axis should be flipped to draw unit in runnning direction
                if(!isFlameThrower)
                {
                    if(prevX > curX)
                    {
                        transform.localScale = new Vector3(UnityEngine.Mathf.Abs(transform.localScale.x) * -1, transform.localScale.y,transform.localScale.z);
                        
                    }
                    else
                    {
                        transform.localScale = new Vector3(UnityEngine.Mathf.Abs(transform.localScale.x) , transform.localScale.y,transform.localScale.z);
                        
                    }
                }
                else
                {
                    if(prevX > curX)
                    {
                        transform.localEulerAngles = new Vector3(0f, 180, 0f);
                    }
                    else
                    {
                        transform.localEulerAngles = new Vector3(0f, 0, 0f);
                    }
                }

			}
		}
	}


	/// <summary>
	/// Every trigger, including strays and coins, is also passed to `gotHitByBullet`, which filters
	/// out anything that is not damage.
	/// </summary>
	protected virtual void OnTriggerEnter(Collider obj)
	{
		switch(obj.tag)
		{
			case "stray":
				onUnitCollision(obj.gameObject);
				break;
			
			case "Bullet":
				break;
			
			case "coin":
				onCoinCollision(obj.gameObject);
				break;
			default:
				break;
		}


       gotHitByBullet(obj);
	}

    private void onCoinCollision(GameObject obj)
    {
        // The tutorial event fires only until the tutorial is marked as shown.
        if (PreferenceManager.getTutorialShown() == false)
        {
            if (OnTutorialCoinCollected != null)
            {
                OnTutorialCoinCollected();
            }
        }

        GC.playSoundRecurring(GC.getSoundManager().coinSound);
		PreferenceManager.addCoins(obj.GetComponent<CoinScript>().CoinsValue);
		GC.getObjectHandler().HUD.updateCoinsCount();
		// The coin is recycled after its value is read, because `CoinsValue` comes from the same
		// component.
		obj.GetComponent<CoinScript>().Recycle();
        GC.CoinsCollected++;
    }

    /// <summary>
    /// Strays reach here through trigger contact or through the spawner's `SendMessage`. The
    /// tutorial event fires for any stray contact, before the check that only a leader recruits.
    /// </summary>
    private void onUnitCollision(GameObject obj)
    {
        collidedUnit = obj.GetComponent<UnitScript>();

        if (PreferenceManager.getTutorialShown() == false)
        {
            if (OnFirstUnitCollected != null)
            {
                OnFirstUnitCollected();
            }
        }

        // Only the leader recruits, and only a stray not yet following, so a unit is never linked
        // twice.
        if (isLeader == true && collidedUnit != null && collidedUnit.isFollowing == false)
        {
            GC.playSound(GC.getSoundManager().soldierCollected);
            // The new unit is appended after the current tail, or after the leader when the squad
            // is empty.
            collidedUnit.node.Previous = findFollower(collidedUnit);
            // Retagging stops later contacts from treating this unit as a stray again.
            obj.tag = "unit";
            if (obj.name.Contains("Suicider") == true)
            {
                var suis = GC.getObjectHandler().SuiList;
                // The suicider button is switched on only when the first suicider joins.
                if (suis.Count == 0)
                {
                    GameObject suiciderButton = GC.getObjectHandler().ButtonSuicider;
                     if (suiciderButton.activeSelf == false)
                    {
                        suiciderButton.SetActive(true);
                    }
                }
                suis.Add(obj.GetComponent<SuiciderUnitScript>());
            }
            if (obj.name.Contains("Grenadier") == true)
            {
                var g = obj.gameObject.GetComponent<GrenadierScript>();

                g.startThrowingGrenade();
            }
            // Completes the two-way link: the old tail's Next now points to the new unit.
            collidedUnit.node.Previous.node.Next = collidedUnit;
            collidedUnit.isFollowing 			= true;
            // The spawner parents strays to a spawn point, which is itself a child of the spawner.
            // Three levels up lifts the recruit out of the spawner's hierarchy.
            obj.transform.parent = obj.transform.parent.transform.parent.transform.parent;

            if (collidedUnit.GetComponent<Cannon>() != null)
            {
                collidedUnit.GetComponent<Cannon>().triggerOn();
            }

			// Subclasses may react to joining through an `OnActive` method; none is required.
			collidedUnit.gameObject.SendMessage("OnActive", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Handles enemy bullets and enemy explosions. It ignores dying units (collider off), objects
    /// named exactly "Explosion", and strays that are neither leading nor following.
    /// </summary>
    private void gotHitByBullet(Collider colObject)
    {
        if (this.collider.enabled == false)
            return;

        if (colObject.name.Equals("Explosion"))
        {
            return;
        }

        if(isFollowing == false && isLeader == false)
        {
            return;
        }
        var pBullet = colObject.gameObject.GetComponent<PlayerBullet>();
        if (pBullet != null)
        {
            // A `PlayerBullet` with `isPlayerBullet` false is enemy fire. It is recycled even
            // while the tutorial runs, but damage applies only once the tutorial has been shown.
            if (pBullet.isPlayerBullet == false)
            {
                colObject.gameObject.GetComponent<PlayerBullet>().Recycle();
                if (PreferenceManager.getTutorialShown())
                {
                    currentHealth -= pBullet.DAMAGE;
                }
                hitAnimation();
                UpdateHealthBar();

                // The damage overlay appears below half health. Example: health 20 shows it at
                // anything under 10.
                if(currentHealth < health/2)
                {
                    setDamageSpriteVisibility(true);
                }
                if (currentHealth <= 0)
                {
                    if (gameObject.name.Contains("Suicider"))
                    {
                        GC.getObjectHandler().removeSuiciderFromList(gameObject);
                        // A suicider that has been released is left in the chain; only suiciders
                        // not yet released are unlinked.
                        if (!GetComponent<SuiciderUnitScript>().released) RemoveFromList();
                    }
                    else
                    {
                        RemoveFromList();
                    }
                    currentTarget = null;
                    if (unitCannon != null)
                    {
                        // Turning off the cannon before the death animation stops the dying unit
                        // from firing.
                        unitCannon.triggerOff();
                    }

                    if (gameObject.name.Contains("Suicider") == false)
                    {
                        dyingAnimation();
                    }
                    else
                    {
                        ObjectPool.Recycle(this);
                    }
                }
            }
            else
            {
                return;
            }
        }
        else if (colObject.name.Equals("EnemyExplosion"))
        {
            if (PreferenceManager.getTutorialShown())
            {
                currentHealth -= GC.GRENADIER_DAMAGE;
            }
            hitAnimation();
            UpdateHealthBar();

            if (currentHealth < health / 2)
            {
                setDamageSpriteVisibility(true);
            }
            if (currentHealth <= 0)
            {
                if (gameObject.name.Contains("Suicider"))
                {
                    GC.getObjectHandler().removeSuiciderFromList(gameObject);
                    if (!GetComponent<SuiciderUnitScript>().released) RemoveFromList();
                }
                else
                {
                    RemoveFromList();
                }
                currentTarget = null;
                if (unitCannon != null)
                {
                    unitCannon.triggerOff();
                }

                if (gameObject.name.Contains("Suicider") == false)
                {
                    dyingAnimation();
                }
                else
                {
                    ObjectPool.Recycle(this);
                }
            }
        }
    }

	/// <summary>
	/// Walks `node.Next` from this unit to the squad tail and returns it. With no followers it
	/// returns this unit. Called on the leader, so the walk covers the whole squad.
	/// </summary>
	private UnitScript findFollower(UnitScript col)
	{	
		UnitScript temp = node.Next;
		if(temp == null)
		{
			return this;
		}
		else
		{
			while(temp.node.Next != null)
			{
				temp = temp.node.Next;
			}
            Debug.Log("next : " + temp.name);
			return temp;
		}
	}

	/// <summary>
	/// Unlinks this unit from the squad. If it was the leader and has followers, the next unit
	/// becomes leader, player object and camera target. With no followers the level fails. The
	/// unit's own node keeps its links until `onSpawn` replaces it.
	/// </summary>
	public void RemoveFromList()
	{		
		if(node.Previous == null)
		{
			if(node.Next != null)
			{
				GameObject rootObj = GameObject.Find("_root");
				if(rootObj != null)
				{
					rootObj.GetComponent<PlayerControlScript>().playerObject = node.Next.gameObject;
				}
	
				node.Next.isLeader = true;
                node.Next.node.Previous = null;
				GameObject camera =  GameObject.Find("Main Camera");
				if(camera != null)
				{
					camera.GetComponent<CameraSmoothFollow>().cameraTarget 
					= node.Next.gameObject;
				}
			}
			else
			{
				GC.isGameOver = true;
				GC.getHUD().onLevelFail();
			}	
		}
		else
		{	
			if(node.Next != null)
			{
				// Splices a middle unit out by joining its neighbours to each other.
				node.Previous.node.Next 	= node.Next;
				node.Next.node.Previous 	= node.Previous;
			}
			else
			{
				node.Previous.node.Next = null;
			}
		}
	}

    void OnDisable()
    {
    }

	/// <summary>
	/// Tweens the bar's x scale to the health fraction over 0.5 s. Example: 15 of 20 gives 0.75.
	/// </summary>
	public void UpdateHealthBar()
	{
		if(greenBar != null)
        LeanTween.scaleX(greenBar, (currentHealth / health), 0.5f);
	}

    /// <summary>
    /// Heals by a fraction of maximum health, capped at `health`. Example: health 20 at 0.25 adds
    /// 5, so 18 becomes 20, not 23.
    /// </summary>
    public void upgradeHealth(float upgradePercentage)
    {
        currentHealth = currentHealth + (health * upgradePercentage);
        if (currentHealth > health)
        {
            currentHealth = health;
        }
        UpdateHealthBar();
    }


	#region Animation

	/// <summary>
	/// Disabling the collider first makes `gotHitByBullet` ignore further hits. The unit squashes
	/// to 0.3 by 1.4, keeping its facing sign, then tweens back over 0.2 s and is recycled.
	/// </summary>
	public void dyingAnimation()
	{
        this.gameObject.collider.enabled = false;
		float tempSign = UtilMethods.Sign(this.gameObject.transform.localScale.x);
        this.gameObject.transform.localScale = new Vector3(tempSign * 0.3f, 1.4f, 1);
        LeanTween.scale(this.gameObject, Vector2.one, 0.2f).setOnComplete(onDyingAnimComplete);
	}

	public void onDyingAnimComplete()
	{
		ObjectPool.Recycle(this);
	}

    /// <summary>
    /// Tints body and hand red for 0.1 s; both renderers must be assigned.
    /// </summary>
    public void hitAnimation()
    {
        hand.color = body.color = Color.red;
        StartCoroutine(resetColor(0.1f));
    }

    IEnumerator resetColor(float delay)
    {
        yield return new WaitForSeconds(delay);
        hand.color = body.color = Color.white;
    }

	#endregion


    public void setDamageSpriteVisibility(bool flag)
    {
        if(damageSprite != null)
        {
            damageSprite.SetActive(flag);
        }
    }

    /// <summary>
    /// Used when the unit is not mirrored. localEulerAngles z lies in [0, 360). Past 180 the gun
    /// points into the other half-circle, so its sprite's y scale is made negative to keep it
    /// upright.
    /// </summary>
    private void flipGun()
    {
        if(gunObject != null)
        {
            if(gunSprite != null)
            {
                // Change the y scale of the gun sprite if needed
                if(gunObject.transform.localEulerAngles.z > 180)
                {
                    gunSprite.transform.localScale = new Vector3(gunSprite.transform.localScale.x,-Mathf.Abs(gunSprite.transform.localScale.y), gunSprite.transform.localScale.z);
                }
                else
                {
                    gunSprite.transform.localScale = new Vector3(gunSprite.transform.localScale.x, Mathf.Abs(gunSprite.transform.localScale.y), gunSprite.transform.localScale.z);
                    
                }
            }
        }   
    }

    /// <summary>
    /// Mirror of `flipGun` for units with negative x scale: the y flip applies below 180 instead of
    /// above.
    /// </summary>
    private void flipGunInverted()
    {
        if(gunObject != null)
        {
            if(gunSprite != null)
            {
                // Change the y scale of the gun sprite if needed
                if(gunObject.transform.localEulerAngles.z < 180)
                {
                    gunSprite.transform.localScale = new Vector3(gunSprite.transform.localScale.x,-Mathf.Abs(gunSprite.transform.localScale.y), gunSprite.transform.localScale.z);
                }
                else
                {
                    gunSprite.transform.localScale = new Vector3(gunSprite.transform.localScale.x, Mathf.Abs(gunSprite.transform.localScale.y), gunSprite.transform.localScale.z);
                    
                }
            }
        }   
    }

    /// <summary>
    /// Flame particles deal `GC.ENEMEY_FLAME_DAMAGE`, except from systems named "unitParticle".
    /// Unlike the bullet path, this damage is not gated on the tutorial and does not update the
    /// health bar or flash the unit. The death steps are the same.
    /// </summary>
    void OnParticleCollision(GameObject col)
    {
        if (col.name.Equals("unitParticle"))
        {
            return;
        }
        currentHealth -= GC.ENEMEY_FLAME_DAMAGE;
         if (currentHealth <= 0)
                {
                    if (gameObject.name.Contains("Suicider"))
                    {
                        GC.getObjectHandler().removeSuiciderFromList(gameObject);
                        if (!GetComponent<SuiciderUnitScript>().released) RemoveFromList();
                    }
                    else
                    {
                        RemoveFromList();
                    }
                    currentTarget = null;
                    if (unitCannon != null)
                    {
                        unitCannon.triggerOff();
                    }

                    if (gameObject.name.Contains("Suicider") == false)
                    {
                        dyingAnimation();
                    }
                    else
                    {
                        ObjectPool.Recycle(this);
                    }
                }
    }
}
