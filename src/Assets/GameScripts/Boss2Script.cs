/*
 * Boss enemy that walks to points set diagonally off its target while the inherited grenadier loop
 * throws grenades. Each frame Update steers toward targetPosition. On arrival it starts MoveTank,
 * which waits TimeWaitToMove and then picks the next point. The gun turns smoothly toward the
 * target itself.
 */
using UnityEngine;
using System.Collections;

public class Boss2Script : EnemyGrenadier
{

	Vector3 targetPosition;
	public float TimeWaitToMove;
	/// <summary>
	/// True while MoveTank is waiting, so Update does not start a new MoveTank on each frame spent
	/// at the destination.
	/// </summary>
	private bool waitAndFire = false;

	// Use this for initialization
	protected override void Start ()
	{
		BASE_SCALE = 1;
		base.Start ();
		onGrenadierSpawn ();
		// isTriggerOn starts false, so this cycle first enables throwing for triggerOnInterval.
		StartCoroutine(triggerTimeController());
	}

	public override void findTarget ()
	{
		base.findTarget ();
		FOLLOW_SPEED = 150f;
		StartCoroutine (MoveTank ());
	}

	void Update ()
	{
		if (!pause) {
			if (target == null) {
				findTarget ();
			}

			if (target != null) {
				if (Vector3.Distance (transform.position, targetPosition) > STOP_FOLLOW_DISTANCE) {
					Vector3 pos = transform.position;
					Vector3 velocity = (targetPosition - pos);
					velocity.z = 0;
					velocity.Normalize ();
					// Adding pos and lerping by Time.deltaTime moves the boss FOLLOW_SPEED units
					// per second: at 60 fps that is about 150 × 0.0167 ≈ 2.5 units a frame.
					velocity *= FOLLOW_SPEED;
					velocity += pos;
					transform.position = Vector3.Lerp (pos, velocity, Time.deltaTime);

					// The change in x since the last frame gives the walking direction; moving
					// left mirrors the sprite, or turns flame throwers 180° about y.
					prevX = curX;
					curX = transform.localPosition.x;
					if (!isAnimating) {
						if (isFlameThrower)
							transform.localEulerAngles = new Vector3 (0, (prevX > curX ? 180 : 0), 0);
						else
							transform.localScale = new Vector3 ((prevX > curX ? -BASE_SCALE : BASE_SCALE), BASE_SCALE, 1);
					}
					if (spriteAnimator != null) {
						spriteAnimator.SetBool ("IsWalking", true);
					}
				} else {
					if (!waitAndFire && target != null) {
						StartCoroutine (MoveTank ());
					}
					spriteAnimator.SetBool ("IsWalking", false);
				}

				// The target angle is offset by 270°, and mirrored as 180 minus it when facing
				// left; gunRotationSpeed sets how fast the Lerp closes the gap.
				if (gunObject != null) {
					if (isFlameThrower) {
						if (transform.localEulerAngles.y == 0)
							gunObject.transform.localRotation = Quaternion.Lerp (gunObject.transform.localRotation, Quaternion.Euler (new Vector3 (0, 0, Mathf.Rad2Deg * UtilMethods.getAngle (target.transform.position, transform.position) - 270)), Time.deltaTime * gunRotationSpeed);
						else
							gunObject.transform.localRotation = Quaternion.Lerp (gunObject.transform.localRotation, Quaternion.Euler (new Vector3 (0, 0, 180 - Mathf.Rad2Deg * UtilMethods.getAngle (target.transform.position, transform.position) - 270)), Time.deltaTime * gunRotationSpeed);
					} else {
						if (Mathf.Sign (transform.localScale.x) == -1)
							gunObject.transform.localRotation = Quaternion.Lerp (gunObject.transform.localRotation, Quaternion.Euler (new Vector3 (0, 0, 180 - Mathf.Rad2Deg * UtilMethods.getAngle (target.transform.position, transform.position) - 270)), Time.deltaTime * gunRotationSpeed);
						else
							gunObject.transform.localRotation = Quaternion.Lerp (gunObject.transform.localRotation, Quaternion.Euler (new Vector3 (0, 0, Mathf.Rad2Deg * UtilMethods.getAngle (target.transform.position, transform.position) - 270)), Time.deltaTime * gunRotationSpeed);
					}
				}
			}
		}
	}


	IEnumerator MoveTank ()
	{
		if (target != null) {
			waitAndFire = true;
			yield return new WaitForSeconds (TimeWaitToMove);
			// Integer Range returns 0 to 31, so 17–31 gives +300 and 0–16 gives −300 per axis;
			// e.g. target (100, 200), randomH 20, randomY 5 gives (400, −100).
			int randomH = Random.Range (0, 32);
			int randomY = Random.Range (0, 32);

			float randmXOffSet = randomH > 16 ? 300 : -300;
			float randmYOffSet = randomY > 16 ? 300 : -300;
			targetPosition = new Vector3 (target.transform.position.x + randmXOffSet, target.transform.position.y + randmYOffSet, target.transform.position.z);
			waitAndFire = false;
		}
	}

	void OnDisable ()
	{
		// Outside survival mode, losing the boss with no health left or while paused completes the
		// level.
		if (!GC.isSurvivalMod && (currentHealth <= 0 || pause)) {
			GC.LevelComplete = true;
			GC.getObjectHandler ().HUD.onLevelComplete ();
		}
	}

	public void activateBoss ()
	{
		currentHealth = health;
		UpdateHealthBar ();
		gameObject.SetActive (true);
		transform.FindChild ("Explosion").gameObject.SetActive (false);
		// Rerunning Start restarts grenade throwing and the trigger cycle for the revived boss.
		Start ();
	}
}
