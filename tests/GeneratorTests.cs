using System.Collections.Generic;
using System.IO;
using System.Linq;
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GeneratorTests
{
	static Chunk ChunkPrefab(ChunkType type, float width)
	{
		var chunk = Engine.CreatePrefab(type + "Chunk").AddComponent<Chunk>();
		chunk.type = type;
		chunk.width = width;
		return chunk;
	}

	/// <summary>
	/// The Generator scene: an entrance (2 wide, Respawn point), a middle chunk (4 wide) whose Ground
	/// layer is a floor of 4 cells with a block on the second, an exit (2 wide) with its trigger;
	/// two kinds of enemy that stand on ground, each 1.5 from any other; Respawner, camera and scene effects.
	/// </summary>
	static void AddGenerator(float probability)
	{
		var entrance = ChunkPrefab(ChunkType.Entrance, 2);
		Scenes.PrefabChild(entrance.gameObject, "Respawn").tag = "Respawn";
		var middle = ChunkPrefab(ChunkType.Normal, 4);
		middle.gameObject.AddComponent<TilemapGroup>();
		var ground = Scenes.PrefabChild(middle.gameObject, "Ground").AddComponent<STETilemap>();
		for (var x = 0; x < 4; x++)
			ground.SetTileData(x, 0, 1);
		ground.SetTileData(1, 1, 1);
		var exit = ChunkPrefab(ChunkType.Exit, 2);
		var trigger = Scenes.PrefabChild(exit.gameObject, "Exit");
		trigger.transform.localPosition = new Vector3(1, 1);
		trigger.AddComponent<BoxCollider2D>().isTrigger = true;
		trigger.AddComponent<Exit>();
		var enemy = Engine.CreatePrefab("Enemy");
		enemy.tag = "Enemy";
		Engine.AddScene("Generator", () =>
		{
			var manager = Scenes.Inactive("Generator", null, typeof(GeneratorManager));
			var infos = new List<EnemyInfo>();
			for (var kind = 0; kind < 2; kind++)
			{
				var info = manager.AddComponent<PrefabEnemyInfo>();
				info.probability = probability;
				info.distance = 1.5f;
				info.patternLayerName = "Ground";
				info.pattern = new Pattern { cells = new[] { false, true } };
				Engine.Set(info, "prefab", enemy);
				infos.Add(info);
			}
			Engine.Set(manager.GetComponent<GeneratorManager>(), "chunks", new[] { entrance, middle, exit });
			Engine.Set(manager.GetComponent<GeneratorManager>(), "enemyInfos", infos);
			manager.SetActive(true);
			new GameObject("Respawner").AddComponent<Respawner>();
			Scenes.LevelBasics();
		});
	}

	static string ToastText() => Object.FindObjectOfType<Toast>(true).toastText.text;

	static ChunkType[] Chunks() => Object.FindObjectsOfType<Chunk>().OrderBy(c => c.transform.position.x).Select(c => c.type).ToArray();

	[Fact]
	public void GeneratedRunContinuesWithNextLevel()
	{
		World.Start();
		AddGenerator(1);
		Scenes.Dialog<GeneratorDialog>("GeneratorDialog", DialogSystem.Instance.transform).Begin(3);
		Engine.Advance(1);

		Assert.Equal("Generator", SceneManager.GetActiveScene().name);
		Assert.Equal("Level 1", ToastText());
		// Complexity 3 + level 1: four middle chunks, laid from x = 0 on.
		Assert.Equal(new[] { 0f, 2, 6, 10, 14, 18 }, Object.FindObjectsOfType<Chunk>().Select(c => c.transform.position.x).OrderBy(x => x));
		Assert.Equal(4, Chunks().Count(c => c == ChunkType.Normal));
		// On ground at cells 0 and 2 of each middle chunk: not on the block (1), nor at 1 from another (3);
		// the second kind finds no cell 1.5 from every enemy of the first.
		var enemies = GameObject.FindGameObjectsWithTag("Enemy").Select(e => (Vector2)e.transform.position);
		Assert.Equal(new[] { 2.5f, 4.5f, 6.5f, 8.5f, 10.5f, 12.5f, 14.5f, 16.5f }, enemies.Select(p => p.x).OrderBy(x => x));
		Assert.All(enemies, p => Assert.Equal(1.5f, p.y));

		Messenger.Invoke(Events.OnCoinCollected);
		Messenger.Invoke(Events.OnCoinCollected);
		Messenger.Invoke(Events.OnPlayerDied);
		Messenger.Invoke(Events.OnEnemyDied);
		GameObject.FindGameObjectWithTag("Player").transform.position = Object.FindObjectOfType<Exit>().transform.position;
		Engine.Advance(2.5f);

		Assert.Equal("PostLevel", SceneManager.GetActiveScene().name);
		Assert.Equal(1, GameManager.Data.statistic.levels);
		Assert.Equal(2, GameManager.Data.main.coins);
		Assert.Equal(1, GameManager.Data.statistic.totalDeaths);
		Assert.Contains("\"generator_completed\":1", File.ReadAllText(Path.Combine(Application.persistentDataPath, "data.bin")));
		Assert.Contains(Analytics.events, e => e.name == MyAnalytics.GeneratorLevelCompleted && (int)e.data["level_number"] == 1);
		Assert.Equal("1", GameObject.Find("enemiesText").GetComponent<Text>().text);
		Assert.Equal("2", GameObject.Find("coinText").GetComponent<Text>().text);

		Object.FindObjectOfType<PostLevelManager>().OnContinueClicked();
		Engine.Advance(3);
		Assert.Equal("Generator", SceneManager.GetActiveScene().name);
		Assert.Equal("Level 2", ToastText());
		// The run keeps its complexity: 3 + level 2.
		Assert.Equal(5, Chunks().Count(c => c == ChunkType.Normal));
	}

	[Fact]
	public void GeneratorWithoutMailStartsAtLevelOne()
	{
		World.Start();
		AddGenerator(0);
		// A fresh start, where no run has mailed its complexity yet.
		typeof(GeneratorManager).GetField("runComplexity", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		World.Load("Generator");
		Engine.Frame();

		Assert.Equal("Level 1", ToastText());
		// The scene's complexity 1 + level 1: two middle chunks; probability 0 spawns no enemy.
		Assert.Equal(new[] { ChunkType.Entrance, ChunkType.Normal, ChunkType.Normal, ChunkType.Exit }, Chunks());
		Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
	}
}
