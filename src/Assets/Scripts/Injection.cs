/*
 * Medic power-up: activateMedicHelp unparents this object, raises the health of every "unit"
 * object by 1 and takes the first leader found, then heal walks the chain through each unit's
 * node.Next, sitting 50 units above each for 0.5 seconds of injection animation before
 * deactivating.
 */
using UnityEngine;
using System.Collections;

public class Injection : MonoBehaviour {

	private GameObject target;
	public Animator spriteAniamtor;
	void Start () {
	
	}
	
	public void activateMedicHelp()
	{
		transform.parent = null;
		findTarget();
		StartCoroutine(heal(target));
	}

	IEnumerator heal(GameObject leader)
	{
		do{
			gameObject.transform.parent=leader.transform;

			gameObject.transform.localPosition = new Vector3(0,50,leader.transform.localPosition.z);
			// Setting the bool false then true replays the inject animation for each unit.
			spriteAniamtor.SetBool("Inject",false);
			yield return new WaitForSeconds(0.3f);
			spriteAniamtor.SetBool("Inject",true);
			yield return new WaitForSeconds(0.2f);
			
			if(leader.GetComponent<UnitScript>().node.Next != null)
			{
				leader =target = leader.GetComponent<UnitScript>().node.Next.gameObject;
			}
			else
			{
				leader = null;
			}
		}while(leader!=null);
		target =null;
		gameObject.SetActive(false);
	}
	
	public void findTarget()
	{
		GameObject[] targetUnits = GameObject.FindGameObjectsWithTag("unit");
		
		foreach(GameObject unit in targetUnits)
		{
			unit.GetComponent<UnitScript>().upgradeHealth(1);
			if(target == null)
			{
				if(unit.GetComponent<UnitScript>().isLeader)
				{
					target = unit;
				}
			}
		}
	}
}
