/*
 * Moves and faces the squad's player object from the movement joystick, polled each frame in
 * Update, not from the empty touch callbacks. Start applies the stored squad-speed upgrade and
 * sets up gameplay state, sound and the Facebook object. Each step's movement vector is clamped to
 * a fixed rectangle, and the sprite is flipped to the direction of travel.
 */
using UnityEngine;

public class PlayerControlScript : TouchHandler {
	private const float MIN_MOVE_DISTANCE = 10f;
	private const float PLAYER_SPEED_UPGRADE_STEP = 5;

	public GameObject playerObject;
	public UMJDemo_Joystick MovementJs;
	public UMJDemo_Joystick RotationJs;
	public GameObject playerSprite;

	public float playerSpeed;
	public float playerRotation;

	float MinMoveDistance = 20;
	float MaxRotStep = 20;

	float touchX;
	float touchY;
	float compX;
	float compY;
	float moveDistance;
	float currentAngle;
	float prevAngle;
	float newAngle;

	int touchIds;
	int touchCounter;

	bool isMoving;
	bool isRotating;

	Animator anim;
	public AudioSource GameSound;
	bool isDown;

	// Use this for initialization
	void Start () {
		GC.hideAdmob ();
		Input.multiTouchEnabled = true;
		AdrenalineManager.isInGameplay = true;

		// Runs once, adding to the speed set on the component.
		upgradeSquadSpeed ();

		if(GC.isSoundEnabled) {
			GameSound.Play();
		}

		if(GC.isSurvivalMod) {
			GameFacebook.instance.gameObject.SetActive(false);
		}
		else
			GameFacebook.instance.gameObject.SetActive(true);
	}
	
	protected override void OnTouchStart(Vector3 tapPosition, ScreenTouchType touchType)
	{
	}
	
	protected override void OnTouchMoved(Vector3 tapPosition, Vector3 deltaMove, float duration, ScreenTouchType touchType)
	{
	}
	
	protected override void OnTouchEnd(Vector3 tapPosition, float duration, ScreenTouchType touchType)
	{
	}
	
	private void calculateMovement(Vector3 posVect)
	{
		float mXDiff = posVect.x - MovementJs.JSK_DefaultPosition.x;
		float mYDiff = posVect.y - MovementJs.JSK_DefaultPosition.y;
		
		// Multiplying by Rad2Deg and then Deg2Rad leaves the angle in radians, which Cos and Sin
		// expect. A joystick pushed straight up gives π/2, so compX is 0 and compY is playerSpeed
		// * deltaTime.
		currentAngle = Mathf.Atan2(mYDiff, mXDiff) * Mathf.Rad2Deg * Mathf.Deg2Rad;
		
		
		compX = Mathf.Cos(currentAngle) * playerSpeed * Time.deltaTime;
		compY = Mathf.Sin(currentAngle) * playerSpeed * Time.deltaTime;
		
		adjustPlayerPosition (compX, compY);
		
	}
	
	private void calculateRotation(Vector3 posVect)
	{
		float rXDiff = posVect.x - RotationJs.JSK_DefaultPosition.x;
		float rYDiff = posVect.y - RotationJs.JSK_DefaultPosition.y;
		
		currentAngle = Mathf.Atan2(rYDiff, rXDiff) * Mathf.Rad2Deg;
		
		
		// The turn is the change in joystick angle since the last call, in degrees.
		newAngle = currentAngle - prevAngle;
		
		prevAngle = currentAngle;
		
		// Steps over 20 degrees are dropped, such as the wrap from 179 to -179, which gives -358.
		// prevAngle is still updated, so the next step measures from the new angle.
		if (Mathf.Abs(newAngle) > MaxRotStep)
			return;
		
		float appliedRot = newAngle * (playerRotation * Time.deltaTime);
		
		Vector3 new_rotation =  new Vector3(0, 0, playerObject.transform.eulerAngles.z +appliedRot);
		
		playerObject.transform.eulerAngles = new_rotation;
	}
	
	void Update()
	{
		if (!GC.isGameOver && !GC.LevelComplete) {
			if(playerObject != null) {
				// The animator is re-read every frame, so it follows a replaced player object.
				anim = playerObject.GetComponent<UnitScript>().spriteAnimator;
			}
			// Movement and the walk animation start only once the joystick force exceeds
			// MinMoveDistance, here 20.
			if (MovementJs.JSK_TouchForce > MinMoveDistance) {
				
				calculateMovement(MovementJs.JSK_CurrentPosition);
				if(anim != null) {
					GC.isMovingAnim = true;
					anim.SetBool("IsWalking", true);
				}
				
			}else{
				
				if(anim != null) {
					GC.isMovingAnim = false;
					anim.SetBool("IsWalking", false);
				}
			}
		}
	}

	void adjustPlayerPosition(float oX, float oY)
	{
		Vector3 tR = playerObject.transform.localPosition;
		float newPX = tR.x + oX;
		float newPY = tR.y + oY;
		
		float pWidth = 40;
		float pHeight = 40;
		
		// Clamps a 40 by 40 box to x in [-1600, 1600] and y in [-900, 800]. For example, x = 1590
		// gives 1590 + 20 >= 1600, so x becomes 1580.
		if (newPX - pWidth/2 <= -1600f)
			newPX = -1600f + pWidth/2;
		else if (newPX + pWidth/2 >= 1600f)
			newPX = 1600f - pWidth/2;
		
		if (newPY - pHeight/2 <= -900f)
			newPY = -900 + pHeight/2;
		else if (newPY + pHeight/2 >= 800f)
			newPY = 800f - pHeight/2;

		if (playerObject != null) {
			playerObject.transform.localPosition = new Vector3 (newPX, newPY, tR.z);
		}

		if (playerSprite != null) {
			// oX of exactly 0 counts as facing left, at 180 degrees or negative scale.
			playerSprite.transform.localEulerAngles = new Vector3(0, oX > 0 ? 0 : 180, 0);
		} else {
			// Units with a FlameThrower are turned by rotation instead of a negative scale.
			if(playerObject.GetComponent<FlameThrower>() == null) {
				playerObject.transform.localScale = new Vector3(oX > 0 ? Mathf.Abs(playerObject.transform.localScale.x) : -Mathf.Abs(playerObject.transform.localScale.x), playerObject.transform.localScale.y, playerObject.transform.localScale.z);
			}else{
				playerObject.transform.localEulerAngles = new Vector3(0, oX > 0 ? 0 : 180, 0);
			}
		}
	}

	private void upgradeSquadSpeed() {
		// Each squad-speed level counts once and each whole adrenaline point counts twice, times
		// 5. Level 2 with adrenaline 1.7 gives (2 + 1 * 2) * 5 = 20.
		playerSpeed += (PreferenceManager.getSquadSpeed () +  Mathf.FloorToInt(AdrenalineManager.AdrenalineValue) * 2) * PLAYER_SPEED_UPGRADE_STEP;
	}
}
