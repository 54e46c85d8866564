/*
 * Lays mines for a player engineer unit. startMine runs a coroutine that waits startDelay, then
 * spawns a Mine at the unit's position every MineTimeInterval seconds while isTriggerOn is set,
 * giving each mine MineDuration as its timeout. OnActive starts that loop and then applies stored
 * upgrade levels to health, interval and duration; since the coroutine waits before its first
 * spawn, those upgrades are in place by then.
 */
using UnityEngine;
using System.Collections;

/*
 * Engineer Unit Script file
 * This script contains the mine spawning logic for player unit
 * 
 * */
public class Engineer : MonoBehaviour
{

    private float STEP_RATE_OF_FIRE = 0.3f;
    private float MineDuration = 5;
    private float STEP_MINE_DURATION = 0.3f;

    public float startDelay;
    public Mine MineObj;
    public float MineTimeInterval;
    public bool isTriggerOn = true;

    public void startMine()
    {
        // Each call starts another independent spawn loop.
        StartCoroutine(Mine(startDelay));
    }

    public void triggerOn()
    {
        isTriggerOn = true;
    }

    public void triggerOff()
    {
        isTriggerOn = false;
    }

    private void OnActive()
    {
        startMine();
        UnitBase unitBase = GetComponent<UnitBase>();
        getUpgradedAttributeValue(unitBase.type, unitBase.type1);
        getUpgradedAttributeValue(unitBase.type, unitBase.type2);
        getUpgradedAttributeValue(unitBase.type, unitBase.type3);
    }

    IEnumerator Mine(float startD)
    {
        yield return new WaitForSeconds(startD);
        while (true)
        {
            if (isTriggerOn)
            {
                Mine newMine = (Mine)Instantiate(MineObj, this.transform.position, this.transform.rotation);
                newMine.timeOutSpan = MineDuration;
                yield return new WaitForSeconds(MineTimeInterval);
            }
            else
            {
                // While the trigger is off the loop checks once per frame, so a mine drops as soon
                // as it is switched back on.
                yield return null;
            }
        }
    }

    /// <summary>
    /// Adds step × stored level onto the current value: level 2 of RATE_OF_FIRE cuts the interval
    /// by 0.6 s, and level 3 of MINE_DURATION raises 5 s to 5.9 s. Other attributes change nothing,
    /// and a repeated call adds again.
    /// </summary>
    public void getUpgradedAttributeValue(GC.Player playerType, GC.PlayerUpgrade playerAttribute)
    {
        //step value will get multiplied with upgrade level
        int attributeLevel = PreferenceManager.getUnitLevel(playerType, playerAttribute);



        //adding the calculated value on initial value based upon upgrade level
        switch (playerAttribute)
        {


            case GC.PlayerUpgrade.HEALTH:
                UnitScript script = GetComponent<UnitScript>();
                script.currentHealth = script.health = script.health + GC.PlayerUpgradeConst.STEP_HEALTH * attributeLevel;
                break;
            case GC.PlayerUpgrade.RATE_OF_FIRE:
                MineTimeInterval -= STEP_RATE_OF_FIRE * attributeLevel;
                break;
            case GC.PlayerUpgrade.MINE_DURATION:
                MineDuration += STEP_MINE_DURATION * attributeLevel;
                break;


        }



    }

}
