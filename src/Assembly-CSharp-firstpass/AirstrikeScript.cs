/*
 * Turns every object tagged "enemy" into an explosion point: beginStrike asks the ObjectHandler
 * for an explosion at each one, tags it "Explosion" and recycles it after burnTime seconds.
 */
using UnityEngine;
using System.Collections;

public class AirstrikeScript : MonoBehaviour {
	public float burnTime = 1;

	public void beginStrike()
	{
		foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("enemy"))
		{
			GameObject explosion = GC.getObjectHandler().drawExplosion(enemy.transform.position);
			explosion.name = "Explosion";
			explosion.tag = "Explosion";
			StartCoroutine(burnOut(explosion.GetComponent<ExplosionScript>()));
		}
	}

	IEnumerator burnOut(ExplosionScript explosion)
	{
		yield return new WaitForSeconds(burnTime);
		explosion.Recycle();
	}
}
