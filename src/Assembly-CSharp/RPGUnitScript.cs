/*
 * Applies stored upgrade levels to this unit's base stats when OnActive is called, once for each
 * of the three attributes in type1, type2 and type3. Each call adds level × step to the current
 * value in place, so calling OnActive twice applies the bonuses twice. Attributes not listed in
 * the switch are ignored.
 */
using System;

public class RPGUnitScript : UnitScript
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
                // Health and currentHealth get the same boosted value, so the unit starts at full
                // upgraded health.
                this.currentHealth = (this.health = this.health + GC.PlayerUpgradeConst.STEP_HEALTH * unitLevel);
                return;
            case GC.PlayerUpgrade.PRECISION:
                // PRECISION is applied to bulletSpeed using this class's own step of 1 per level;
                // for example, level 4 adds 4.
                this.unitCannon.bulletSpeed = this.unitCannon.bulletSpeed + this.STEP_BULLET_SPEED * unitLevel;
                return;
            case GC.PlayerUpgrade.RATE_OF_FIRE:
                this.unitCannon.rateOfFire = this.unitCannon.rateOfFire + GC.PlayerUpgradeConst.STEP_RATE_OF_FIRE * unitLevel;
                return;
        }
    }

    private float STEP_BULLET_SPEED = 1f;
}
