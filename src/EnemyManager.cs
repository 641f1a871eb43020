/*
 * Spawns regular and boss enemy prefabs at random child transforms of a spawn root, either on
 * timers started in Start or on demand through the public methods. Both spawn kinds draw points
 * from one shared free list, so no point repeats until every point has been used. Spawning is
 * skipped once either game-over flag on the single-player game manager is set.
 */
using UnityEngine; 
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour 
{
	public GameObject[] enemy;

	public GameObject[] bossEnemy;
	
	public GameObject spawnMain;

	private Transform[] spawnPoints;

	private List<Transform> freeSpawnPointsEnemy = new List<Transform>();

	[SerializeField]
	private GameObject enemyParent;

	private GameObject parent;

	/// <summary>
	/// Assigned in Awake, so other scripts can reach it through Instance before Start runs.
	/// </summary>
	private static EnemyManager _instance;

	public static EnemyManager Instance
	{
	    get{ return _instance; }
	}

	private void Start()
	{    
		// Spawn points are collected only when not in a Photon room.
		if (!PhotonNetwork.inRoom)
		{
			spawnPoints = new Transform[spawnMain.transform.childCount];
			for (int i = 0; i < spawnMain.transform.childCount; i++)
			{
				spawnPoints[i] = spawnMain.transform.GetChild(i);
				freeSpawnPointsEnemy.Add(spawnMain.transform.GetChild(i));
				
			}
		}
		// These calls are bound by method name, so renaming Spawn or BossSpawn silently stops
		// them; regular enemies come every 10 seconds, bosses every 45.
		InvokeRepeating("Spawn", 1f, 10f);
		InvokeRepeating("BossSpawn", 5f, 45f);
	
	}

	private void Awake() 
	{
		_instance = this;
	}

	public void SpawnZombie(int length)
	{
		for (int i = 0; i < length; i++)
		{
			Spawn();
		}
	}

	private void Spawn() 
	{
		if (SinglePlayerGameManager.Instance.gameOver|| SinglePlayerGameManager.Instance.gameOver1 )
	        return;
				// Once the list runs empty it is rebuilt from every point: with 4 points, four
				// spawns each use a different point before the refill.
				if (freeSpawnPointsEnemy.Count <= 0) 
				{  
					freeSpawnPointsEnemy = new List<Transform>(spawnPoints);
				}
				var randomSpawnPointEnemy = Random.Range(0, freeSpawnPointsEnemy.Count);

				Transform spawnPointEnemy = freeSpawnPointsEnemy[randomSpawnPointEnemy];

				freeSpawnPointsEnemy.RemoveAt(randomSpawnPointEnemy);

				
				var newEnemy = Instantiate(enemy[Random.Range(0, enemy.Length)], spawnPointEnemy.position, spawnPointEnemy.rotation);
				newEnemy.transform.parent = transform;
				newEnemy.name = "Enemy";
	}
	public void BossEnemySpawn(int length)
	{
		for (int i = 0; i < length; i++)
		{
			BossSpawn();
		}
	}
	private void BossSpawn()
	{
		if (SinglePlayerGameManager.Instance.gameOver|| SinglePlayerGameManager.Instance.gameOver1 )
	        return;
				if (freeSpawnPointsEnemy.Count <= 0 )
				{   
					freeSpawnPointsEnemy = new List<Transform>(spawnPoints);
				}
				var randomSpawnPointEnemy = Random.Range(0, freeSpawnPointsEnemy.Count);

				Transform spawnPointEnemy = freeSpawnPointsEnemy[randomSpawnPointEnemy];

				freeSpawnPointsEnemy.RemoveAt(randomSpawnPointEnemy);

				var newEnemy = Instantiate(bossEnemy[Random.Range(0, bossEnemy.Length)], spawnPointEnemy.position, spawnPointEnemy.rotation);
				newEnemy.transform.parent = transform;
				newEnemy.name = "Enemy";
	}
}
