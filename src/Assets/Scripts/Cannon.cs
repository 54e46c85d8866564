/*
 * Fires a weapon on a timed loop: startFire waits startDelay, then while isTriggerOn each volley
 * dispatches on bulletPattern and waits rateOfFire. Most patterns pick a target with getTarget,
 * raise bulletFired, skip the shot when no target is in range, play a sound and spawn pooled
 * bullets through getBullet, which copies damage, lifetime, scale and owner onto each. Flame
 * toggles a child object instead, and Bomb tweens a new instance onto the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cannon : MonoBehaviour
{
	/// <summary>
	/// Raised by every firing method except BombFire, before the target check, so listeners hear of
	/// a shot attempt even when nothing is in range; straightFire passes null.
	/// </summary>
	public event Action<GameObject> bulletFired;
	
	public PlayerBullet bulletPrefab;
	/// <summary>
	/// Chooses the tag searched in getTarget ("enemy" when true, "unit" otherwise), the sound
	/// variant and the ownership flag copied to each bullet.
	/// </summary>
	public bool isFiredByPlayer=true;
	/// <summary>
	/// Polled by the Fire loop; while false no shots are made, but the loop keeps running.
	/// </summary>
	public bool isTriggerOn;
	public Transform fireLocation;
	public GameObject bomb;
	public GameObject flame;
	
	/// <summary>
	/// Seconds waited after each volley; the flame stays lit for half of it, so 0.25 gives 0.125
	/// seconds of flame.
	/// </summary>
	public float rateOfFire = 0.25f;
	/// <summary>
	/// Degrees, read only by the Straight pattern.
	/// </summary>
	public float angleOfFire = 90;
	public int numberOfBullets=2;
	public float bulletSpeed = 10.0f;
	public float startDelay = 1.0f;
	public float followShotTolerance = 2.0f;

	public BulletPattern bulletPattern = BulletPattern.Follow;
	public float BulletScaleX =1;
	public float BulletScaleY =1;
	public float BulletScaleZ =1;
	
	public float range = 100;
	public float bulletDuration =2.0f;
	public float damage = 5;
	public float shotgunSpreadAngle = 45;
	public float machineGunSpread = 1.5f;

	public enum BulletPattern
	{
		Straight,
		Follow,
		Shotgun,
		Bomb,
		Sniper,
		MachineGun,
		Rifle,
		RPG,
		Flame,
		Tank
	}

	// Use this for initialization
	void Start ()
	{
		// The pool must exist before getBullet spawns from it, so firing should begin only after
		// Start has run.
		ObjectPool.CreatePool<PlayerBullet>(bulletPrefab);
	}
	
	public void startFire()
	{
		StartCoroutine(Fire(startDelay));
	}
	
	public void triggerOn()
	{
		isTriggerOn=true;
	}
	public void triggerOff()
	{
		isTriggerOn=false;
	}
	
	IEnumerator Fire(float startD)
	{
		yield return new WaitForSeconds(startD);
		// Loops for the component's lifetime; with the trigger off it yields a single frame, so
		// shooting resumes on the first frame after triggerOn.
		while(true)
		{
			if(isTriggerOn)
			{
				switch (bulletPattern) {
				case BulletPattern.Straight:
					straightFire ();
					break;
				case BulletPattern.Follow:
					followFire ();
					break;
				case BulletPattern.Shotgun:
					shotgunFire ();
					break;
				case BulletPattern.Bomb:
					BombFire ();
					break;
				case BulletPattern.Sniper:
					SniperFire ();
					break;
				case BulletPattern.MachineGun:
					MachineGunFire ();
					break;
				case BulletPattern.Rifle:
					RifleFire ();
					break;
				case BulletPattern.RPG:
					RPGFire ();
					break;
				case BulletPattern.Tank:
					TankFire ();
					break;
				case BulletPattern.Flame:
					// Started by name so stopFire can stop it by the same name; a new flame
					// coroutine starts on every volley.
					StartCoroutine("FireFlame");
					break;
				}
				yield return new WaitForSeconds(rateOfFire);
			}
			else{
				yield return null;
			}
		}
	}

	public IEnumerator FireFlame()
	{
		GameObject target = getTarget ();
		
		if(bulletFired != null)
		{
			bulletFired(target);
		}
		
		if(target != null)
		{
			GC.playSound(isFiredByPlayer?GC.getSoundManager().flameSoundUser:GC.getSoundManager().flameSoundEnemy);
			flame.SetActive(true);
			yield return new WaitForSeconds(rateOfFire/2.0f);
			flame.SetActive(false);
		}
	}

	public void stopFire()
	{
		// Stops only flame coroutines started by name; the Fire loop keeps running and stays gated
		// by isTriggerOn.
		StopCoroutine("FireFlame");
	}
	
	void straightFire()
	{
		Vector3 posVect=gameObject.transform.position;
		
		if(bulletFired != null)
		{
			bulletFired(null);
		}
		
		PlayerBullet bullet1 = getBullet(posVect);
		bullet1.setAngleAndShoot(bulletSpeed,angleOfFire);
	}
	
	void followFire()
	{
		GameObject target = getTarget ();
		
		if(bulletFired != null)
		{
			bulletFired(target);
		}
		
		if(target == null)
		{
			return;
		}
		GC.playSound(isFiredByPlayer?GC.getSoundManager().pistolFire:GC.getSoundManager().pistolFireEnemy);
		PlayerBullet b = getBullet(gameObject.transform.position);
		b.startFollowShot (target,bulletSpeed, followShotTolerance);
	}
	
	void RPGFire()
	{
		GameObject target = getTarget ();
		
		if(bulletFired != null)
		{
			bulletFired(target);
		}
		
		if(target == null)
		{
			return;
		}
		
		GC.playSound(isFiredByPlayer?GC.getSoundManager().rpgUser:GC.getSoundManager().rpgEnemy);
		PlayerBullet b = getBullet(gameObject.transform.position);
		b.startFollowShot (target,bulletSpeed, followShotTolerance);
	}
	
	void TankFire()
	{
		GameObject target = getTarget ();
		
		if(bulletFired != null)
		{
			bulletFired(target);
		}
		
		if(target == null)
		{
			return;
		}
		
		GC.playSound(isFiredByPlayer?GC.getSoundManager().rpgUser:GC.getSoundManager().rpgEnemy);
		PlayerBullet b = getBullet(gameObject.transform.position);
		// Set after getBullet has written bulletDuration, so tank shells always last 3 whatever
		// that field holds.
		b.duration=3;
		b.startFollowShot (target,bulletSpeed, followShotTolerance);
	}
	
	void RifleFire()
	{
		GameObject target = getTarget ();
		
		if(bulletFired != null)
		{
			bulletFired(target);
		}
		
		if(target == null)
		{
			return;
		}
		GC.playSound(GC.getSoundManager().smgRifleFire);
		PlayerBullet b = getBullet(gameObject.transform.position);
		b.startFollowShot (target,bulletSpeed, followShotTolerance);
	}
	
	void shotgunFire ()
	{
		GameObject target = getTarget ();
		
		if(bulletFired != null)
		{
			bulletFired(target);
		}
		
		if(target == null)
		{
			return;
		}
		GC.playSound(isFiredByPlayer?GC.getSoundManager().shotgunUserFire:GC.getSoundManager().shotgunEnemyFire);
		PlayerBullet b = getBullet(gameObject.transform.position);
		PlayerBullet b1 = getBullet(gameObject.transform.position);
		PlayerBullet b2 = getBullet(gameObject.transform.position);

		b.startFollowShot(target,bulletSpeed, followShotTolerance);
		// The angle from this object to the target is converted from radians to degrees and turned
		// by 180; the side bullets fly straight at that angle plus and minus the spread, so 45
		// gives a 90-degree fan around the homing centre bullet.
		float angle = UtilMethods.getAngle(new Vector2(gameObject.transform.position.x,gameObject.transform.position.y),new Vector2(target.transform.position.x,target.transform.position.y))*Mathf.Rad2Deg + 180;
		b1.setAngleAndShoot(bulletSpeed,angle+shotgunSpreadAngle);
		b2.setAngleAndShoot(bulletSpeed,angle-shotgunSpreadAngle);
	}
	
	void MachineGunFire()
	{
		GameObject target = getTarget ();
		
		if(bulletFired != null)
		{
			bulletFired(target);
		}
		
		if(target == null)
		{
			return;
		}
		GC.playSound(GC.getSoundManager().mgFire);
		PlayerBullet b = getBullet(gameObject.transform.position);
		PlayerBullet b1 = getBullet(gameObject.transform.position);

		b.startFollowShot(target,bulletSpeed, followShotTolerance);
		float angle = UtilMethods.getAngle(new Vector2(gameObject.transform.position.x,gameObject.transform.position.y),new Vector2(target.transform.position.x,target.transform.position.y))*Mathf.Rad2Deg + 180;
		// Only one straight bullet, offset by machineGunSpread degrees (1.5 by default) to one
		// side of the homing bullet.
		b1.setAngleAndShoot(bulletSpeed,angle+machineGunSpread);
	}
	
	void SniperFire()
	{
		GameObject target = getTarget ();
		
		if(bulletFired != null)
		{
			bulletFired(target);
		}
		
		if(target == null)
		{
			return;
		}
		GC.playSound(isFiredByPlayer?GC.getSoundManager().sniperUser:GC.getSoundManager().sniperEnemy);
		PlayerBullet b = getBullet(gameObject.transform.position);
		b.startFollowShot (target,bulletSpeed, followShotTolerance);
	}

	private PlayerBullet getBullet(Vector3 posVect)
	{
		if (fireLocation != null)
		{
			// A set fire location replaces the passed position, and z is forced to -5 whatever the
			// location's own depth.
			posVect = new Vector3(fireLocation.position.x,fireLocation.position.y,-5);
		}
		
		// Pooled bullets are reused, so every per-shot property is rewritten here on each spawn.
		PlayerBullet bullet1 = ObjectPool.Spawn<PlayerBullet>(bulletPrefab,posVect);
		bullet1.setBulletSprite(bulletPattern);
		bullet1.isPlayerBullet = isFiredByPlayer;
		bullet1.DAMAGE = damage;
		bullet1.duration = bulletDuration;
		bullet1.transform.localScale = new Vector3(BulletScaleX,BulletScaleY,BulletScaleZ);
		return bullet1;
	}
	
	private GameObject getTarget()
	{
		GameObject[] targetsList;
		
		if(isFiredByPlayer)
		{
			targetsList = GameObject.FindGameObjectsWithTag("enemy");
		}
		else{
			targetsList = GameObject.FindGameObjectsWithTag("unit");
		}
		// Returns the first tagged object within range in array order, not the nearest; null when
		// none qualifies or no object has the tag.
		for(int i=0;i<targetsList.Length;i++)
		{
			if(Vector3.Distance(transform.position,targetsList[i].transform.position) < range)
			{
				return targetsList[i];
			}
		}
		return null;
	}
	
	void BombFire()
	{
		GameObject target = getTarget ();
		if(target == null)
		{
			return;
		}
		// Unlike the other patterns, bombs are instantiated rather than pooled, raise no
		// bulletFired event and play no sound; each is destroyed one second after creation.
		GameObject bomb1 = (GameObject)GameObject.Instantiate (bomb, gameObject.transform.position, gameObject.transform.rotation);
		
		iTween.MoveTo(bomb1, iTween.Hash("position", target.transform.position, "easeType", iTween.EaseType.easeInCirc));
		Destroy(bomb1.gameObject,1f);
	}

	public void resetEventHandler()
	{
		bulletFired = null;
	}
}
