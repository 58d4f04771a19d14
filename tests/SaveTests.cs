/*
 * Saving covers both the game data's JSON file and the generic binary save of any serializable
 * object. The progress rules tested here are level order, opening levels, skins and chests, and
 * spending coins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Saves.</summary>
public class SaveTests
{
	/// <summary>
	/// The save time is set five minutes back, so the first save adds about five minutes of
	/// playtime. An immediate second save adds almost none. Loading restores the 30 coins, which
	/// AddCoins also counted into the total. Deleting twice does not throw, and a Load with no file
	/// keeps the in-memory 9 coins.
	/// </summary>
	[Fact]
	public void GameDataRoundTripsAsJsonAndPlaytimeAccumulates()
	{
		var manager = World.Start();
		var file = Path.Combine(Application.persistentDataPath, "data.bin");
		Assert.False(File.Exists(file));
		manager.data.AddCoins(30);
		manager.data.saveTime = DateTime.Now - TimeSpan.FromMinutes(5);
		manager.Save();
		Assert.Contains("\"coins\":30", File.ReadAllText(file));
		Assert.InRange(manager.data.statistic.totalPlaytime.TotalMinutes, 4.9, 5.1);
		manager.Save();
		Assert.InRange(manager.data.statistic.totalPlaytime.TotalMinutes, 4.9, 5.1);

		manager.data.main.coins = 0;
		manager.Load();
		Assert.Equal((30, 30), (manager.data.main.coins, manager.data.statistic.totalCoins));
		manager.Delete();
		manager.Delete();
		Assert.False(File.Exists(file));
		manager.data.main.coins = 9;
		manager.Load();
		Assert.Equal(9, manager.data.main.coins);
	}

	/// <summary>
	/// A missing file returns the given default. A saved list comes back equal. Reading it as a
	/// string throws an InvalidCastException.
	/// </summary>
	[Fact]
	public void AnySerializableObjectRoundTripsInBinary()
	{
		World.Reset();
		Assert.Equal("none", SaveUtils.Load("list.bin", "none"));
		SaveUtils.Save("list.bin", new List<int> { 1, 2 });
		Assert.Equal(new List<int> { 1, 2 }, SaveUtils.Load<List<int>>("list.bin", null));
		Assert.ThrowsAny<InvalidCastException>(() => SaveUtils.Load("list.bin", "text"));
	}

	[Fact]
	public void ProgressRules()
	{
		// With the current level at 2, the next level is 3. It opens once and then reports false
		// as already open. At level 3 there is no next level, and an unknown id has index -1.
		var manager = World.Start(3);
		manager.currentLevelId = 2;
		Assert.Equal(2, manager.GetLevelIndex(2));
		Assert.Equal(3, manager.GetNextLevel().id);
		Assert.True(manager.OpenNextLevel());
		Assert.False(manager.OpenNextLevel());
		manager.currentLevelId = 3;
		Assert.Null(manager.GetNextLevel());
		Assert.False(manager.OpenNextLevel());
		Assert.Equal(-1, manager.GetLevelIndex(9));

		Assert.False(manager.OpenSkin(1));
		Assert.False(manager.OpenSkin(9));
		Assert.Null(manager.GetAvalibleSkins());
		Assert.True(manager.OpenChest(4));
		Assert.False(manager.OpenChest(4));
		// TryBuy fails with too few coins. With exactly 5 coins, buying for 5 succeeds and leaves
		// 0.
		Assert.False(manager.data.TryBuy(1));
		manager.data.main.coins = 5;
		Assert.True(manager.data.TryBuy(5));
		Assert.Equal(0, manager.data.main.coins);
	}
}
