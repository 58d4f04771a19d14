/*
 * Counts coins, deaths and enemies killed from Messenger events and records when the level
 * started. When the level ends it hands these to the PostLevel scene through Mail packages, adds
 * the totals to saved data, saves and loads that scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour
{
	private int coins;
	private int deaths;
	private int enemies;
	private DateTime startTime;
	int levelNumber = -1;

    private void Awake()
    {
		Messenger.RegisterAll(this);
	}

	void Start ()
	{
		levelNumber = GameManager.Instance.GetLevelIndex(GameManager.Instance.currentLevelId);
		Toast.Show(Singleton<LocalizationService>.Instance.GetTextByKey("text_level") + " " + levelNumber);
		startTime = DateTime.Now;
	}

	[Messenger.Handler(Events.OnPlayerDied)]
	private void OnPlayerDied()
	{
		deaths++;
	}
	
	[Messenger.Handler(Events.OnLevelEnded)]
	private void OnLevelEnded()
	{
		MyAnalytics.CustomEvent(MyAnalytics.ProgressLevelCompleted, new Dictionary<string, object>
        {
            { "level_id", GameManager.Instance.currentLevelId }
        });
		Mail.AddPackage("PostLevel", "Coins", coins);
		Mail.AddPackage("PostLevel", "Deaths", deaths);
		// Time is sent as a TimeSpan of wall-clock time since Start, not game time.
		Mail.AddPackage("PostLevel", "Time", DateTime.Now - startTime);
		Mail.AddPackage("PostLevel", "Enemies", enemies);
		GameManager.Instance.OpenNextLevel();

		GameManager.Data.AddDeaths(deaths);
		GameManager.Data.AddCoins(coins);
		GameManager.Instance.Save();
		// Both branches load PostLevel. The End flag tells that scene whether a next level exists,
		// and currentLevelId is advanced only when one does.
		var nextLevel = GameManager.Instance.GetNextLevel();
        if (nextLevel != null)
        {
            GameManager.Instance.currentLevelId = nextLevel.id;
            Mail.AddPackage("PostLevel", "End", false);
            SceneManager.LoadScene("PostLevel");
        }
		else
        {
            Mail.AddPackage("PostLevel", "End", true);
			SceneManager.LoadScene("PostLevel");
		}
    }

	[Messenger.Handler(Events.OnCoinCollected)]
	private void OnCoinCollected()
	{
		coins++;
		// Tells the UI to refresh so the new coin count can be shown.
		Messenger.Invoke(Events.OnUIUpdated);
	}

	[Messenger.Handler(Events.OnEnemyDied)]
	public void OnEnemyDied()
	{
		enemies++;
	}
}
