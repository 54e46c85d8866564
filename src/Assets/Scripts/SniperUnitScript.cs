/*
 * Applies the sniper's saved upgrade levels to its health and its cannon once the unit becomes
 * active. Each applied attribute grows by its step constant times the stored level, so level 0
 * leaves it unchanged and level 3 adds three steps.
 */
using UnityEngine;

public class SniperUnitScript : UnitScript 
{	
	protected override void Start()
    {
        base.Start();
    }

	public void OnActive()
	{
		// Only health, attack and range are applied here, and each call adds on top of the current
		// value.
		getUpgradedAttributeValue(GC.Player.SNIPER, GC.PlayerUpgrade.HEALTH);
		getUpgradedAttributeValue(GC.Player.SNIPER, GC.PlayerUpgrade.ATTACK);
		getUpgradedAttributeValue(GC.Player.SNIPER, GC.PlayerUpgrade.RANGE);
	}

	public void getUpgradedAttributeValue(GC.Player playerType, GC.PlayerUpgrade playerAttribute)
	{
		int level = PreferenceManager.getUnitLevel(playerType, playerAttribute);

		switch(playerAttribute) 
		{
			case GC.PlayerUpgrade.HEALTH :
				// Health and current health get the same upgraded value, so the unit starts at
				// full upgraded health.
				currentHealth = health += GC.PlayerUpgradeConst.STEP_HEALTH * level;
				break;

			case GC.PlayerUpgrade.ATTACK :
				unitCannon.damage += GC.PlayerUpgradeConst.STEP_ATTACK * level;
				break;

			case GC.PlayerUpgrade.BULLET_SPEED :
				unitCannon.bulletSpeed += GC.PlayerUpgradeConst.STEP_BULLET_SPEED * level;
				break;

			case GC.PlayerUpgrade.RATE_OF_FIRE :
				unitCannon.rateOfFire += GC.PlayerUpgradeConst.STEP_RATE_OF_FIRE * level;
				break;

			case GC.PlayerUpgrade.RANGE :
				unitCannon.range += GC.PlayerUpgradeConst.STEP_RANGE * level;
				break;
		}
	}
}
