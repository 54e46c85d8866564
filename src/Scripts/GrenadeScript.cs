/*
 * Flies a pooled grenade sprite toward a target point, growing it to full scale at the halfway
 * point and shrinking it back to zero on arrival. Then it shows the explosion for one second and
 * recycles the object. onGrenadeSpawn measures the start distance and launches startShot, which
 * moves, rescales and checks arrival each frame.
 */
using UnityEngine;
using System.Collections;

public class GrenadeScript : MonoBehaviour {
	private const float BASE_SCALE=1.0f;
	public float speed;
	public GameObject explosion;
	public SpriteRenderer renderer;
	private Vector3 targetPosition;
	private float maxDistance;
	private float currentDistance;
	private float coveredDistance;
	private float currentScale;
	private bool isFiring;
	
	void Start(){}//for making on/off toggle GUI work
	IEnumerator startShot(){
		while(true){
			yield return new WaitForEndOfFrame();
			transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed*Time.deltaTime);
			currentDistance = Vector3.Distance(gameObject.transform.position,targetPosition);
			coveredDistance = maxDistance-currentDistance;
			if(coveredDistance > maxDistance/2){
				// Example: with maxDistance 10, covered 2.5 gives 0.5, covered 5 gives 1, and
				// covered 7.5 gives 1-2.5/5=0.5.
				currentScale = 1-(coveredDistance-maxDistance/2)/(maxDistance/2);
			}else{
				currentScale = (coveredDistance)/(maxDistance/2);
			}
			transform.localScale = new Vector3(currentScale,currentScale,1);
			if(transform.position == targetPosition){
				GC.playSound(audio);
				transform.localScale = Vector3.one;
				renderer.enabled = false;
				explosion.SetActive(true);
				StopCoroutine("startShot");
				StartCoroutine(onBlastOver(1));
			}
			yield return UtilMethods._sync(this);
		}
	}
	IEnumerator onBlastOver(float delay){
		yield return new WaitForSeconds(delay);
		explosion.SetActive(false);
		ObjectPool.Recycle<GrenadeScript>(this);
	}

	public void onGrenadeSpawn(Vector3 targetVect,float impact){
		renderer.enabled = true;
		setImpact(impact);
		transform.localScale = Vector3.zero;
		targetPosition = targetVect;
		// Measured from the current position, so the grenade must be placed at its launch point
		// before this call.
		maxDistance = Vector3.Distance(transform.position, targetVect);
		isFiring = true;
		StartCoroutine("startShot");
	}
	public void setImpact(float impact){
		explosion.transform.localScale = new Vector3(impact,impact,1);
	}
}
