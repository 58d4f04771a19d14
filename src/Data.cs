/*
 * Holds the player's saved state as one JSON-serialized object. Progress, settings and statistics
 * sit in nested structs, and a few helpers search or change them. Because main and statistic are
 * struct fields, the helpers change them in place through this object; a copy taken into a local
 * variable would not write back. The unlock lists are scanned linearly and must be non-null before
 * any lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

[Serializable]
public class Data
{
	[Serializable]
	public struct Main
	{
		[JsonProperty("coins")]
		public int coins;

		[JsonProperty("current_skin")]
		public int skinId;

		/// <summary>
		/// With Populate, a save that lacks the tutorial key deserializes with tutorial set to
		/// true, so the tutorial still shows.
		/// </summary>
		[DefaultValue(true)]
		[JsonProperty("tutorial", DefaultValueHandling = DefaultValueHandling.Populate)]
		public bool tutorial;

		[JsonProperty("unlocked_levels")]
		public List<LevelData> levels;

		[JsonProperty("unlocked_skins")]
		public List<SkinData> skins;

		[JsonProperty("unlocked_chests")]
		public List<int> chests;
	}

	[Serializable]
	public struct Settings
	{
		[JsonProperty("sound")]
		public float sound;

		[JsonProperty("music")]
		public float music;

		/// <summary>
		/// Same Populate rule: a save without controls_scale deserializes with 4.
		/// </summary>
		[DefaultValue(4)]
		[JsonProperty("controls_scale", DefaultValueHandling = DefaultValueHandling.Populate)]
		public float controlsScale;

		[JsonProperty("enable_blood")]
		public bool blood;

		[JsonProperty("enable_effects")]
		public bool distortion;

		[JsonProperty("enable_cloud")]
		public bool enableCloud;

		[JsonProperty("enable_skin_effects")]
		public bool skinEffects;
	}

	[Serializable]
	public struct Statistic
	{
		[JsonProperty("total_coins")]
		public int totalCoins;

		[JsonProperty("total_deaths")]
		public int totalDeaths;

		[JsonProperty("total_playtime")]
		public TimeSpan totalPlaytime;

		[JsonProperty("generator_completed")]
		public int levels;
	}

	[JsonProperty("main")]
	public Main main;

	[JsonProperty("save_time")]
	public DateTime saveTime;


	[JsonProperty("cloud_save_time")]
	public DateTime cloudSaveTime;

	[JsonProperty("settings")]
	public Settings settings;

	[JsonProperty("statistic")]
	public Statistic statistic;

	public LevelData FindLevelDataById(int levelId)
	{
		foreach (var level in main.levels)
		{
			// Each lookup returns the first entry whose id matches, or null when none does; the
			// skin lookup below works the same way.
			if (level.id != levelId)
				continue;
			return level;
		}

		return null;
	}

	public SkinData FindSkinDataById(int skinId)
	{
		foreach (var skin in main.skins)
		{
			if (skin.id != skinId)
				continue;
			return skin;
		}

		return null;
	}

	public bool IsChestWasOpened(int chestId)
	{
		foreach (var chest in main.chests)
		{
			if (chest != chestId)
				continue;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Example: with 100 coins, a price of 30 leaves 70 and returns true; a price of 120 returns
	/// false and leaves the coins untouched.
	/// </summary>
	public bool TryBuy(int price)
	{
		if (main.coins < price)
			return false;

		main.coins -= price;
		return true;
	}

	/// <summary>
	/// Adds to both the spendable balance and the lifetime total, so spending through TryBuy never
	/// lowers totalCoins.
	/// </summary>
	public void AddCoins(int value)
	{
		main.coins += value;

		statistic.totalCoins += value;
	}

	/// <summary>
	/// Adds the time since saveTime and then moves saveTime to now, so each interval counts once.
	/// With saveTime at 10:00, a call at 10:05 adds five minutes, and a second call at 10:07 adds
	/// two more.
	/// </summary>
	public void UpdateTotalPlaytime()
	{
		var now = DateTime.Now;
		statistic.totalPlaytime += now - saveTime;
		saveTime = now;
	}

	public void AddDeaths(int value)
	{
		statistic.totalDeaths += value;
	}

	public void IncrementGeneratorLevels()
	{
		statistic.levels++;
	}
}
