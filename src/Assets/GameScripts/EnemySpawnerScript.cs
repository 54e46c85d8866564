/*
 * Spawns pooled enemies at the child spawn points on a fixed tick, picking each by a
 * level-weighted chance, and calls one boss once the level's quota has spawned and the field is
 * clear. Start must run first: it creates a pool per prefab, gathers the children as spawn points
 * and fixes totalEnemyInLevel from the saved level. Update then checks every spawnInterval
 * seconds, and counter, also raised by spawnForTutorial, tracks how many enemies have come out. In
 * survival mode the quota is ignored and no boss comes.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySpawnerScript : MonoBehaviour
{
	public EnemyUnitScript[] enemyPrefabs;
	public BossOneScript bossOne;
	public Boss2Script bossTwo;
	public float spawnInterval = 2;
	public int baseEnemiesInLevel = 10;
	public int enemiesPerLevel = 2;
	public int maxEnemiesOnField = 8;
	public int totalEnemyInLevel;
	public int counter;

	private List<Transform> spawnPoints = new List<Transform>();
	private List<EnemyUnitScript> spawned = new List<EnemyUnitScript>();
	private bool bossActivated;
	private float timer;

	void Start()
	{
		foreach (EnemyUnitScript prefab in enemyPrefabs)
		{
			ObjectPool.CreatePool<EnemyUnitScript>(prefab);
		}
		foreach (Transform t in transform)
		{
			spawnPoints.Add(t);
		}
		// MainScene's 4 base and 2 per level give 4 at level 1 and 8 at level 3.
		totalEnemyInLevel = baseEnemiesInLevel + (PreferenceManager.getGameLevel() - 1) * enemiesPerLevel;
	}

	void Update()
	{
		timer += Time.deltaTime;
		if (timer < spawnInterval)
		{
			return;
		}
		// The timer restarts even when the tick is skipped below, so spawns come at most once per
		// interval.
		timer = 0;
		// during the gameplay tutorial only TutorialScript spawns
		if (GC.isGameOver || GC.LevelComplete || !PreferenceManager.getTutorialShown())
		{
			return;
		}
		if (GC.isSurvivalMod || counter < totalEnemyInLevel)
		{
			if (enemiesOnField() < maxEnemiesOnField)
			{
				spawnEnemy();
			}
		}
		else if (!bossActivated && enemiesOnField() == 0)
		{
			activateBoss();
		}
	}

	public void spawnForTutorial()
	{
		if (!GC.isGameOver && !GC.LevelComplete)
		{
			spawnEnemy();
		}
	}

	private int enemiesOnField()
	{
		int count = 0;
		foreach (EnemyUnitScript enemy in spawned)
		{
			// Entries stay in the list once added; only those that are active and still tagged
			// "enemy" are counted.
			if (enemy != null && enemy.gameObject.activeInHierarchy && enemy.tag == "enemy")
			{
				count++;
			}
		}
		return count;
	}

	private void spawnEnemy()
	{
		EnemyUnitScript prefab = getEnemyPrefab();
		if (prefab == null || spawnPoints.Count == 0)
		{
			return;
		}
		Vector3 position = spawnPoints[Random.Range(0, spawnPoints.Count)].position;
		EnemyUnitScript enemy = ObjectPool.Spawn<EnemyUnitScript>(prefab, position);
		if (!spawned.Contains(enemy))
		{
			spawned.Add(enemy);
		}
		enemy.pause = false;
		EnemyGrenadier grenadier = enemy as EnemyGrenadier;
		if (grenadier != null)
		{
			grenadier.onGrenadierSpawn();
		}
		else
		{
			enemy.onSpawn();
		}
		counter++;
		GC.getHUD().updateEnemySpawnCount();
	}

	// weight 0 while locked, else FirstTimeProbability + levels since unlock * PerLevelProbabilityIncrement
	private EnemyUnitScript getEnemyPrefab()
	{
		int level = PreferenceManager.getGameLevel();
		int[] weights = new int[enemyPrefabs.Length];
		int total = 0;
		for (int i = 0; i < enemyPrefabs.Length; i++)
		{
			EnemyUnitScript prefab = enemyPrefabs[i];
			weights[i] = level < prefab.UnlockLevel ? 0 : Mathf.Max(0, prefab.FirstTimeProbability + (level - prefab.UnlockLevel) * prefab.PerLevelProbabilityIncrement);
			total += weights[i];
		}
		if (total == 0)
		{
			return enemyPrefabs.Length > 0 ? enemyPrefabs[0] : null;
		}
		// Walks the weights, subtracting each in turn: with 100, 50, 40, a roll of 120 skips the
		// soldier (120 ≥ 100), leaves 20 and picks the tank.
		int randomizer = Random.Range(0, total);
		for (int i = 0; i < weights.Length; i++)
		{
			if (randomizer < weights[i])
			{
				return enemyPrefabs[i];
			}
			randomizer -= weights[i];
		}
		return null;
	}

	// the higher unlocked boss; Boss One when neither is unlocked
	private void activateBoss()
	{
		bossActivated = true;
		int level = PreferenceManager.getGameLevel();
		// With MainScene's bosses (Boss One unlocks at level 1, Boss Two at level 2), level 1
		// gives Boss One, and level 2 or higher gives Boss Two.
		bool useTwo = bossTwo != null && (bossOne == null || (level >= bossTwo.UnlockLevel && (level < bossOne.UnlockLevel || bossTwo.UnlockLevel >= bossOne.UnlockLevel)));
		if (useTwo)
		{
			bossTwo.activateBoss();
		}
		else if (bossOne != null)
		{
			bossOne.activateBoss();
		}
	}
}
