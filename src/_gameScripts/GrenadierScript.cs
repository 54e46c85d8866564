/*
 * A unit that, once it joins the squad, throws pooled grenades at an enemy within range on a fixed
 * interval. Its saved upgrade levels raise health, blast area, range and the throw interval.
 */
using UnityEngine;
using System.Collections;

public class GrenadierScript : UnitScript
{
	private const float STEP_AREA_OF_IMPACT = 0.01f;

	public GrenadeScript grenadePrefab;
	public float startDelay;
	public float throwInterval = 2;
	public float range = 300;
	public float impactArea = 1;

	// called when it joins the squad
	public void startThrowingGrenade()
	{
		ObjectPool.CreatePool<GrenadeScript>(grenadePrefab);
		StartCoroutine(throwGrenade());
	}

	IEnumerator throwGrenade()
	{
		yield return new WaitForSeconds(startDelay);
		while (true)
		{
			// Takes the first enemy-tagged object closer than range in search order, not the
			// nearest. With none, this round is skipped and it waits again.
			GameObject enemy = getTarget();
			if (enemy != null)
			{
				GrenadeScript grenade = ObjectPool.Spawn<GrenadeScript>(grenadePrefab, new Vector3(transform.position.x, transform.position.y + 50, transform.position.z));
				grenade.explosion.name = grenade.explosion.tag = "Explosion";
				grenade.onGrenadeSpawn(enemy.transform.position, impactArea);
			}
			yield return new WaitForSeconds(throwInterval);
		}
	}

	private GameObject getTarget()
	{
		foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("enemy"))
		{
			if (Vector3.Distance(transform.position, enemy.transform.position) < range)
			{
				return enemy;
			}
		}
		return null;
	}

	public void OnActive()
	{
		getUpgradedAttributeValue(type, type1);
		getUpgradedAttributeValue(type, type2);
		getUpgradedAttributeValue(type, type3);
	}

	public void getUpgradedAttributeValue(GC.Player playerType, GC.PlayerUpgrade playerAttribute)
	{
		int level = PreferenceManager.getUnitLevel(playerType, playerAttribute);
		switch (playerAttribute)
		{
		case GC.PlayerUpgrade.HEALTH:
			currentHealth = health += GC.PlayerUpgradeConst.STEP_HEALTH * level;
			break;
		case GC.PlayerUpgrade.ATTACK:
			// Blast area grows 0.01 per level: level 5 turns the default 1 into 1.05.
			impactArea += STEP_AREA_OF_IMPACT * level;
			break;
		case GC.PlayerUpgrade.RATE_OF_FIRE:
			// The loop reads throwInterval at each wait, so a change applies from the next throw.
			throwInterval += GC.PlayerUpgradeConst.STEP_RATE_OF_FIRE * level;
			break;
		case GC.PlayerUpgrade.RANGE:
			range += GC.PlayerUpgradeConst.STEP_RANGE * level;
			break;
		}
	}
}
