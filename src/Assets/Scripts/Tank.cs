/*
 * Drives a tank enemy that circles its target by heading for a point diagonally offset from it,
 * pausing there before it picks a new point. Update moves the body toward targetPosition, mirrors
 * the sprite to face the way it moves, and turns the gun toward the target. MoveTank picks each
 * new point after a delay, and the waitAndFire flag keeps only one pick pending at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tank : EnemyUnitScript {

	Vector3 targetPosition= new Vector3();
	public float TimeWaitToMove = 0;
	bool waitAndFire = false;
	public GameObject explosionSprite;
	public override void findTarget() 
	{
		base.findTarget();
		// Sets the speed every time a target is found, and WillPlayDyingAnimation drops it to 0 to
		// stop movement.
		FOLLOW_SPEED = 150;

		StartCoroutine(MoveTank());

	}
	void Start() 
	{
		shouldPlayTweenAnimation = false;
	}


	
	// Update is called once per frame
	void Update () {
		if(!pause)
		{
			if(target == null)
			{
				findTarget();
			}

			if(target != null)
			{
				if(Vector3.Distance(transform.position,targetPosition) > STOP_FOLLOW_DISTANCE)
				{
					Vector3 currentPosition = transform.position;
					Vector3 moveDirection = targetPosition - currentPosition;
					moveDirection.z = 0;
					moveDirection.Normalize();
					
					// Lerping toward a point FOLLOW_SPEED units away by a fraction of
					// Time.deltaTime moves about FOLLOW_SPEED units per second, for example 150 ×
					// 0.02 = 3 units in a 0.02 s frame.
					Vector3 newPosition = moveDirection * FOLLOW_SPEED + currentPosition;
					transform.position = Vector3.Lerp(currentPosition, newPosition, Time.deltaTime);
					
					prevX = curX;
					curX = transform.localPosition.x;

					// If curX is less than prevX the tank moved left, so it faces left: flame
					// throwers turn 180° about Y and other tanks get a negative X scale.
					if(!isAnimating)
					{
						if(isFlameThrower)
						{
							transform.localEulerAngles = new Vector3(0, (prevX > curX? 180: 0), 0);
						}else
						{
							transform.localScale = new Vector3(prevX > curX ? -BASE_SCALE : BASE_SCALE, BASE_SCALE, 1);
						}
					}



					if(spriteAnimator != null)
					{
						spriteAnimator.SetBool("IsWalking",true);
					}
				}
				else
				{
					//WAIT IN PLACE
					if(!waitAndFire)
					{
						// This runs every frame while the tank is parked, and waitAndFire is true
						// during the wait, so no second coroutine starts.
						StartCoroutine(MoveTank());
					}
					if(spriteAnimator != null)
					spriteAnimator.SetBool("IsWalking",false);
				}
				// Aims the gun along the angle from tank to target minus 270°. When the body is
				// mirrored, the angle is reflected as 180 minus the angle so the gun still points
				// at the target in the flipped local frame.
				if(gunObject != null)
				{
					if(isFlameThrower)
					{
						if(transform.transform.localEulerAngles.y == 0)
						{
							gunObject.transform.localRotation = Quaternion.Lerp( gunObject.transform.localRotation, Quaternion.Euler(0, 0, Mathf.Rad2Deg * (UtilMethods.getAngle(new Vector2(target.transform.position.x,target.transform.position.y), new Vector2(transform.position.x , transform.position.y))) - 270), Time.deltaTime * gunRotationSpeed);		
						}else{
							gunObject.transform.localRotation = Quaternion.Lerp( gunObject.transform.localRotation, Quaternion.Euler(0, 0, 180 - Mathf.Rad2Deg * (UtilMethods.getAngle(new Vector2(target.transform.position.x,target.transform.position.y), new Vector2(transform.position.x , transform.position.y))) - 270), Time.deltaTime * gunRotationSpeed);		
						}
					}else
					{
						if(Mathf.Sign(transform.localScale.x) == -1)
						{
							gunObject.transform.localRotation = Quaternion.Lerp( gunObject.transform.localRotation, Quaternion.Euler(0, 0, 180 - Mathf.Rad2Deg * (UtilMethods.getAngle(new Vector2(target.transform.position.x,target.transform.position.y), new Vector2(transform.position.x , transform.position.y))) - 270), Time.deltaTime * gunRotationSpeed);		
						}
						else
						{
							gunObject.transform.localRotation = Quaternion.Lerp( gunObject.transform.localRotation, Quaternion.Euler(0, 0, Mathf.Rad2Deg * (UtilMethods.getAngle(new Vector2(target.transform.position.x,target.transform.position.y), new Vector2(transform.position.x , transform.position.y))) - 270), Time.deltaTime * gunRotationSpeed);		
						}
					}
				}
			}
		}
	}
	IEnumerator MoveTank()
	{
		if(target != null)
		{
			waitAndFire = true;
			yield return new WaitForSeconds(TimeWaitToMove);
			
			// Random.Range on ints excludes 32, giving 0 to 31, so values 17 to 31 (15 of 32) pick
			// +300 and the rest pick -300.
			int randomH = Random.Range(0,32);
			int randomY = Random.Range(0,32);
			
			float randmXOffSet = (randomH > 16)?300:-300;
			float randmYOffSet = (randomY > 16? 300:-300);
			// The target is checked again because it can disappear during the wait.
			if(target != null)
			targetPosition = new Vector3(target.transform.position.x + randmXOffSet, target.transform.position.y + randmYOffSet, target.transform.position.z);
			
			
			waitAndFire = false;
		}
		
		
	}
	
	
	protected override void incrementEnemyKilledCounter()
	{
		// Tank kills are added to the vehicle counter.
		GC.VEHICLES_KILLED++;
	}
	
	private void WillPlayDyingAnimation()
	{
		FOLLOW_SPEED = 0;
		pause = true;
		explosionSprite.SetActive(true);
	}
}
