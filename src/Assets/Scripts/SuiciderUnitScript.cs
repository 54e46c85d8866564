/*
 * Controls a pooled suicide unit. Until releaseSuicider is called it behaves as a normal unit
 * through the base LateUpdate. Once released it picks a random enemy, homes in on it each frame
 * and explodes on its first enemy trigger contact. One second later the unit is returned to the
 * object pool, and onSuiciderSpawn resets it for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SuiciderUnitScript : UnitScript 
{
	private const float FOLLOW_SPEED = 290.0f;
	
	public bool released = false;
	public bool exploded = false;
	
	private GameObject target;
	
	private float pX = 0;
	private float cX = 0;

	public bool pause = false;
	bool stop = false;

	public GameObject exp;


	public GameObject spriteRend;
	[Range(1,3)]
	public float impactArea = 1.0f;
	
	private float STEP_AREA_OF_IMPACT = 0.05f;


	private Vector3 currentPosition; 
	private Vector3 moveDirection ;

	public void releaseSuicider() 
	{
		// The unit leaves its list before it starts chasing enemies on its own.
		RemoveFromList();
		released = true;
	}

		public void findTarget()
	{
		Debug.Log("in find target");
		pX = 0f;
		cX = 0f;
		
		// FindGameObjectsWithTag returns only active objects; with none found, target keeps its
		// old value and the search repeats next frame.
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("enemy");
		if (enemies.Length > 0) {
			target = enemies[Random.Range(0,enemies.Length)];
		}
	}

	public void onSuiciderSpawn()
	{
	

		onSpawn();

		// Pooled instances keep old field values, so every flag and the target must be cleared
		// here.
		target = null;
		
		released = false;
		exploded = false;
		stop = false;


		spriteRend.transform.localEulerAngles = Vector3.zero;
		spriteRend.SetActive(true);
		exp.SetActive(false);
	
		setImpact(impactArea);

		greenBar.transform.parent.gameObject.SetActive(true);
	}
	
	protected override void OnTriggerEnter(Collider colObject) 
	{

		//if released , explode
		if(released && (colObject.tag.Equals("enemy")) && !exploded)
		{
			exploded = true;
			exp.SetActive(true);
			spriteRend.SetActive(false);

			greenBar.transform.parent.gameObject.SetActive(false);
			StartCoroutine(onBlastOver(1.0f));
			stop = true;




		}
		//else do nothing
		
		base.OnTriggerEnter(colObject);
	}




	IEnumerator onBlastOver(float delay)
	{
		yield return new WaitForSeconds(delay);
		exp.SetActive(false);
		ObjectPool.Recycle<SuiciderUnitScript>(this);
	}

	protected override void LateUpdate() 
	{
		if(stop)
		{
			return;
		}

		if(!released)
		{
			base.LateUpdate();
		}
		else
		{
			if(target == null)
			{
				findTarget();
			}
			else if(target != null)
			{
				// Pooled enemies are deactivated rather than destroyed, so an inactive target must
				// be replaced.
				if(!target.activeSelf)
				{
					//find another target;
					Debug.Log("finding target, active false");
					findTarget();
					return;
				}
			
				currentPosition = transform.position;
				
				
				if(target != null)
				{
					moveDirection = target.transform.position - currentPosition;
					
					moveDirection.z = 0;
					moveDirection.Normalize();
					
					// Lerp from the position toward a point 290 units away moves 290 × deltaTime
					// per frame, e.g. 5.8 units at 0.02 seconds, a constant speed independent of
					// distance.
					Vector3 targetPosition = moveDirection * FOLLOW_SPEED + currentPosition;
					transform.position = Vector3.Lerp(currentPosition, targetPosition, Time.deltaTime);
					
					PrevX = CurX;
					CurX = transform.position.x;

					// The x scale flips negative when the unit moved left this frame, so the
					// sprite faces its direction of travel.
					transform.localScale = new Vector3(PrevX > CurX ? -Mathf.Abs(transform.localScale.x) : Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
				}
				else
				{
					return;
				}
			}
		}
	
	}
	
	public void setImpact(float impact)
	{
		// Scales the explosion in x and y only; impactArea sets this value on spawn.
		exp.transform.localScale = new Vector3(impact, impact, 1);
	}
}
