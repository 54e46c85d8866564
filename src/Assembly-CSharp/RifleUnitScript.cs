/*
 * Applies stored upgrade levels to this unit's stats when OnActive is called, for the three
 * attributes held in type1, type2 and type3. Each attribute reads its level from PreferenceManager
 * and adds level × its GC.PlayerUpgradeConst step to the current value. Because the addition
 * happens in place, a second OnActive call stacks the bonuses again. Five attributes are handled
 * here, and any others fall through unchanged.
 */
using System;

public class RifleUnitScript : UnitScript
{
    protected override void Start()
    {
        base.Start();
    }

    public void OnActive()
    {
        this.getUpgradedAttributeValue(this.type, this.type1);
        this.getUpgradedAttributeValue(this.type, this.type2);
        this.getUpgradedAttributeValue(this.type, this.type3);
    }

    public void getUpgradedAttributeValue(GC.Player playerType, GC.PlayerUpgrade playerAttribute)
    {
        int unitLevel = PreferenceManager.getUnitLevel(playerType, playerAttribute);
        switch (playerAttribute)
        {
            case GC.PlayerUpgrade.HEALTH:
                // At level 3, health grows by 3 × STEP_HEALTH and currentHealth is set to the same
                // value.
                this.currentHealth = (this.health = this.health + GC.PlayerUpgradeConst.STEP_HEALTH * unitLevel);
                break;
            case GC.PlayerUpgrade.ATTACK:
                // Level 0, the default for a missing key, leaves damage unchanged.
                this.unitCannon.damage = this.unitCannon.damage + GC.PlayerUpgradeConst.STEP_ATTACK * unitLevel;
                break;
            case GC.PlayerUpgrade.BULLET_SPEED:
                this.unitCannon.bulletSpeed = this.unitCannon.bulletSpeed + GC.PlayerUpgradeConst.STEP_BULLET_SPEED * unitLevel;
                break;
            case GC.PlayerUpgrade.RATE_OF_FIRE:
                this.unitCannon.rateOfFire = this.unitCannon.rateOfFire + GC.PlayerUpgradeConst.STEP_RATE_OF_FIRE * unitLevel;
                break;
            case GC.PlayerUpgrade.RANGE:
                this.unitCannon.range = this.unitCannon.range + GC.PlayerUpgradeConst.STEP_RANGE * unitLevel;
                // Returning here has the same effect as the breaks above, since nothing follows
                // the switch.
                return;
            default:
                // Any other attribute leaves the unit's stats untouched.
                return;
        }
    }

    private int upgradeLevel;
}
