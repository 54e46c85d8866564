/*
 * Thin helpers over the transform: the setters and getters work on local position and Z rotation
 * while keeping the other axes, and the bound checks read world position. SpeedX and SpeedY are
 * only stored here.
 */
using UnityEngine;

public class Entity : MonoBehaviour {

	private float speedX;
	private float speedY;
	
	private int spriteId;
	
	
	public void setRotation(float pAngle)
	{
		Vector3 rotateVect = gameObject.transform.localEulerAngles;
		gameObject.transform.localEulerAngles = new Vector3(rotateVect.x,rotateVect.y,pAngle);
	}
	
	public void setPosition(float pX,float pY)
	{
		Vector3 posVector = gameObject.transform.localPosition;
		gameObject.transform.localPosition = new Vector3(pX,pY,posVector.z);
	}
	
	public void setMovementTemp(float pX,float pY)
	{
		Vector3 p_vect = gameObject.transform.localPosition;
		float newX = (p_vect.x+pX);
		float newY = (p_vect.y+pY);
		gameObject.transform.localPosition = new Vector3(newX,newY,p_vect.z);
	}
	
	public bool isOutOfBound()
	{
		Vector3 vect = gameObject.transform.position;
		// Points on the edges count as inside, so x from 0 to 480 and y from 0 to 800 is in
		// bounds.
		if(vect.x < 0 || vect.x > 480f || vect.y > 800f || vect.y < 0f)
		{
			return true;
		}
		return false;
	}
	public bool isEnemyOutOfBound()
	{
		// Only the bottom edge counts for enemies; leaving past the top or sides is not reported.
		if(gameObject.transform.position.y < 0f)
		{
			return true;
		}
		return false;
	}
	public float getX()
	{
		return gameObject.transform.localPosition.x;
	}
	
	public void setX(float pX)
	{
		Vector3 posVector = gameObject.transform.localPosition;
		gameObject.transform.localPosition = new Vector3(pX,posVector.y,posVector.z);
	}
	public void setY(float pY)
	{
		Vector3 posVector = gameObject.transform.localPosition;
		gameObject.transform.localPosition = new Vector3(posVector.x,pY,posVector.z);
	}
	public float getY()
	{
		return gameObject.transform.localPosition.y;
	}
	
	public float SpeedX
	{
		get{return speedX;}
		set{speedX = value;}
	}
	
	public float SpeedY
	{
		get{return speedY;}
		set{speedY = value;}
	}
}
