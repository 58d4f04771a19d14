/*
 * Runs the tutorial scene: applies saved volumes, spawns the selected skin's player at the
 * entrance and points the camera at it, and after a death waits half a second before new input
 * respawns the player. Collected coins are counted locally and granted, with the next level
 * opened, when the level ends and the game returns home.
 */
using System;
using UnityEngine;
using CnControls;

public class TutorialManager : MonoBehaviour
{
	public GameObject entrance;

	public GameObject exit;

	private bool dead;

	private bool canRespawn;

	private int coins;

	public AudioSource music;

	/// <summary>
	/// Starting at true, an axis already held when respawn first becomes allowed is ignored until
	/// released.
	/// </summary>
	private bool horizontalDown = true;
	private bool verticalDown = true;

	private void Awake()
	{
		Messenger.RegisterAll(this);
	}

	private void Start()
	{
		Singleton<SoundManager>.Instance.globalMusicVolume = GameManager.Data.settings.music;
		Singleton<SoundManager>.Instance.globalSoundsVolume = GameManager.Data.settings.sound;
		Singleton<SoundManager>.Instance.RegisterAudio(music, AudioType.Music);
		// Tagged scene objects override the inspector references when present; otherwise the
		// assigned ones are kept.
		GameObject entranceObject = GameObject.FindGameObjectWithTag("Respawn");
		if (entranceObject != null)
		{
			this.entrance = entranceObject;
		}
		GameObject exitObject = GameObject.FindGameObjectWithTag("Finish");
		if (exitObject != null)
		{
			this.exit = exitObject;
		}
		// The camera snaps to the entrance before the first spawn.
		CameraFollow.sceneInstance.SetPosition(this.entrance.transform.position);
		this.OnPlayerRespawned();
	}

	private void Update()
	{
		if (!this.canRespawn)
		{
			return;
		}
		// A respawn needs the axis to go from zero to nonzero across frames where respawn is
		// allowed, so holding a direction does not repeat it.
		if (CnInputManager.GetAxisRaw("Horizontal") != 0f)
		{
			if (!this.horizontalDown)
			{
				this.horizontalDown = true;
				this.OnPlayerRespawned();
				// Returning stops the later checks in this frame from respawning a second player.
				return;
			}
		}
		else
		{
			this.horizontalDown = false;
		}
		if (CnInputManager.GetAxisRaw("Vertical") != 0f)
		{
			if (!this.verticalDown)
			{
				this.verticalDown = true;
				this.OnPlayerRespawned();
				return;
			}
		}
		else
		{
			this.verticalDown = false;
		}
		if (CnInputManager.GetButtonDown("Jump"))
		{
			this.OnPlayerRespawned();
		}
		else if (CnInputManager.GetButtonDown("Hands"))
		{
			this.OnPlayerRespawned();
		}
	}

	private void AllowRespawn()
	{
		this.canRespawn = true;
	}

	[Messenger.Handler(Events.OnPlayerDied, false)]
	private void OnPlayerDied()
	{
		this.dead = true;
		// The half-second delay keeps input at the moment of death from respawning at once.
		base.Invoke("AllowRespawn", 0.5f);
	}

	[Messenger.Handler(Events.OnPlayerRespawned, false)]
	private void OnPlayerRespawned()
	{
		this.dead = false;
		this.canRespawn = false;
		// Each respawn instantiates a new player from the currently selected skin's prefab.
		GameObject player = Instantiate(ISSingleton<GameManager>.Instance.FindSkinViewDataById(GameManager.Data.main.skinId).prefab);
		player.transform.position = this.entrance.transform.position;
		CameraFollow.sceneInstance.SetTarget(player.transform);
	}

	[Messenger.Handler(Events.OnLevelEnded, false)]
	private void OnLevelEnded()
	{
		ISSingleton<GameManager>.Instance.OpenNextLevel();
		GameManager.Data.AddCoins(this.coins);
		ISSingleton<GameManager>.Instance.Save();
		Mail.AddPackage("SceneLoader", "LoadingScene", "Home");
		UnityEngine.SceneManagement.SceneManager.LoadScene("SceneLoader");
	}

	[Messenger.Handler(Events.OnCoinCollected, false)]
	private void OnCoinCollected()
	{
		// Coins stay local until OnLevelEnded adds them to saved data.
		this.coins++;
		Messenger.Invoke(Events.OnUIUpdated);
	}
}
