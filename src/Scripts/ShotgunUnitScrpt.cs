/*
 * Applies a shotgun unit's saved upgrade levels to its stats: OnActive passes each of the unit's
 * three attributes to getUpgradedAttributeValue. That method adds a per-level step to health,
 * spread angle or bullet duration. The values are added to the current ones, so every call stacks
 * on top of the last.
 */
using UnityEngine;

public class ShotgunUnitScrpt : UnitScript {


	private float STEP_BULLET_SPREED = -0.5f;
	private float STEP_BULLET_RANGE = 0.05f;
	protected override void Start ()
	{
		base.Start ();
	}

	public override void setPlayerUpgrades ()
	{
		base.setPlayerUpgrades ();
	}

	public void OnActive()
	{
		getUpgradedAttributeValue(type, type1);
		getUpgradedAttributeValue (type, type2);
		getUpgradedAttributeValue (type, type3);
	}
	
	public void getUpgradedAttributeValue( GC.Player playerType ,GC.PlayerUpgrade playerAttribute) {
		int attributeLevel = PreferenceManager.getUnitLevel(playerType, playerAttribute);
		switch (playerAttribute) {
		case GC.PlayerUpgrade.HEALTH:
			// health grows by STEP_HEALTH per level, and currentHealth is set to the new total.
			currentHealth = health += GC.PlayerUpgradeConst.STEP_HEALTH * attributeLevel;
			break;
		case GC.PlayerUpgrade.ACCURACY:
			// A negative step narrows the spread; level 4 gives 4 * -0.5 = -2 degrees, assuming
			// the angle is in degrees.
			unitCannon.shotgunSpreadAngle += STEP_BULLET_SPREED * attributeLevel;
			break;
		case GC.PlayerUpgrade.RANGE:
			// Level 10 adds 10 * 0.05 = 0.5 to the bullet lifetime, which lengthens range;
			// attributes without a case here are left unchanged.
			unitCannon.bulletDuration += STEP_BULLET_RANGE * attributeLevel;
			break;
		}
		
	}

}
