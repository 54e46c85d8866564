/*
 * Drives a pooled coin pickup: onSpawn plays a pop-up tween, picks a random object tagged "unit"
 * as target and resets a lifetime of 10 seconds, or 600 while the tutorial has not been shown.
 * Each frame Update recycles the coin once the lifetime passes and, when the magnet upgrade level
 * is above zero, pulls it toward its target while within the follow distance.
 */
using UnityEngine;

public class CoinScript : MonoBehaviour {

	private UnityEngine.GameObject target;
	private float FOLLOW_SPEED = 200;
	private float FOLLOW_SPEED_INCREMENT = 10;
	
	private float FOLLOW_DISTANCE = 20;
	private float FOLLOW_DISTANCE_INCREMENT = 20;
	
	public int CoinsValue = 10;
	private float ALIVE_TIME = 10;

	private float timer = 0f;
	public float spawnDelay =0f;
	private float animTime = 0.5f;
	private float animDistance = 75;
	
	private bool isMagnet =true;
	
	void Start () {
		upgradeCoinsMegnit ();
	}
	
	private void playAnim()
	{
		Vector3 animPos = new Vector3 (transform.position.x+Random.Range(20,60),transform.position.y+Random.Range(50,100),transform.position.z);
		LeanTween.move(gameObject,animPos,animTime/2f).setOnComplete(coinUp).setDelay(Random.Range(0.0f,0.2f));
	}
	
	private void coinUp()
	{
		LeanTween.moveY(gameObject,transform.position.y-animDistance,animTime/2f).setEase(LeanTweenType.easeOutBounce);
	}
	
	void Update()
	{
		timer += Time.deltaTime;
		
		if(timer >= ALIVE_TIME)
		{
			ObjectPool.Recycle<CoinScript> (this);
		}
		
		if(isMagnet)
		{
			if(target == null)
			{
				findTarget();
			}

			if(target != null && Vector3.Distance(transform.position,target.transform.position) < FOLLOW_DISTANCE)
			{
				Vector3 startVect = transform.position;
				Vector3 end =  target.transform.position - startVect;
				end.z = 0f;
				end.Normalize();
				end = end * FOLLOW_SPEED + startVect;
				// Lerping by deltaTime toward a point FOLLOW_SPEED units along the direction moves
				// the coin about FOLLOW_SPEED units per second; zeroing the direction's z keeps
				// the coin's depth.
				transform.position = Vector3.Lerp(startVect,end,Time.deltaTime);
			}
		}
	}
	
	public void onSpawn()
	{
		playAnim();
		findTarget();
		timer = 0;
		ALIVE_TIME = 10;
		if(!PreferenceManager.getTutorialShown())
		{
			ALIVE_TIME = 600;
		}
	}
	
	public void findTarget()
	{
		GameObject[] targetUnits = GameObject.FindGameObjectsWithTag("unit");
		
		if(targetUnits.Length > 0)
		{
			target = targetUnits[Random.Range(0,targetUnits.Length)];
		}
	}
	
	private void upgradeCoinsMegnit()
	{
		int level = PreferenceManager.getMegnitValue();
		if(level > 0)
		{
			// Level 3 gives speed 230 and distance 80; Start runs once per instance, so pooled
			// respawns do not add the bonus again.
			FOLLOW_SPEED  +=FOLLOW_SPEED_INCREMENT*level; 
			FOLLOW_DISTANCE +=FOLLOW_DISTANCE_INCREMENT*level;
			isMagnet = true; 
		}
		else{
			isMagnet =false;
		}
	}
}
