/*
 * A unit type that, in OnActive, adds the player's stored upgrade levels for three attributes on
 * top of its inherited base stats.
 */
using UnityEngine;

public class MGUnitScript : UnitScript {
	private int upgradeLevel;
	
	protected override void Start()
	{
		base.Start();
	}
	
	public void OnActive()
	{
		//get all the attribute cost.
		getUpgradedAttributeValue(type, type1);
		// Bonuses are added to the current values, so each call to OnActive stacks them again.
		getUpgradedAttributeValue(type, type2);
		getUpgradedAttributeValue(type, type3);
	}
	
	public void getUpgradedAttributeValue(GC.Player playerType, GC.PlayerUpgrade playerAttribute)
	{
		int currentLevel = PreferenceManager.getUnitLevel(playerType, playerAttribute);
		// Each bonus is step times level, so level 0 leaves the stat unchanged. Attributes not
		// listed here are ignored.
		switch(playerAttribute)
		{
		case GC.PlayerUpgrade.HEALTH:
			// Health also refills currentHealth, so the unit starts at its raised maximum.
			currentHealth = health += GC.PlayerUpgradeConst.STEP_HEALTH * currentLevel;
			break;
		case GC.PlayerUpgrade.ATTACK:
			unitCannon.damage += GC.PlayerUpgradeConst.STEP_ATTACK * currentLevel;
			break;
		case GC.PlayerUpgrade.BULLET_SPEED:
			unitCannon.bulletSpeed += GC.PlayerUpgradeConst.STEP_BULLET_SPEED * currentLevel;
			break;
		case GC.PlayerUpgrade.RATE_OF_FIRE:
			unitCannon.rateOfFire += GC.PlayerUpgradeConst.STEP_RATE_OF_FIRE * currentLevel;
			break;
		case GC.PlayerUpgrade.RANGE:
			unitCannon.range += GC.PlayerUpgradeConst.STEP_RANGE * currentLevel;
			break;
		}
	}
}
