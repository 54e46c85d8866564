/*
 * Pools coin and explosion prefabs, spawns them on request, and keeps the suicider units that the
 * suicider button draws from. Start creates the pools and the empty list, so spawning or releasing
 * before Start would fail. Other code fills or replaces the list through SuiList.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectHandler : MonoBehaviour {
	public GameObject currentPlayer;
	public CoinScript CoinPrefab;
	public ExplosionScript ExplosionPrefab;
	public GameObject ButtonSuicider;
	public HUDScript HUD;
	public UnitSpawnerScript unitSpawner;
	public EnemySpawnerScript enemySpawner;
	public TutorialScript tutorialScript;
	private List<SuiciderUnitScript> suiciderList;

	void Start ()
	{
		ObjectPool.CreatePool<CoinScript> (CoinPrefab);
		ObjectPool.CreatePool<ExplosionScript> (ExplosionPrefab);
		suiciderList = new List<SuiciderUnitScript> ();
		GC.resetAttributes ();
	}

	void Update ()
	{
	
	}

	//coins
	public void drawCoin(Vector3 position, int coins, bool isBoss)
	{
		CoinScript instance = ObjectPool.Spawn<CoinScript> (CoinPrefab, position);
		instance.onSpawn ();
		instance.CoinsValue = coins;

		// Each drop spawns coins 25 units apart, all with the same value: three at x-25, x and
		// x+25. A boss adds three more at x+50, x+75 and x+100, six in all.
		CoinScript instance2 = ObjectPool.Spawn<CoinScript> (CoinPrefab, new Vector3 (position.x + 25, position.y, position.z));
		instance2.onSpawn ();
		instance2.CoinsValue = coins;

		CoinScript instance3 = ObjectPool.Spawn<CoinScript> (CoinPrefab, new Vector3 (position.x - 25, position.y, position.z));
		instance3.onSpawn ();
		instance3.CoinsValue = coins;

		if (isBoss) {
			for (int i = 0; i < 3; i++) {
				CoinScript instanceC = ObjectPool.Spawn<CoinScript> (CoinPrefab, new Vector3 (position.x + 50 + (i * 25), position.y, position.z));
				instanceC.onSpawn ();
				instanceC.CoinsValue = coins;
			}
		}
	}

	//explosion
	public GameObject drawExplosion(Vector3 position)
	{
		ExplosionScript instance = ObjectPool.Spawn<ExplosionScript> (ExplosionPrefab, position);
		return instance.gameObject;
	}

	public void releaseSuicider(TextMesh countText)
	{
		// A random suicider is taken off the list. A leader is not released but is added back at
		// the end.
		SuiciderUnitScript suicide = getSuicider ();
		if (!suicide.isLeader) {
			suicide.releaseSuicider ();
			// The button stays visible only while suiciders remain.
			ButtonSuicider.SetActive(suiciderList.Count == 0 ? false : true);
		}
		else {
			suiciderList.Add(suicide);
		}
	}

	private SuiciderUnitScript getSuicider()
	{
		SuiciderUnitScript temp;

		// The list must not be empty, since index 0 or the Random.Range result would be out of
		// range.
		int index = suiciderList.Count == 1 ? 0 : Random.Range (0, suiciderList.Count);
		temp = suiciderList [index];
		suiciderList.RemoveAt (index);
		return temp;
	}

	public void removeSuiciderFromList(GameObject go)
	{
		SuiciderUnitScript temp = go.GetComponent<SuiciderUnitScript> ();
		// Once the last suicider is removed, the button is hidden.
		suiciderList.Remove (temp);
		if (suiciderList.Count == 0) {
			ButtonSuicider.SetActive(false);
		}
	}

	public List<SuiciderUnitScript> SuiList {
		get {
			return suiciderList; 
		}
		set {
			suiciderList = value; 
		}
	}
}
