/*
 * The home screen and scene loading run from the scene loader into Home, where coins and the level
 * list come from defaults on a first run or from the save file. Showing the levels dialog
 * refreshes both. A level click mails the target scene to the loader, which reports progress,
 * loads it and clears its mail on unload. Mail reads of the wrong type throw.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The start and scene changes.</summary>
public class StartTests
{
	static string Coins() => GameObject.Find("Coins").GetComponent<Text>().text;

	/// <summary>
	/// Each level item maps to its index text if enabled, or to "locked" otherwise.
	/// </summary>
	static string[] Levels() => Object.FindObjectsOfType<LevelItem>()
		.Select(i => i.isEnable ? i.transform.Find("Index").GetComponent<Text>().text : "locked").ToArray();

	/// <summary>
	/// The scene loader takes up to 1 s to hand over to Home.
	/// </summary>
	static void GoHome()
	{
		World.Load(Constants.Scenes.sceneLoader);
		Engine.Advance(1);
	}

	[Fact]
	public void FirstRunShowsDefaultsThenTheSaveFile()
	{
		World.Start();
		GoHome();
		Assert.Equal("Home", SceneManager.GetActiveScene().name);
		Assert.Equal("0", Coins());
		// On a first run there are no coins, only level 1 is open and the user is not signed in.
		Assert.Equal(new[] { "1", "locked" }, Levels());
		Assert.False(Social.localUser.authenticated);

		// An older save without the tutorial and controls keys, with cloud on.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "data.bin"),
			"{\"main\":{\"coins\":250,\"current_skin\":1,\"unlocked_levels\":[{\"id\":1},{\"id\":2}],\"unlocked_skins\":[{\"id\":1}],\"unlocked_chests\":[]},\"settings\":{\"enable_cloud\":true,\"music\":0.3,\"sound\":0.4}}");
		// The data path is kept across the engine reset so that the written save file is found on
		// the next start.
		var path = Application.persistentDataPath;
		Engine.Reset();
		Application.persistentDataPath = path;
		Scenes.AddMenus();
		var manager = Scenes.Start();
		var mesh = new GameObject("MeshCoins", typeof(TextMesh)).AddComponent<MeshCoinUpdater>();
		Assert.Equal("250", mesh.GetComponent<TextMesh>().text);
		// The old save lacks the tutorial and controls keys, so these values come from the
		// defaults. Its cloud setting signs the user in.
		Assert.True(manager.data.main.tutorial);
		Assert.Equal(4, manager.data.settings.controlsScale);
		Assert.True(Social.localUser.authenticated);
		GoHome();
		Assert.Equal("250", Coins());
		// The saved volumes reach the scene's sounds before any dialog opens.
		Assert.Equal((0.3f, 0.4f), (Menus.Playing(AudioType.Music).volume, Menus.Playing(AudioType.Sound).volume));
		Assert.Equal(new[] { "1", "2" }, Levels());

		// Showing the level list refreshes what Home shows.
		manager.data.main.coins = 7;
		// The data is changed behind the screen's back; only showing the levels dialog refreshes
		// the coins and the list.
		manager.data.main.levels.RemoveAt(1);
		var levelsDialog = DialogSystem.Instance.GetDialog<LevelsDialog>();
		var scroll = levelsDialog.GetComponent<ScrollRect>();
		scroll.content.anchoredPosition = new Vector2(0, 50);
		levelsDialog.Show();
		Assert.Equal("7", Coins());
		Assert.Equal(new[] { "1", "locked" }, Levels());
		// The list opens at its top once the show animation ends.
		Engine.Advance(0.3f);
		Assert.Equal(Vector3.one, levelsDialog.transform.localScale);
		// Once the 0.3 s show animation ends, the list scrolls back to its top and scrolling is
		// enabled.
		Assert.Equal(0, scroll.content.anchoredPosition.y);
		Assert.True(scroll.enabled);
	}

	[Fact]
	public void SceneLoaderLoadsTheMailedSceneAndMailIsClearedOnUnload()
	{
		World.Start();
		GameObject built = null;
		Engine.AddScene("L1", () => built = new GameObject("Level"));
		GoHome();
		var items = Object.FindObjectsOfType<LevelItem>();
		// A locked item's click stays on Home. An open one goes to the loader with the target
		// scene mailed.
		items.Single(i => !i.isEnable).OnLevelItemClicked();
		Engine.Frame();
		Assert.Equal("Home", SceneManager.GetActiveScene().name);

		items.Single(i => i.isEnable).OnLevelItemClicked();
		Engine.Frame();
		Assert.Equal("SceneLoader", SceneManager.GetActiveScene().name);
		Assert.True(Mail.HasPackage("LoadingScene"));
		var slider = Object.FindObjectOfType<Slider>();
		var seen = new System.Collections.Generic.List<float>();
		while (SceneManager.GetActiveScene().name == "SceneLoader")
		{
			Engine.Frame();
			// The loader's slider goes null once its scene unloads, so only live values are
			// collected.
			if (slider != null) seen.Add(slider.value);
		}
		Assert.Equal("L1", SceneManager.GetActiveScene().name);
		Assert.True(built != null);
		Assert.Contains(seen, v => v > 0 && v < 1);
		Assert.False(Mail.HasPackage("SceneLoader", "LoadingScene"));
		// The mail is cleared on unload, so a read returns the given default.
		Assert.Equal("Home", Mail.GetPackage("SceneLoader", "LoadingScene", "Home"));
	}

	[Fact]
	public void MailOfAnotherTypeThrows()
	{
		World.Start();
		Mail.AddPackage("Home", "Coins", "many");
		// A package stored as a string and read as an int throws an InvalidCastException.
		Assert.Throws<System.InvalidCastException>(() => Mail.GetPackage("Home", "Coins", 0));
	}
}
