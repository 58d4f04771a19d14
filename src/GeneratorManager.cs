using System;
using System.Collections.Generic;
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

/// <summary>
/// Lays out a generated level from chunk prefabs, entrance to exit, and places enemies where their
/// patterns fit. Counts coins, deaths and kills as LevelManager does, and hands them with the next
/// level number to the post-level scene.
/// </summary>
public class GeneratorManager : MonoBehaviour
{
	[SerializeField] private Chunk[] chunks;
	[SerializeField] private List<EnemyInfo> enemyInfos;
	/// <summary>
	/// Used until a complexity comes by mail.
	/// </summary>
	[SerializeField] private int complexity = 1;
	/// <summary>
	/// The last complexity that came by mail, kept for the run's later levels, which PostLevel
	/// starts with the level number only.
	/// </summary>
	private static int? runComplexity;

	private int coins;
	private int deaths;
	private int enemies;
	private DateTime startTime;
	private int levelNumber;
	private readonly List<Vector2> placedEnemies = new List<Vector2>();

	/// <summary>
	/// The level is laid out before any Start, as the Respawner looks for the entrance's Respawn
	/// point in its Start. One middle chunk more for each step of complexity or level number.
	/// </summary>
	private void Awake()
	{
		Messenger.RegisterAll(this);
		levelNumber = Mail.GetPackage("LevelNumber", 1);
		runComplexity = Mail.GetPackage("Complexity", runComplexity ?? complexity);
		complexity = runComplexity.Value;
		var middle = Array.FindAll(chunks, c => c.type != ChunkType.Entrance && c.type != ChunkType.Exit);
		var x = 0f;
		Lay(Array.Find(chunks, c => c.type == ChunkType.Entrance), ref x);
		for (var i = 0; i < complexity + levelNumber; i++)
			SpawnEnemies(Lay(middle[Random.Range(0, middle.Length)], ref x).GetComponent<TilemapGroup>());
		Lay(Array.Find(chunks, c => c.type == ChunkType.Exit), ref x);
	}

	private Chunk Lay(Chunk prefab, ref float x)
	{
		var chunk = Instantiate(prefab, new Vector3(x, 0), Quaternion.identity, transform);
		x += chunk.width;
		return chunk;
	}

	/// <summary>
	/// Each enemy is tried on every cell of its pattern layer, by its probability, and kept at
	/// least its distance away from every enemy already spawned in the level.
	/// </summary>
	private void SpawnEnemies(TilemapGroup group)
	{
		foreach (var info in enemyInfos)
		{
			var tilemap = group[info.patternLayerName];
			for (var x = tilemap.MinGridX; x <= tilemap.MaxGridX; x++)
				for (var y = tilemap.MinGridY; y <= tilemap.MaxGridY; y++)
				{
					Vector2 position = tilemap.transform.TransformPoint(TilemapUtils.GetTileCenterPosition(tilemap, x, y));
					if (info.CanBeSpawned(x, y, group) && Random.value < info.probability
						&& placedEnemies.TrueForAll(p => Vector2.Distance(position, p) >= info.distance))
					{
						info.Spawn(position);
						placedEnemies.Add(position);
					}
				}
		}
	}

	private void Start()
	{
		Toast.Show(Singleton<LocalizationService>.Instance.GetTextByKey("text_level") + " " + levelNumber);
		startTime = DateTime.Now;
	}

	[Messenger.Handler(Events.OnPlayerDied)]
	private void OnPlayerDied()
	{
		deaths++;
	}

	[Messenger.Handler(Events.OnCoinCollected)]
	private void OnCoinCollected()
	{
		coins++;
		Messenger.Invoke(Events.OnUIUpdated);
	}

	[Messenger.Handler(Events.OnEnemyDied)]
	private void OnEnemyDied()
	{
		enemies++;
	}

	/// <summary>
	/// Saves the run before PostLevel loads; PostLevel's Continue brings the next level number
	/// back to the Generator scene.
	/// </summary>
	[Messenger.Handler(Events.OnLevelEnded)]
	private void OnLevelEnded()
	{
		GameManager.Data.IncrementGeneratorLevels();
		GameManager.Data.AddCoins(coins);
		GameManager.Data.AddDeaths(deaths);
		GameManager.Instance.Save();
		MyAnalytics.CustomEvent(MyAnalytics.GeneratorLevelCompleted, new Dictionary<string, object>
		{
			{ "level_number", levelNumber },
			{ "complexity", complexity }
		});
		Mail.AddPackage("PostLevel", "Coins", coins);
		Mail.AddPackage("PostLevel", "Deaths", deaths);
		Mail.AddPackage("PostLevel", "Time", DateTime.Now - startTime);
		Mail.AddPackage("PostLevel", "Enemies", enemies);
		Mail.AddPackage("PostLevel", "Generator", true);
		Mail.AddPackage("PostLevel", "LevelNumber", levelNumber + 1);
		SceneManager.LoadScene("PostLevel");
	}
}
