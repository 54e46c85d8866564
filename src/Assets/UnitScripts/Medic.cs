/*
 * Sends a medic toward the leader unit as soon as it starts, chasing its current target every late
 * update. Touching the leader starts a coroutine that heals it and then each following unit in its
 * node chain, retargeting the medic along the way, before the medic deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class Medic : UnitBase
{
	private const float FOLLOW_SPEED = 290f;
	public bool released=false;
	public bool applied=false;

	private GameObject target;
	private float pX,cX;
	public GameObject anim;
	public GameObject spriteRend;
	// Use this for initialization
	void Start ()
	{
		callMedic();	
	}

	public void callMedic(){
		released = true;
	
		findTarget ();

	}

	/// <summary>
	/// Picks the first unit-tagged object whose UnitScript has isLeader set; target stays null if
	/// none is found.
	/// </summary>
	public void findTarget()
	{
		GameObject[] allUnits = GameObject.FindGameObjectsWithTag ("unit");

		foreach (GameObject g in allUnits) {
			if(g.GetComponent<UnitScript>().isLeader){
				target = g;
				break;									
			}
		} 

		Debug.Log("target : "+target);
	}

	public void onMedicSpawn(){

	}

	void OnTriggerEnter(Collider colObject){
		// applied stops a second heal run from starting if the leader triggers again while the
		// chain is being walked.
		if (released && !applied && colObject.gameObject.GetComponent<UnitScript>()!=null) {
			if(colObject.gameObject.GetComponent<UnitScript>().isLeader){
				applied = true;
				StartCoroutine(heal(colObject.gameObject));
			}
		}

	}

	IEnumerator heal(GameObject leader){
		leader.GetComponent<UnitScript>().upgradeHealth(1);
		while (leader.GetComponent<UnitScript>().node.Next != null) {
			// Reassigning target makes LateUpdate steer the medic to each unit in turn as it is
			// healed.
			leader = target =  leader.GetComponent<UnitScript>().node.Next.gameObject;
			yield return new WaitForSeconds (0.5f);
			leader.GetComponent<UnitScript>().upgradeHealth(1);
			yield return new WaitForSeconds (0.5f);
		}
		released = false;
		gameObject.SetActive (false);

	}

	IEnumerator onBlastOver (float delay)
	{
		yield return new WaitForSeconds(delay);
		anim.SetActive(false);
		gameObject.SetActive (false);
	}

	void LateUpdate ()
	{

		if (released) {
			if (target != null) {

				Vector3 pos = transform.position;
				Vector3 velocity = (target.transform.position - pos);
				velocity.z = 0;
				velocity.Normalize();
				velocity *= FOLLOW_SPEED;
				velocity += pos;
				// Lerp from pos toward pos plus direction times 290, with t equal to deltaTime,
				// moves about 290 times deltaTime units, e.g. 5.8 at 0.02 s.
				transform.position = Vector3.Lerp (pos, velocity, Time.deltaTime);

				pX=cX;
				cX=transform.localPosition.x;
				// pX holds last frame's x, so moving left turns the medic 180 degrees around y.
				transform.localEulerAngles= new Vector3(0,(pX>cX? 180: 0),0);

			}
		}
	}
}
