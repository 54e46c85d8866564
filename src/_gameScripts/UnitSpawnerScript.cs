/*
 * Creates stray soldiers at the spawner's child spawn points for the leader to pick up. `Start`
 * builds one object pool per unit prefab, collects and shuffles the spawn points, and zeroes the
 * weight of any locked unit type. `SpawnUnit` picks a point in round-robin order, draws a prefab
 * by weight (or takes a given index), and spawns and initialises it from its pool. It then adds an
 * off-screen indicator, tags the unit as "stray", and parents it to the point. The
 * `SpawnUnitFollowing` variants then feed the new unit to the leader's `onUnitCollision`, so it
 * joins the squad at once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;



public class UnitSpawnerScript : MonoBehaviour
{
	public ObjectHandler oHandler;
	public int maxSpawed;
	public bool disableSpawning;



	[Range(0, 200)]
	public float SPAWNTIME;
	
	/// <summary>
	/// Unit prefabs; `prefabProbs` holds each one's spawn weight at the same index.
	/// </summary>
	public UnitBase[] prefabUnit;
	public int[] prefabProbs;
	public IndicatorScript prefabIndicator;
	
	/// <summary>
	/// Direct children of this object, in shuffled order, used round-robin.
	/// </summary>
	private List<GameObject> SpawnPoints;
	
	float timer;
	/// <summary>
	/// Next spawn-point index; also used in the names given by `SpawnUnit(int)`.
	/// </summary>
	int counter;
    public Injection MedicHelp;
	
	void Awake()
	{

	}

	void Start()
	{
        foreach (var prefab in prefabUnit)
        {
            createPool(prefab);
        }
		// Indicators are pooled too, because every non-medic spawn creates one.
		ObjectPool.CreatePool<IndicatorScript>(prefabIndicator);
		
		SpawnPoints             = new List<GameObject>();
		
		foreach(Transform t in transform)
		{
			SpawnPoints.Add(t.gameObject);
		}
		// Shuffled once, so each level visits the points in a random but fixed cycle.
		UtilMethods.Shuffle(SpawnPoints);

        for (int i = 0; i < prefabProbs.Length; i++)
        {
            // Locked unit types get weight 0, which `getUnit` can never select.
            if (PreferenceManager.getUnitUnlocked(prefabUnit[i].GetComponent<UnitBase>().type) == false)
            {
                prefabProbs[i] = 0;
            }
        }

    }
    /// <summary>
    /// Makes sure only the first spawn during the tutorial uses the farthest point.
    /// </summary>
    bool hasSpawnedOnceForTutorial = false;
	void Update()
	{
	}




    public void spawnForTutorial()
    {
    }


    public GameObject getSpawnPoint()
    {
        // Wraps to 0 once every point has been used. Example: with 3 points, counter 3 becomes 0.
        if (counter - 1 == SpawnPoints.Count - 1)
        {
            counter = 0;
        }
        if (PreferenceManager.getTutorialShown() == false && hasSpawnedOnceForTutorial == false)
        {
            hasSpawnedOnceForTutorial = true;
            // This tutorial path returns without moving `counter`.
            return getMaxDistanceSpawnPoint();
        }
        else
        {
            return SpawnPoints[counter++];
        }
    }

    private GameObject getUnit(GameObject spawnPoint)
    {
        int totalWeight = 0;
        // Total spawn weight of all units, SUM(i,0,length)(which(i))
        foreach (int p in prefabProbs)
        {
            totalWeight += p;
        }

        // For fair distribution of units, a random integer in [1, total]
        // will be used to determine what unit to spawn
        int randomizer = UnityEngine.Random.Range(1, totalWeight + 1);

        int sum = 0;
        int[] prob = new int[prefabProbs.Length];

        // Compute the cumulative weight of units
        int j = 0;
        foreach (int p in prefabProbs)
        {
            sum += p;
            prob[j++] = sum;
        }

        // Select a random unit randomly, by indexing the cumulative array prob.
        // There exist a range for every index p where the randomizer lies in the range (pj, p(j+1)]
        // hence the random unit to spawn should be indexed at (pj + 1) == p(j+1)
        for (j = 0; j < prob.Length; j++)
        {
            if (randomizer <= prob[j])
            {
                // From here `randomizer` holds the chosen prefab index, not the roll.
                randomizer = j;
                break;
            }
        }

        return getNewUnit(randomizer, spawnPoint.transform.localPosition);
    }

    /// <summary>
    /// `ObjectPool` is keyed by component type, so each unit type registers its own concrete
    /// script. Types not listed get no pool.
    /// </summary>
    private void createPool(UnitBase prefab)
    {
        switch (prefab.type)
        {
            case GC.Player.SNIPER:
                ObjectPool.CreatePool<SniperUnitScript>(prefab.GetComponent<SniperUnitScript>());
                break;
            case GC.Player.RIFLE:
                ObjectPool.CreatePool<RifleUnitScript>(prefab.GetComponent<RifleUnitScript>());
                break;
            case GC.Player.SHOTGUN:
                ObjectPool.CreatePool<ShotgunUnitScrpt>(prefab.GetComponent<ShotgunUnitScrpt>());
                break;
            case GC.Player.MEDICS:
                ObjectPool.CreatePool<Medic>(prefab.GetComponent<Medic>());
                break;
            case GC.Player.RPG:
                ObjectPool.CreatePool<RPGUnitScript>(prefab.GetComponent<RPGUnitScript>());
                break;
            case GC.Player.ENGINEER:
                ObjectPool.CreatePool<Engineer>(prefab.GetComponent<Engineer>());
                break;
            case GC.Player.GRENADIER:
                ObjectPool.CreatePool<GrenadierScript>(prefab.GetComponent<GrenadierScript>());
                break;
            case GC.Player.SUICIDERS:
                ObjectPool.CreatePool<SuiciderUnitScript>(prefab.GetComponent<SuiciderUnitScript>());
                break;
            case GC.Player.FLAME_THROWER:
                ObjectPool.CreatePool<FlameThrower>(prefab.GetComponent<FlameThrower>());
                break;
            case GC.Player.MG:
                ObjectPool.CreatePool<MGUnitScript>(prefab.GetComponent<MGUnitScript>());
                break;
        }
    }

    /// <summary>
    /// Spawns from the pool and runs each type's own reset. Medics get no reset call, and engineers
    /// are reset through `SendMessage("onSpawn")`. Returns null for types not handled.
    /// </summary>
    private GameObject getNewUnit(int id, Vector3 pos)
    {
        var unit = prefabUnit[id].GetComponent<UnitBase>();
        switch (unit.type)
        {
            case GC.Player.SNIPER:
                var sUnit = ObjectPool.Spawn<SniperUnitScript>(prefabUnit[id].GetComponent<SniperUnitScript>(), pos);
                sUnit.onSpawn();
                return sUnit.gameObject;
            case GC.Player.RIFLE:
                var rUnit = ObjectPool.Spawn<RifleUnitScript>(prefabUnit[id].GetComponent<RifleUnitScript>(), pos);
                rUnit.onSpawn();
                return rUnit.gameObject;
            case GC.Player.SHOTGUN:
                var shUnit = ObjectPool.Spawn<ShotgunUnitScrpt>(prefabUnit[id].GetComponent<ShotgunUnitScrpt>(), pos);
                shUnit.onSpawn();
                return shUnit.gameObject;
            case GC.Player.MEDICS:
                var mUnit = ObjectPool.Spawn<Medic>(prefabUnit[id].GetComponent<Medic>(), pos);
                return mUnit.gameObject;
            case GC.Player.RPG:
                var rpgUnit = ObjectPool.Spawn<RPGUnitScript>(prefabUnit[id].GetComponent<RPGUnitScript>(), pos);
                rpgUnit.onSpawn();
                return rpgUnit.gameObject;
            case GC.Player.ENGINEER:
                var eUnit = ObjectPool.Spawn<Engineer>(prefabUnit[id].GetComponent<Engineer>(), pos);
                eUnit.gameObject.SendMessage("onSpawn");
                return eUnit.gameObject;
            case GC.Player.FLAME_THROWER:
                var fUnit = ObjectPool.Spawn<FlameThrower>(prefabUnit[id].GetComponent<FlameThrower>(), pos);
                fUnit.onFlameThrowerSpawn();
                return fUnit.gameObject;
            case GC.Player.GRENADIER:
                var gUnit = ObjectPool.Spawn<GrenadierScript>(prefabUnit[id].GetComponent<GrenadierScript>(), pos);
                gUnit.onSpawn();
                return gUnit.gameObject;
            case GC.Player.SUICIDERS:
                var suiUnit = ObjectPool.Spawn<SuiciderUnitScript>(prefabUnit[id].GetComponent<SuiciderUnitScript>(), pos);
                suiUnit.onSuiciderSpawn();
                return suiUnit.gameObject;
            case GC.Player.MG:
                var mgUnit = ObjectPool.Spawn<MGUnitScript>(prefabUnit[id].GetComponent<MGUnitScript>(), pos);
                mgUnit.onSpawn();
                return mgUnit.gameObject;
        }
        return null;
    }

    private GameObject getUnitOld(GameObject spawnPoint)
    {
        // Integer Range(0,50) yields 0 to 49, so prefab 0 is chosen for 21 to 49: 29 of 50 rolls.
        return ObjectPool.Spawn(
                                UnityEngine.Random.Range(0,50) > 20 ? prefabUnit[0] : prefabUnit[1],
                                spawnPoint.transform.localPosition
                                ).gameObject;
    }

    /// <summary>
    /// Returns null when the game is over or spawning is disabled; callers must check for it.
    /// </summary>
    public GameObject SpawnUnit()
    {
        if (GC.isGameOver || disableSpawning)
        {
            return null;
        }
        else
        {
            GC.getHUD().animateSpawnBar();
            GameObject spawnPoint = getSpawnPoint();
            GameObject unitObject = getUnit(spawnPoint);

            // create Indicator, not for medics
            if (unitObject.GetComponent<UnitBase>().type != GC.Player.MEDICS)
            {
                Transform playerToPointAt = null;
                // With no current player recorded, the indicator starts at the first object tagged
                // "unit".
                if (oHandler.currentPlayer == null)
                {
                    playerToPointAt = GameObject.FindGameObjectWithTag("unit").transform;
                }
                else
                {
                    playerToPointAt = oHandler.currentPlayer.transform;
                }
                var indicatorObj = ObjectPool.Spawn<IndicatorScript>(prefabIndicator, playerToPointAt.position);
                indicatorObj.gameObject.transform.parent = transform;
                indicatorObj.onSpawn(unitObject);
            }
            // The "stray" tag is what makes a unit's trigger call `onUnitCollision`. The
            // spawn-point parent is what `onUnitCollision` later climbs three levels above.
            unitObject.tag = "stray";
            unitObject.transform.parent = spawnPoint.transform;
            return unitObject;
        }
    }

    /// <summary>
    /// Spawns a given prefab index, skipping the game-over and disabled checks and the weighted
    /// draw.
    /// </summary>
    public GameObject SpawnUnit(int id)
    {
        GameObject spawnPoint = getSpawnPoint();
        GameObject unitObject = getNewUnit(id, spawnPoint.transform.localPosition);

        if (unitObject.GetComponent<UnitBase>().type != GC.Player.MEDICS)
        {
            var indicatorObj = ObjectPool.Spawn<IndicatorScript>(prefabIndicator, (oHandler.currentPlayer == null ? GameObject.FindGameObjectWithTag("unit") : oHandler.currentPlayer).transform.position);
            indicatorObj.gameObject.transform.parent = transform;
            indicatorObj.onSpawn(unitObject);
        }

        unitObject.name = "unit " + counter;
        unitObject.tag = "stray";
        unitObject.transform.parent = spawnPoint.transform;

        return unitObject;
    }

    public void SpawnUnitFollowing()
    {
        GameObject unitObject = SpawnUnit();
        // Recruitment is skipped when `SpawnUnit` returned null.
        if (unitObject != null)
        StartCoroutine(collideUnitWithPlayer(unitObject));
    }

    public void SpawnUnitFollowing(int id)
    {
        GameObject unitObject = SpawnUnit(id);
        StartCoroutine(collideUnitWithPlayer(unitObject));
    }

    /// <summary>
    /// Waits two physics steps, then has the leader recruit the unit through `onUnitCollision`. It
    /// then moves the unit onto the leader; from there `LateUpdate` walks it back to the tail it
    /// follows.
    /// </summary>
    IEnumerator collideUnitWithPlayer(GameObject unit)
    {
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();

        GameObject player = GameObject.Find("_root").GetComponent<PlayerControlScript>().playerObject;
        player.SendMessage("onUnitCollision", unit);
        unit.transform.position = player.transform.position;
    }
    
    public void SpawnMedic()
    {
        MedicHelp.gameObject.SetActive(true);
        MedicHelp.activateMedicHelp();

    }

    /// <summary>
    /// Returns the spawn point farthest from the first object tagged "unit", or index 0 if none is
    /// farther than 0.
    /// </summary>
    GameObject getMaxDistanceSpawnPoint()
    {
        GameObject unitObject = GameObject.FindGameObjectWithTag("unit").gameObject;
        float distance = 0f;
        float tempDist = 0f;
        int keep = 0;

        for(int j = 0; j < SpawnPoints.Count; j++)
        {
            tempDist = Vector3.Distance(unitObject.transform.position, SpawnPoints[j].transform.position);
            if(tempDist > distance)
            {
                distance =  tempDist;
                keep = j;
            }
        }
        return SpawnPoints[keep];
    }
}
