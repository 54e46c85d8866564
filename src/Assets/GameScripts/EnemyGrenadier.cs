/*
 * Throws grenades at nearby units on a timer. throwGrenade loops forever and acts only while
 * isTriggerOn is true, and triggerTimeController keeps flipping that flag. startThrowingGrenade
 * creates the pool before the loop can spawn from it.
 */
using UnityEngine;
using System.Collections;

public class EnemyGrenadier : EnemyUnitScript
{
	/*
	 *random start offset 0-10
	 * */
	[Range(0,10)]
	public float startDelay;
	/*
	 * after every 0-10 sec throw a grenade
	 * */
	[Range(0,10)]
	public float throwInterval;
	/*
	 * range to invoke a greande
	 * */
	[Range(100,500)]
	public float range;
	/*
	 * it will activate the thrower for "triggerTime"
	 * */
	public bool isTriggerOn=false;
	public float triggerOffInterval;
	public float triggerOnInterval;
	/*
	 * Grenade prefab
	 * */
	public GrenadeScript grenadePrefab;
	/*
	 * Arm that rotates before every attack
	 * */
	public GameObject GrenadeArm;
	[Range(1,3)]
	public float impactArea=1;

	private float STEP_AREA_OF_IMPACT=0.1f;
	private float STEP_RANGE=10;
	
	/*
	 * start Throwing grenades
	 * */
	public void startThrowingGrenade (){
		ObjectPool.CreatePool<GrenadeScript>(grenadePrefab);
		StartCoroutine(throwGrenade(startDelay));
	}
	
	/*
	 * instantiate grenadier
	 * */
	
	public void onGrenadierSpawn (){
		onSpawn ();
		startThrowingGrenade ();
	}
	
	// Use this for initialization
	protected virtual void Start ()
	{
		currentHealth = health;

	}
	
	IEnumerator throwGrenade (float startD){
		yield return new WaitForSeconds (startD);
		while (true) {
			if(isTriggerOn){
				Vector3 pTarget = getTarget();
				// Vector3.zero stands for no unit in range, so a unit exactly at the origin is
				// never targeted.
				if(pTarget!=Vector3.zero){
					LeanTween.rotateAround(GrenadeArm, new Vector3(0, 0, 1), -360, 0.5f);
					// This wait lets the 0.5 s arm spin finish before the grenade appears 50 units
					// above the thrower.
					yield return new WaitForSeconds(0.5f);
					GrenadeScript grenade = ObjectPool.Spawn<GrenadeScript>(grenadePrefab, new Vector3(transform.position.x, transform.position.y+50, transform.position.z));
					
					grenade.onGrenadeSpawn(pTarget, impactArea);
					grenade.explosion.name = "EnemyExplosion";
				}
				
				// The interval is waited even when no target was found; while off, the flag is
				// rechecked every frame.
				yield return new WaitForSeconds(throwInterval);
			}else{
				yield return null;
				
			}
		}
	}
	
	
	/// <summary>
	/// Returns the first unit within range in the order FindGameObjectsWithTag gives, not the
	/// nearest.
	/// </summary>
	public Vector3 getTarget (){
		GameObject[] allUnits = GameObject.FindGameObjectsWithTag ("unit");
		if (allUnits.Length > 0) {
			foreach (GameObject unit in allUnits) {
				if (Vector3.Distance (transform.position, unit.transform.position) < range) {
					return unit.transform.position;
				}
			}
		}
		return Vector3.zero;
	}
	
	/// <summary>
	/// Each run flips the flag, waits the length of the new state, then starts a fresh copy of
	/// itself, so on and off periods alternate indefinitely.
	/// </summary>
	public IEnumerator triggerTimeController(){
		if(isTriggerOn){
			isTriggerOn=false;
			yield return new WaitForSeconds(triggerOffInterval);
		}else{
			isTriggerOn=true;
			yield return new WaitForSeconds(triggerOnInterval);
		}
		StartCoroutine(triggerTimeController());
	} 
}
