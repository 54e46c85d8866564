/*
 * Moves a bullet each frame, straight or homing on a target, until its duration runs out, then
 * recycles it. Until setAngleAndShoot or startFollowShot arms it, Update does nothing. A homing
 * shot re-aims only while its target is active and farther away than the tolerance, and flies
 * straight on once the target is gone.
 */
using UnityEngine;

public class PlayerBullet : MonoBehaviour
{
	public bool isPlayerBullet;
	public float DAMAGE;
	public float duration;
	public SpriteRenderer sprite;
	public Sprite[] patternSprites;

	private GameObject target;
	private Vector3 direction;
	private float speed;
	private float tolerance;
	private float timer;
	private bool isFlying;

	public void setBulletSprite(Cannon.BulletPattern pattern)
	{
		int index = (int)pattern;
		// A pattern beyond the end of the sprite array leaves the current sprite as it is.
		if (sprite != null && patternSprites != null && index < patternSprites.Length)
		{
			sprite.sprite = patternSprites[index];
		}
	}

	// speed in world units per 1/60 s, angle in degrees
	public void setAngleAndShoot(float pSpeed, float angle)
	{
		target = null;
		shoot(pSpeed, new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0));
	}

	public void startFollowShot(GameObject pTarget, float pSpeed, float pTolerance)
	{
		target = pTarget;
		tolerance = pTolerance;
		Vector3 diff = pTarget.transform.position - transform.position;
		diff.z = 0;
		shoot(pSpeed, diff.normalized);
	}

	private void shoot(float pSpeed, Vector3 pDirection)
	{
		speed = pSpeed;
		direction = pDirection;
		timer = 0;
		isFlying = true;
	}

	private void aimAtTarget()
	{
		if (target == null || !target.activeInHierarchy)
		{
			target = null;
			return;
		}
		Vector3 diff = target.transform.position - transform.position;
		diff.z = 0;
		if (diff.magnitude > tolerance)
		{
			direction = diff.normalized;
		}
	}

	void Update()
	{
		if (!isFlying)
		{
			return;
		}
		aimAtTarget();
		// Speed is per 1/60 s, so multiplying by 60 and deltaTime scales it to the frame: speed 2
		// at 30 frames a second moves 4 units a frame.
		transform.position += direction * speed * 60f * Time.deltaTime;

		timer += Time.deltaTime;
		if (timer >= duration)
		{
			isFlying = false;
			this.Recycle();
		}
	}
}
