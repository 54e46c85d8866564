/*
 * Fills a ring of child boxes as a countdown: beginTimer hides and recentres every child, then a
 * coroutine reveals one box per segment interval on a circle of radius 10, stepping 15 degrees
 * clockwise so 24 boxes close the circle. After the 24th it resets the boxes and raises
 * onTimerComplete with -1; Start must have collected the children first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CircularTimerScript : MonoBehaviour {

	private const int totalBars  = 24;
	public float time;
	private const float CENTER = 0;
	private const float RADIUS = 10;
	
	private float stepAngle = 15;
	private float currentAngle;
	private float segmentTime;
	
	private List<GameObject> Boxes;
	public static event Action<int> onTimerComplete;
	
	private float timer;
	private int segmentNo;

	void Start () {
		Boxes = new List<GameObject>();
		// For time 13 each of the 24 segments lasts 0.5 seconds, filling the ring in 12 seconds.
		segmentTime = (time-1)/totalBars;
		foreach( Transform t in transform){
			Boxes.Add(t.gameObject);
		}
	}
	
	public void beginTimer(){
		resetTimer();
		StartCoroutine("startTimer");
	}
	private void resetTimer(){
		currentAngle = segmentNo = 0;
		foreach(GameObject obj in Boxes){
			Transform boxTransform = obj.transform;
			Vector3 identityVector = Vector3.zero;
			obj.transform.localEulerAngles = identityVector;
			boxTransform.localPosition = identityVector;
			obj.SetActive(false);
		}
		
	}
	
	private IEnumerator startTimer(){
		
		for(;;){
			
			yield return new WaitForSeconds(segmentTime);
			float pX = CENTER + Mathf.Cos(currentAngle * Mathf.Deg2Rad) * RADIUS;
			float pY = CENTER + Mathf.Sin(currentAngle * Mathf.Deg2Rad) * RADIUS;
			currentAngle = currentAngle - stepAngle;
			Boxes[segmentNo].SetActive(true);
			// Atan2 of the placed point recovers its angle in the -180 to 180 range, turning each
			// box to point outward from the centre.
			float angle = Mathf.Atan2(pY,pX) * Mathf.Rad2Deg;
			Boxes[segmentNo].transform.localPosition = new Vector3(pX,pY,-1);
			Boxes[segmentNo].transform.localEulerAngles = new Vector3(0,0,angle);
			segmentNo++;
			
			if(segmentNo == totalBars){
				resetTimer();
				StopCoroutine("startTimer");
				if(onTimerComplete != null)
				{
					onTimerComplete(-1);
				}
			}
			
			yield return UtilMethods._sync(this);
		}
	}
}
