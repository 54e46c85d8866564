/*
 * Shows an on-screen arrow toward a pooled target unit. It casts a ray from just in front of the
 * main camera toward the target and sits on the first surface it hits, rotated to face the target.
 * The first hit plays a fly-in tween instead of jumping. Once the target is within HIDE_DISTANCE,
 * the arrow is shrunk to zero. If that target is also following, the arrow goes back to
 * ObjectPool. onSpawn must run before Update, because it supplies the camera and the target.
 */
using UnityEngine;

public class IndicatorScript : MonoBehaviour {

	private const float HIDE_DISTANCE = 400f;

	private GameObject targetUnit;

	private bool isPointing;

	private Camera cam;

	private float cLeft;
	private float cRight;
	private float cTop;
	private float cDown;

	private float vX;
	private float vY;

	private float diffX;
	private float diffY;

	private float targetAngle;

	private RaycastHit hit;

	public SpriteRenderer sprite;

	void Start () {
	
	}

	private bool hitOnce;

	private Vector3 hitPos;

	public void playAnim() {
		// The tween starts from a point offset from the camera and flies to the first hit point.
		transform.position = new Vector3(cam.transform.position.x - 260, cam.transform.position.y + 192, cam.transform.position.z);
		LeanTween.move(gameObject, hitPos, 0.5f).setOnComplete(onAnimComplete);
		inTween = true;
	}

	public void onAnimComplete() {
		// During the tutorial the arrow keeps pulsing to triple size. Update then leaves its scale
		// alone.
		if(!PreferenceManager.getTutorialShown())
			LeanTween.scale(gameObject, new Vector2(3, 3), 0.5f).setLoopPingPong();

		inTween = false;
	}

	public void onSpawn(GameObject pTarget)
	{
		// Clearing hitOnce makes a reused pooled indicator replay its entry animation.
		resetSettings();
		targetUnit = pTarget;
		cam = GameObject.FindGameObjectWithTag ("MainCamera").camera;

		isPointing = true;
		transform.localScale = Vector3.one;
	}

	private Vector3 defaultScale = Vector3.one;
	private bool inTween;

	void resetSettings() {
		inTween = hitOnce = false;
		targetUnit = null;
	}

	void OnCollisionEnter(Collision col) {
		Debug.Log("colliding with " + col.gameObject.name);
	}

	void Update () {
		// Position and rotation are frozen while the fly-in tween runs, so the two do not fight.
		if(inTween)
			return;

		if (isPointing) {
			// The ray origin is pushed 150 units forward in z and the target is projected onto
			// that plane, so the distance and angle are measured in x/y only.
			Vector3 camPos = new Vector3(cam.transform.position.x, cam.transform.position.y, cam.transform.position.z + 150);
			Vector3 tPos = new Vector3(targetUnit.transform.position.x, targetUnit.transform.position.y, camPos.z);
			
			Vector3 direction = tPos - camPos;
			
			float targetAngle = UtilMethods.getAngle(camPos, tPos);
			// The angle is converted from radians to degrees. Subtracting 90 lines the sprite's
			// default orientation up with that direction.
			sprite.transform.localRotation = Quaternion.Euler(0, 0, (targetAngle * Mathf.Rad2Deg) - 90);

			if(Vector3.Distance(camPos, tPos) < HIDE_DISTANCE) {
				if(targetUnit.GetComponent<UnitScript>().isFollowing) {
					//reset pool items and settings for future reuse.
					ObjectPool.Recycle<IndicatorScript>(this);
				}

				// Hiding by scale keeps the component running, so the arrow can reappear once the
				// target moves back beyond 400 units.
				transform.localScale = Vector3.zero;

				return;
			}

			if(Physics.Raycast(camPos, direction, out hit)) {

				if(!hitOnce) {
					hitOnce = true;
					hitPos = new Vector3(hit.point.x, hit.point.y, -100);
					playAnim();
					return;
				}

				if(PreferenceManager.getTutorialShown()) {
					transform.localScale = defaultScale;
				}
				// z of -100 keeps the arrow in front of the surface it was placed on.
				transform.position = new Vector3(hit.point.x, hit.point.y, -100);
			}
			else {
				Debug.Log("not");
			}
		}
	}
}
