/*
 * Toggles a Cannon's trigger on a repeating schedule. After setting the start state and waiting
 * startDelay, each triggerTime entry is the wait before the next toggle. For example, {2, 3}
 * toggles after 2 s, then 3 s, and repeats.
 */
using UnityEngine;
using System.Collections;

public class TimeTriggerController : MonoBehaviour
{
	public float[] triggerTime;
	public float startDelay;

    private Cannon cannon;

    public bool startTriggerOn= true;
	// Use this for initialization
	void OnEnable ()
	{
		print("Starting");
		cannon = GetComponent<Cannon>();

	    StartCoroutine(triggerController());
	}

	IEnumerator triggerController(){
	    if (startTriggerOn)
	    {
	        if (!cannon.isTriggerOn)
	        {
	            cannon.triggerOn();
	        }
	    }
	    else
	    {
	        cannon.triggerOff();
	    }

	    yield return new WaitForSeconds(startDelay);
		// An empty array skips the loop and leaves the start state in place.
		while(triggerTime.Length > 0){
			for(int i=0; i<triggerTime.Length;i++){
				yield return new WaitForSeconds(triggerTime[i]);
                if (cannon.isTriggerOn)
                {
                    cannon.triggerOff();
                }
                else
                {
                    cannon.triggerOn();
                }
			}
		}
	}

    void OnDisable()
    {
        cannon.triggerOff();
        StopAllCoroutines();
    }
}
