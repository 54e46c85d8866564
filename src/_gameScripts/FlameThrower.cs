/*
 * A unit that, on spawn, runs the shared spawn step, marks itself a flamethrower and hides its
 * cannon's flame. On activation it adds its saved upgrade levels to health and cannon stats.
 */
using UnityEngine;

public class FlameThrower : UnitScript
{
	public void onFlameThrowerSpawn()
	{
		onSpawn();
		isFlameThrower = true;
		if (unitCannon != null && unitCannon.flame != null)
		{
			unitCannon.flame.SetActive(false);
		}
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
			// Adds STEP_HEALTH per level and refills current health to the new maximum. Because of
			// the +=, each further OnActive call stacks the bonus again.
			currentHealth = health += GC.PlayerUpgradeConst.STEP_HEALTH * level;
			break;
		case GC.PlayerUpgrade.ATTACK:
			unitCannon.damage += GC.PlayerUpgradeConst.STEP_ATTACK * level;
			break;
		case GC.PlayerUpgrade.RATE_OF_FIRE:
			unitCannon.rateOfFire += GC.PlayerUpgradeConst.STEP_RATE_OF_FIRE * level;
			break;
		case GC.PlayerUpgrade.RANGE:
			unitCannon.range += GC.PlayerUpgradeConst.STEP_RANGE * level;
			break;
		}
	}
}
