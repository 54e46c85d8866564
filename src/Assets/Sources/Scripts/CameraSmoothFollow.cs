/*
 * Each frame, after other updates, eases the camera toward a target with Mathf.SmoothDamp, one
 * axis at a time. While the target is inside a box of ±1200 (scaled) horizontally and ±720
 * vertically, the camera follows it on axes whose follow flag is set. Once outside, the camera
 * eases toward the box edge on the target's side, even if that axis's flag is off.
 */
using UnityEngine;

public class CameraSmoothFollow : MonoBehaviour 
{
    
	public float smoothTime = 0.1f;
	public GameObject cameraTarget;
	/// <summary>
	/// SmoothDamp updates each axis's speed by ref, and it carries over between frames.
	/// </summary>
	public Vector2 velocity;
	
	public bool cameraFollowX = true;
	public bool cameraFollowY = true;
    public bool isInBounds = false;
    
    private Transform thisTransform, prevTransfrom;
    
    // Use this for initialization
	void Start () 
	{
	    thisTransform = transform;
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
        if (cameraTarget == null)
		{
			return;
		}
	    if (inBoundsX())
        {
		    if (cameraFollowX)
            {
                thisTransform.position = new Vector3(Mathf.SmoothDamp(thisTransform.position.x, cameraTarget.transform.position.x, ref velocity.x, smoothTime), thisTransform.position.y, thisTransform.position.z);
            }
        }
        else
        {
            
            // With a scale of 1 and target x at -1500, Sign gives -1, so the camera eases toward
            // -1200.
            thisTransform.position = new Vector3(Mathf.SmoothDamp(thisTransform.position.x, Mathf.Sign(cameraTarget.transform.position.x) * 1200 * GC.xScale, ref velocity.x, smoothTime), thisTransform.position.y, thisTransform.position.z);
        }
        if (inBoundsY())
        {
            if (cameraFollowY)
            {
                thisTransform.position = new Vector3(thisTransform.position.x, Mathf.SmoothDamp(thisTransform.position.y, cameraTarget.transform.position.y, ref velocity.y, smoothTime), thisTransform.position.z);
            }
        }
        else
        {
            thisTransform.position = new Vector3(thisTransform.position.x, Mathf.SmoothDamp(thisTransform.position.y, Mathf.Sign(cameraTarget.transform.position.y) * 720, ref velocity.y, smoothTime), thisTransform.position.z);
        }
	}

    bool inBoundsX()
    {
        // Both ends are inclusive, so a target exactly on the edge still counts as in bounds.
        if(cameraTarget.transform.position.x >= -1200 * GC.xScale &&  cameraTarget.transform.position.x <= 1200 * GC.xScale)
            return true;
        else 
            return false;
    }
    bool inBoundsY()
    {
        if(cameraTarget.transform.position.y >= -720 && cameraTarget.transform.position.y <= 720)
            return true;
        else
            return false;
    }
}
