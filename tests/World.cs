// Shared start for the tests: a fresh engine, a save folder of the test's own, the start scene.
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
	/// <summary>A fresh engine and save folder, with the menu scenes registered; nothing built yet.</summary>
	public static void Reset()
	{
		Engine.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
		Scenes.AddMenus();
	}

	/// <summary>A fresh run with the start scene built: GameManager, DialogSystem, LevelsDialog and Toast.</summary>
	public static GameManager Start(int levelCount = 2)
	{
		Reset();
		return Scenes.Start(levelCount);
	}

	/// <summary>Loads a scene and runs the frame that finishes the load.</summary>
	public static void Load(string scene)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
		Engine.Frame();
	}
}
