/*
 * Owns the live save object and the configured level and skin lists, and ties the save to disk and
 * cloud storage. Awake loads the save, pushes the volume settings into the sound manager and
 * starts the cloud services, signing in when cloud is enabled. It then stamps saveTime so playtime
 * counts from startup. Unlock methods check an id against the configured lists before adding it to
 * the save, and Save folds elapsed playtime in before writing. Loading from the cloud replaces the
 * whole data object with the downloaded one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GooglePlayGames.BasicApi.SavedGame;
using Newtonsoft.Json;
using UnityEngine;

public class GameManager : ISSingleton<GameManager>
{
	public Data data;

	public List<LevelViewData> levels;

	public List<SkinViewData> skins;

	public int currentLevelId;

	const string dataPath = "data.bin";

	public static Data Data
	{
		get { return Instance.data; }
	}

	public void Awake()
	{
		Load();
		Singleton<SoundManager>.Instance.globalMusicVolume = Data.settings.music;
		Singleton<SoundManager>.Instance.globalSoundsVolume = Data.settings.sound;
		MyCloud.InitServices();
		
		if (Data.settings.enableCloud)
		{
			MyCloud.SignIn(success => { });
		}
		
		// Set after Load so the time before this session is not added on the next
		// UpdateTotalPlaytime.
		data.saveTime = DateTime.Now;
	}

	[ContextMenu("Save")]
	public void Save()
	{
		Data.UpdateTotalPlaytime();
		var json = JsonConvert.SerializeObject(data);
		SaveUtils.SaveJSON(dataPath, json);
	}

	[ContextMenu("Load")]
	public void Load()
	{
		// The current data is serialized and passed to LoadJSON with the path; the string LoadJSON
		// returns is what gets deserialized into data.
		var json = JsonConvert.SerializeObject(data);
		var saveData = SaveUtils.LoadJSON(dataPath, json);
		data = JsonConvert.DeserializeObject<Data>(saveData);
	}

	public void LoadFromCloud(string filename, Action<bool> callback)
	{
		if (!MyCloud.authenticated)
			return;

		MyCloud.Load(filename, (success, loadingData) =>
		{
			if (success)
			{
				var json = Encoding.UTF8.GetString(loadingData);
				data = JsonConvert.DeserializeObject<Data>(json);
			}

			callback(success);
		});
	}
	
	
	public void SaveToCloud(string filename, byte[] pngData, Action<bool> callback)
	{
		if (!MyCloud.authenticated)
			return;

		// Writes locally first, which also brings totalPlaytime up to date before it is sent as
		// cloud metadata.
		Save();

		var json = JsonConvert.SerializeObject(data);
		var bytes = Encoding.UTF8.GetBytes(json);

		MyCloud.Save(filename, bytes, pngData, "Saved game at " + DateTime.Now, Data.statistic.totalPlaytime,
			success =>
			{
				if (success)
				{
					data.cloudSaveTime = DateTime.Now;
					// Saves again so the new cloudSaveTime is also written to disk.
					Save();
					callback(success);
				}
			});
	}

	[ContextMenu("Delete")]
	public void Delete()
	{
		SaveUtils.Delete(dataPath);
	}

	/// <summary>
	/// Returns false for an id missing from the configured skins or already unlocked; returns true
	/// only when a new entry is added.
	/// </summary>
	public bool OpenSkin(int skinId)
	{
		var viewData = FindSkinViewDataById(skinId);
		if (viewData == null)
			return false;

		var data = this.data.FindSkinDataById(skinId);
		if (data != null)
			return false;

		this.data.main.skins.Add(new SkinData
		{
			id = skinId
		});

		return true;
	}

	public bool OpenLevel(int levelId)
	{
		print("Открытие уровня" + levelId);
		var viewData = FindLevelViewDataById(levelId);
		if (viewData == null)
			return false;

		var data = this.data.FindLevelDataById(levelId);
		if (data != null)
			return false;

		print("Уровень уникален. Открываю!");
		this.data.main.levels.Add(new LevelData
		{
			id = levelId
		});

		print("Уровень открыт!");

		return true;
	}

	public bool OpenNextLevel()
	{
		// i is incremented before the match check, so at the match it already points at the next
		// entry. With ids [1,2,3] and current 2, level 3 is opened; with current 3, i equals Count
		// and the method returns false.
		var i = 0;
		foreach (var level in levels)
		{
			i++;
			if (level.id != currentLevelId)
				continue;

			if (i >= levels.Count)
				return false;

			return OpenLevel(levels[i].id);
		}

		return false;
	}

	public bool OpenChest(int chestId)
	{
		if (data.IsChestWasOpened(chestId))
			return false;

		data.main.chests.Add(chestId);
		return true;
	}

	public SkinViewData[] GetAvalibleSkins()
	{
		// Offers only skins that are visible, not premium and not yet unlocked; an empty result
		// becomes null, so callers test for null rather than length.
		var array = skins.Where(x => x.hidden == false && x.premium == false && data.FindSkinDataById(x.id) == null)
			.ToArray();
		return array.Length > 0 ? array : null;
	}

	public LevelViewData FindLevelViewDataById(int levelId)
	{
		foreach (var level in levels)
		{
			if (level.id != levelId)
				continue;
			return level;
		}

		return null;
	}

	public SkinViewData FindSkinViewDataById(int skinId)
	{
		foreach (var skin in skins)
		{
			if (skin.id != skinId)
				continue;
			return skin;
		}

		return null;
	}

	public SkinViewData FindSkinViewDataByPurchaseId(string purchaseId)
	{
		foreach (var skin in skins)
		{
			if (!string.Equals(skin.parchaseId, purchaseId, StringComparison.OrdinalIgnoreCase))
				continue;
			return skin;
		}

		return null;
	}

	public int GetLevelIndex(int id)
	{
		// Returns a 1-based position: for ids [4,7,9], id 7 gives 2; returns -1 when the id is
		// absent.
		int i = 0;
		foreach (var level in levels)
		{
			i++;
			if (level.id != id)
				continue;
			return i;
		}

		return -1;
	}

	public LevelViewData GetNextLevel()
	{
		var i = 0;
		var currentLevel = FindLevelViewDataById(currentLevelId);
		foreach (var level in levels)
		{
			i++;
			// Compares references to the configured entry; when currentLevelId matches nothing,
			// currentLevel is null, no entry equals it and the method returns null.
			if (currentLevel != level)
				continue;

			if (i >= levels.Count)
				return null;

			return levels[i];
		}

		return null;
	}
}
