using UnityEngine;
using System.Collections;

public class Mine : MonoBehaviour
{
	/*
	 * if mine doesnt blast for some specific time 
	 * it will deactivate itself.
	 * */
	public float timeOutSpan { get; set; }
	public bool isExploded { get; set; }
	private float mineTime;

	// Use this for initialization
	void Start ()
	{
		isExploded = false;
		StartCoroutine (decayProcess ());
	}

	public IEnumerator decayProcess ()
	{
		while (!isExploded) {
			mineTime ++;
			yield return new WaitForSeconds (1);
			if (mineTime >= timeOutSpan) {
				gameObject.SetActive (false);
			}
		}
	}

	void Update ()
	{

	}
}
