/*
 * Checks that EnemyManager spawns zombie and boss waves on schedule at free spawn points, and that
 * direct spawn calls are refused once the game is over. Scene builds the game manager, three spawn
 * points at x = 1, 2 and 3, and a manager whose spawned enemies become its children. Spawned reads
 * those children in spawn order.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ZombieWaveTests : SceneTest
{
	SinglePlayerGameManager game;

	EnemyManager Scene()
	{
		var g = Inactive("Game");
		game = g.AddComponent<SinglePlayerGameManager>();
		g.SetActive(true);
		var spawns = new GameObject("Spawns");
		// Points at x = 1, 2 and 3, so a position's x tells which point was used.
		for (int i = 1; i <= 3; i++) Inactive("Point", new Vector3(i, 0, 0), spawns.transform).SetActive(true);
		var boss = Prefab("Boss");
		// The "B" tag marks boss spawns in the log and the counts.
		boss.tag = "B";
		var m = Inactive("Manager", new Vector3(0, 0, 50));
		var em = m.AddComponent<EnemyManager>();
		em.enemy = new[] { Prefab("Zombie") };
		em.bossEnemy = new[] { boss };
		em.spawnMain = spawns;
		m.SetActive(true);
		return em;
	}

	static Transform[] Spawned(EnemyManager em)
	{
		return Enumerable.Range(0, em.transform.childCount).Select(em.transform.GetChild).ToArray();
	}

	[Fact]
	public void WavesComeOnTimeAtFreeSpawnPoints()
	{
		var em = Scene();
		var log = "";
		// Steps until 52 s and logs each new child once, as its whole spawn second plus Z or B.
		for (int n = 0; Time.time < 52f; EngineHost.Step(0.02f))
			for (; n < em.transform.childCount; n++)
				log += (int)Time.time + (em.transform.GetChild(n).tag == "B" ? "B " : "Z ");
		Assert.Equal("1Z 5B 11Z 21Z 31Z 41Z 50B 51Z ", log);

		var all = Spawned(em);
		Assert.All(all, t => Assert.Equal("Enemy", t.name));
		// Three points: each round of three takes every point once, then all are free again.
		for (int r = 0; r < 6; r += 3)
			Assert.Equal(new[] { 1f, 2f, 3f }, all.Skip(r).Take(3).Select(t => t.position.x).OrderBy(x => x));
		// Of the last two spawns, each takes a different point.
		Assert.Equal(2, all.Skip(6).Select(t => t.position.x).Distinct().Count());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CallsSpawnAtOnceUntilGameOver()
	{
		var em = Scene();
		// One step so the manager is running before it is called directly.
		EngineHost.Step(0.02f);
		em.SpawnZombie(4);
		em.BossEnemySpawn(2);
		Assert.Equal(4, Spawned(em).Count(t => t.tag != "B"));
		Assert.Equal(2, Spawned(em).Count(t => t.tag == "B"));

		// While either game-over flag is set, neither the direct calls nor 50 s of waves add
		// enemies, so the count stays at 6.
		game.gameOver = true;
		em.SpawnZombie(1);
		em.BossEnemySpawn(1);
		EngineHost.Run(50f);
		game.gameOver = false;
		game.gameOver1 = true;
		em.SpawnZombie(1);
		em.BossEnemySpawn(1);
		EngineHost.Run(50f);
		Assert.Equal(6, em.transform.childCount);
		Assert.Empty(EngineHost.Exceptions);
	}
}
