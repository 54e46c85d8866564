/*
 * Turns the state of mouse button 0, polled in LateUpdate, into touch start, move and end
 * callbacks that subclasses implement, and flags a long touch while the button is held. Per-touch
 * state is kept in fields from frame to frame and cleared by ResetAllVarOnTouchEnd after the end
 * callback. Helper methods convert a screen point to world space or find the 3D colliders under
 * it.
 */
using UnityEngine;

public abstract class TouchHandler : MonoBehaviour {

	public enum ScreenTouchType
	{
		TouchNormal,
		TouchLong ,
	}

	public  Camera cam;
	protected abstract void OnTouchStart(Vector3 tapPositon,ScreenTouchType touchType);
	protected abstract void OnTouchMoved(Vector3 tapPosition, Vector3 deltaMove, float duration,ScreenTouchType touchType);
	protected abstract void OnTouchEnd(Vector3 tapPosition, float duration,ScreenTouchType touchType);

	Vector3 initialMousePos = Vector3.zero;
	Vector3 currMousePos = Vector3.zero;
	Vector3 prevMousePos = Vector3.zero;
	Vector3 deltaMove = Vector3.zero;

	bool touchStarted = false;
	bool touchIsMoving = false;
	bool isTouchMovedConstantlyCalled = true; //always calling Touch Moved ... so false so that it wont be called if not the case.
	float touchStartTime = 0;
	float duration = 0;
	ScreenTouchType touchType = ScreenTouchType.TouchNormal;
	/// <summary>
	/// With a trigger time of 0, a long touch is flagged on the first held frame after start if the
	/// pointer is still within the sensitivity radius.
	/// </summary>
	float touchLongTriggTime = 0;
	/// <summary>
	/// This radius is in screen pixels because positions come from Input.mousePosition.
	/// </summary>
	float touchLongSensitivity  = 20f;
	bool touchLongIsDone = false;




	public TouchHandler.ScreenTouchType TouchType{
		get{ return touchType;}
		set{ touchType = value;}
	}

	public Camera Cam{
		get{ return cam;}
		set{cam = value;}
	}
	public bool IsTouchMovedConstantlyCalled{
		get{ return isTouchMovedConstantlyCalled;}
		set{ isTouchMovedConstantlyCalled = value;}
	}

	#region we can use these fuctions for special purpose
	protected virtual void OnTouchLong()
	{	
	}
	
	public Vector3 ConvertScreenToWorld(Vector3 tapPosition)
	{
		// This needs cam to be set, since unlike the lookup helpers it does not check for null.
		return cam.ScreenToWorldPoint(tapPosition);
	}	
	public GameObject GetTouchedGameObj(Vector3 tapPosition)
	{
		if(cam!=null)
		{
			RaycastHit hit;
			// Casts only against 3D colliders, up to twice the camera's far clip distance.
			if(Physics.Raycast(cam.ScreenPointToRay(tapPosition),out hit,(cam.farClipPlane)*2))
			{
				return hit.transform.gameObject;
			}
			else
			{
				return null;
			}	
		}
		else 
		{	
			return null;
		}
	}
	public GameObject[] GetTouchedGameObjs(Vector3 tapPosition)
	{
		if(cam!=null)
		{
			// The ray starts at tapPosition as given, used as a world-space origin, and points
			// along world forward. With no hits the method returns null rather than an empty
			// array.
			RaycastHit[] hits =Physics.RaycastAll(tapPosition,Vector3.forward,(cam.farClipPlane)*2);  
			if(hits.Length>0)
			{
				GameObject[] gms = new GameObject[hits.Length];
				for(int i =0;i<hits.Length;i++)
				{
					gms[i] = hits[i].transform.gameObject;
				}
				return gms;
			}
			else
			{
				return null;
			}	
		}
		else 
		{	
			return null;
		}
	

	}
	#endregion
	void LateUpdate()
	{
		currMousePos = (Input.mousePosition);
		duration =Time.time - touchStartTime;
		// The delta is taken before the branches, against last frame's position; on a touch's
		// first frame prevMousePos is zero, but OnTouchStart does not receive it.
		deltaMove = currMousePos - prevMousePos;

		if(Input.GetMouseButton(0)&&!touchStarted)
		{
			currMousePos = ( Input.mousePosition);
			touchStarted = true;
			prevMousePos = currMousePos;
			initialMousePos = currMousePos;
			touchStartTime = Time.time;
			OnTouchStart(currMousePos, touchType);
		}
		else if(Input.GetMouseButton(0) &&touchStarted)
		{
			touchIsMoving = true;
            // The long-touch check runs before prevMousePos is updated, and deltaMove was already
            // computed above.
            SetTouchTypeAndTriggerEvent();
			prevMousePos = currMousePos;
			if(isTouchMovedConstantlyCalled)
			{
				OnTouchMoved(currMousePos, deltaMove , duration,touchType);
			}
			else
			{
				// In this mode OnTouchMoved fires only on frames where the pointer actually moved.
				if(deltaMove!=Vector3.zero)
				OnTouchMoved(currMousePos, deltaMove,duration,touchType);
			}
		}
		else if(!Input.GetMouseButton(0) )
		{
			if(touchStarted || touchIsMoving )
			{
                OnTouchEnd(currMousePos, duration, touchType);
				// Clearing touchStarted here makes OnTouchEnd fire once per release.
				ResetAllVarOnTouchEnd();
			}
		}
	}
    void SetTouchTypeAndTriggerEvent()
    {
        float distFromInitPos = Vector3.Distance(initialMousePos, currMousePos);
        // touchLongIsDone keeps OnTouchLong to one call per touch. Moving more than 20 pixels
        // before the trigger time rules out a long touch until release.
        if (!touchLongIsDone
            && distFromInitPos <= touchLongSensitivity
            && duration >= touchLongTriggTime)
        {
            touchType = ScreenTouchType.TouchLong;
            OnTouchLong();
            touchLongIsDone = true;
        }
    }
    void ResetAllVarOnTouchEnd()
    {
        touchStarted = false;
        touchIsMoving = false;
        touchLongIsDone = false;
        // touchStartTime is not reset here; duration counts from it again at the next touch start.
        touchType = ScreenTouchType.TouchNormal;
        prevMousePos = Vector3.zero;
        initialMousePos = Vector3.zero;
    }
}
