// Story levels: entering a level, running through it, death and respawn, results, tutorial.
using System.Collections.Generic;
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// An empty input module that the death test attaches to the event system, so it can check that
	/// the same module is still the current one after the player respawns.
	/// </summary>
	class InputModule : BaseInputModule { }

	/// <summary>
	/// Solid boxes go on the "Ground" layer and triggers on "Default". The position is the
	/// collider's centre, so Box("Floor", 0, -0.5f, 40, 1) spans x -20 to 20 with its top face at y
	/// = 0.
	/// </summary>
	static GameObject Box(string name, float x, float y, float w, float h, bool trigger = false)
	{
		var go = new GameObject(name, typeof(BoxCollider2D));
		go.layer = LayerMask.NameToLayer(trigger ? "Default" : "Ground");
		go.transform.position = new Vector3(x, y);
		var box = go.GetComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.isTrigger = trigger;
		return go;
	}

	/// <summary>
	/// A level: effects, camera, event system, a floor with a tall wall on the left, a spike at
	/// x = -2, the spawn at x = 0, a coin at 3 and the exit at 6; run by LevelManager and
	/// Respawner, or by the tutorial's manager with its first-run panel.
	/// </summary>
	static void Level(bool tutorial = false)
	{
		// The floor's top is at y = 0, so the spawn at y 0.5, the coin and the exit all sit just
		// above it.
		Scenes.LevelBasics();
		new GameObject("Events", typeof(EventSystem)).AddComponent<EventSystemUpdater>();
		Box("Floor", 0, -0.5f, 40, 1);
		// The wall covers x -6 to -5 and y 0 to 8. Its right face at x -5 is what the player
		// slides down in the wall-jump test.
		Box("Wall", -5.5f, 4, 1, 8);
		Box("Coin", 3, 0.5f, 0.5f, 0.5f, true).AddComponent<Coin>();
		Box("Exit", 6, 0.5f, 1, 1, true).AddComponent<Exit>();
		// The spike spans x -2.25 to -1.75. A player holding left from the spawn at x 0 reaches it
		// within about 0.4 s, unless it jumps first.
		var spike = Box("Spike", -2, 0.25f, 0.5f, 0.5f, true).AddComponent<DamageDealer>();
		// The inner call's result feeds the outer call, so the spike gets 1 damage and is set to
		// hurt on trigger enter.
		Engine.Set(Engine.Set(spike, "damage", 1), "onTriggerEnter2D", true);
		new GameObject("Spawn") { tag = "Respawn" }.transform.position = new Vector3(0, 0.5f);
		// Story levels stop here, so only the tutorial builds the tutorial manager, its music
		// source and the panel.
		if (!tutorial)
		{
			new GameObject("Level", typeof(LevelManager), typeof(Respawner));
			return;
		}
		new GameObject("Tutorial").AddComponent<TutorialManager>().music = new GameObject("Music").AddComponent<AudioSource>();
		// The panel is activated only after its continue button is assigned, so its startup code
		// sees the field already set.
		var panel = Scenes.Inactive("Panel").AddComponent<Tutorial>();
		panel.continueButton = Scenes.Inactive("Continue", panel.transform);
		panel.gameObject.SetActive(true);
	}

	/// <summary>
	/// "L1" and "L2" build the same layout, so continuing from the first level's results lands in a
	/// playable second level.
	/// </summary>
	static GameManager Start()
	{
		var manager = World.Start();
		Engine.AddScene("L1", () => Level());
		Engine.AddScene("L2", () => Level());
		Engine.AddScene("Tutorial", () => Level(true));
		return manager;
	}

	/// <summary>
	/// The level id is set before the load so that the run and its results count as level 1. The
	/// 0.5 s advance lets the scene start and the player appear before the test reads it.
	/// </summary>
	static GameManager InLevel()
	{
		var manager = Start();
		manager.currentLevelId = 1;
		World.Load("L1");
		Engine.Advance(0.5f);
		return manager;
	}

	/// <summary>
	/// The button is held for exactly one frame and then released, so each call counts as a fresh
	/// press rather than a held one.
	/// </summary>
	static void Press(string button)
	{
		CnInputManager.SetButton(button, true);
		Engine.Frame();
		CnInputManager.SetButton(button, false);
	}

	static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
	static string Scene => SceneManager.GetActiveScene().name;

	/// <summary>
	/// The in-memory data is overwritten with defaults before loading, so the returned values can
	/// only come from what was written to disk.
	/// </summary>
	static Data Saved(GameManager manager)
	{
		manager.data = Scenes.DefaultData();
		manager.Load();
		return manager.data;
	}

	/// <summary>
	/// Holding right from x 0 for 1.3 s carries the player past the coin at x 3 and into the exit
	/// at x 6. That gives results of one coin, no deaths and not the end, a save with level 2 open,
	/// and a completion analytics event for level 1.
	/// </summary>
	[Fact]
	public void LevelPlayedFromItsButtonToTheExit()
	{
		var manager = Start();
		World.Load(Constants.Scenes.sceneLoader);
		Engine.Advance(1);
		Object.FindObjectsOfType<LevelItem>().First(i => i.levelViewData.id == 1).OnLevelItemClicked();
		Engine.Advance(1);
		Assert.Equal("L1", Scene);
		Assert.Equal("Level 1", Toast.Instance.toastText.text);
		Assert.Equal(new Vector3(0, 0.5f), Find<Player>().transform.position);
		CnInputManager.SetAxis("Horizontal", 1);
		// After 0.8 s of running, the camera has followed the player past x 1.
		Engine.Advance(0.8f);
		Assert.True(Find<CameraFollow>().transform.position.x > 1);
		Engine.Advance(0.5f);
		Assert.Equal("PostLevel", Scene);
		var results = Find<PostLevelManager>();
		Assert.Equal((1, 0, false), (results.coins, results.deaths, results.end));
		var saved = Saved(manager);
		Assert.NotNull(saved.FindLevelDataById(2));
		Assert.Equal(1, saved.main.coins);
		Assert.Contains(UnityEngine.Analytics.Analytics.events, e => e.name == "Progress/LevelCompleted" && (int)e.data["level_id"] == 1);
	}

	/// <summary>
	/// Holding left, the player runs, jumps, double-jumps over the spike, meets the wall and
	/// slides. A fourth press on the wall gives a wall jump that faces right and moves right.
	/// </summary>
	[Fact]
	public void StatesHeardForRunJumpsAndWallSlide()
	{
		InLevel();
		var player = Find<Player>();
		var heard = new List<PlayerState>();
		var source = player.GetComponent<AudioSource>();
		var slide = player.GetComponent<PlayerSounds>().slide = new AudioClip();
		var slidePlayed = false;
		player.onStateChanged += (last, next) =>
		{
			heard.Add(next);
			// This records whether the slide clip was already playing at the moment the Sliding
			// state was entered.
			slidePlayed |= next == PlayerState.Sliding && source.isPlaying && source.clip == slide;
		};
		CnInputManager.SetAxis("Horizontal", -1);
		Engine.Advance(0.1f);
		Press("Jump");
		Engine.Advance(0.3f);
		Press("Jump");
		Engine.Advance(0.2f);
		// A third press in the air, off the wall, has no jump left.
		Press("Jump");
		Engine.Advance(1);
		// Over 0.5 s of sliding the player drops between 1 and 1.2 units, which is about 2 to 2.4
		// units per second down the wall.
		var y = player.transform.position.y;
		Engine.Advance(0.5f);
		Assert.InRange(y - player.transform.position.y, 1, 1.2f);
		Press("Jump");
		Engine.Advance(0.1f);
		Assert.Equal(new[] { PlayerState.Running, PlayerState.Jumping, PlayerState.SecondJumping, PlayerState.Sliding, PlayerState.WallJumping }, heard);
		Assert.True(player.transform.localScale.x > 0 && player.GetComponent<Rigidbody2D>().velocity.x > 0);
		// Three one-shots are expected: the first jump, the second jump and the wall jump. The
		// refused third press adds none.
		Assert.Equal(3, source.oneShots);
		Assert.True(slidePlayed && !source.isPlaying);
	}

	/// <summary>
	/// Holding left for 0.4 s walks into the spike, which destroys the player, counts one death and
	/// starts the blood effects. A jump press 0.5 s later, and then a held axis, do not bring the
	/// player back.
	/// </summary>
	[Fact]
	public void DeathCountedAndFreshPressRespawns()
	{
		InLevel();
		var level = Find<LevelManager>();
		CnInputManager.SetAxis("Horizontal", -1);
		Engine.Advance(0.4f);
		Assert.Null(Find<Player>());
		Assert.Equal(1, Engine.Get(level, "deaths"));
		var effects = SceneEffects.sceneInstance;
		Assert.True(((ParticleSystem)Engine.Get(effects, "bloodParticle")).isPlaying);
		Assert.True(((AudioSource)Engine.Get(effects, "bloodSource")).isPlaying);
		// Too soon, then a held axis: no respawn.
		Press("Jump");
		Engine.Advance(0.5f);
		Assert.Null(Find<Player>());
		var events = Find<EventSystem>();
		// The module is added before the respawn so that the last assert can show the respawn
		// leaves it as the event system's current module.
		var module = events.gameObject.AddComponent<InputModule>();
		// Releasing the axis for one frame and then pushing it again makes a fresh press, and that
		// press respawns the player in the same frame.
		CnInputManager.SetAxis("Horizontal", 0);
		Engine.Frame();
		CnInputManager.SetAxis("Horizontal", 1);
		Engine.Frame();
		var player = Find<Player>();
		Assert.NotNull(player);
		// The camera is retargeted to the new player object.
		Assert.Same(player.transform, CameraFollow.sceneInstance.target);
		Assert.Same(module, events.currentInputModule);
	}

	/// <summary>
	/// At 2 health, one hit leaves 1 and the player alive. Two hits in the same frame then kill it
	/// once: the death count stays at 1.
	/// </summary>
	[Fact]
	public void DamageKillsOnlyAtZeroAndADeadBodyDiesOnce()
	{
		InLevel();
		// Blood is turned off before the kill, so the no-blood particle plays instead of the blood
		// particle.
		GameManager.Data.settings.blood = false;
		var player = Find<Player>();
		Engine.Set(player, "health", 2);
		var spike = Find<DamageDealer>();
		spike.ApplyDamage(player.GetComponent<Rigidbody2D>());
		Engine.Frame();
		Assert.Equal(1, player.Health);
		Assert.NotNull(Find<Player>());
		spike.ApplyDamage(player.GetComponent<Rigidbody2D>());
		spike.ApplyDamage(player.GetComponent<Rigidbody2D>());
		Engine.Frame();
		Assert.Null(Find<Player>());
		Assert.Equal(1, Engine.Get(Find<LevelManager>(), "deaths"));
		var effects = SceneEffects.sceneInstance;
		Assert.False(((ParticleSystem)Engine.Get(effects, "bloodParticle")).isPlaying);
		Assert.True(((ParticleSystem)Engine.Get(effects, "noBloodParticle")).isPlaying);
	}

	/// <summary>
	/// The camera starts on the spawn at (0, 0.5). After Shake it is off that point the next frame,
	/// and within 0.4 s it is back exactly.
	/// </summary>
	[Fact]
	public void CameraShakeDiesAway()
	{
		InLevel();
		var camera = CameraFollow.sceneInstance.transform;
		Assert.Equal(new Vector3(0, 0.5f), camera.position);
		CameraFollow.sceneInstance.Shake(0.75f);
		Engine.Frame();
		Assert.NotEqual(new Vector3(0, 0.5f), camera.position);
		Engine.Advance(0.4f);
		Assert.Equal(new Vector3(0, 0.5f), camera.position);
	}

	/// <summary>
	/// The messages stand in for a run with two coins, one enemy kill and one death, followed by
	/// the level's end. Results count up over time, so the coin text is not yet "2" at 1.5 s but
	/// shows its final value by 3 s.
	/// </summary>
	[Fact]
	public void ResultsCountUpAndContinueToTheNextLevelThenHome()
	{
		var manager = InLevel();
		Messenger.Invoke(Events.OnCoinCollected);
		Messenger.Invoke(Events.OnCoinCollected);
		Messenger.Invoke(Events.OnEnemyDied);
		Messenger.Invoke(Events.OnPlayerDied);
		Messenger.Invoke(Events.OnLevelEnded);
		Engine.Frame();
		Assert.Equal("PostLevel", Scene);
		var results = Find<PostLevelManager>();
		Engine.Advance(1.5f);
		var coinText = (Text)Engine.Get(results, "coinText");
		Assert.NotEqual("2", coinText.text);
		Engine.Advance(1.5f);
		Assert.Equal(("2", "1", "1"), (coinText.text, ((Text)Engine.Get(results, "deathsText")).text, ((Text)Engine.Get(results, "enemiesText")).text));
		Assert.Matches(@"^\d\d:\d\d:\d\d$", ((Text)Engine.Get(results, "timeText")).text);
		// The lift sits at (0, 5) on the results screen, and the player input inside it is
		// disabled.
		var lift = (Transform)Engine.Get(results, "lift");
		Assert.Equal(new Vector3(0, 5), lift.position);
		Assert.False(lift.GetComponentInChildren<PlayerInput>().enabled);
		// Continue loads L2 within 3 s and advances the current level id to 2. Ending L2 then
		// shows results with end set, where Continue goes Home instead.
		results.OnContinueClicked();
		Engine.Advance(3);
		Assert.Equal("L2", Scene);
		Assert.Equal(2, manager.currentLevelId);
		Messenger.Invoke(Events.OnLevelEnded);
		Engine.Advance(1);
		Assert.True(Find<PostLevelManager>().end);
		Find<PostLevelManager>().OnContinueClicked();
		Engine.Advance(3);
		Assert.Equal("Home", Scene);
	}

	/// <summary>
	/// The mailed packages make the results screen come from a generated level. Continue then goes
	/// to "Generator", not Home, even with End set, and forwards LevelNumber 4. After Home is
	/// clicked the scene is still PostLevel at 1.9 s and becomes Home by 2.9 s.
	/// </summary>
	[Fact]
	public void ContinueAfterAGeneratedLevelAndHome()
	{
		Start();
		Engine.AddScene("Generator", () => { });
		Mail.AddPackage("PostLevel", "Generator", true);
		Mail.AddPackage("PostLevel", "End", true);
		Mail.AddPackage("PostLevel", "LevelNumber", 4);
		World.Load("PostLevel");
		Find<PostLevelManager>().OnContinueClicked();
		Engine.Advance(3);
		Assert.Equal(("Generator", 4), (Scene, Mail.GetPackage("LevelNumber", -1)));
		World.Load("PostLevel");
		Find<PostLevelManager>().OnHomeClicked();
		Engine.Advance(1.9f);
		Assert.Equal("PostLevel", Scene);
		Engine.Advance(1);
		Assert.Equal("Home", Scene);
	}

	/// <summary>
	/// The tutorial's continue button appears between 4.9 and 5.1 s. Clicking it hides the panel
	/// and saves the tutorial as done, so reloading the tutorial shows no panel.
	/// </summary>
	[Fact]
	public void TutorialPanelAndLevel()
	{
		var manager = Start();
		World.Load("Tutorial");
		Engine.Frame();
		var panel = Find<Tutorial>();
		Assert.Equal(new Vector3(0, 0.5f), Find<Player>().transform.position);
		Engine.Advance(4.9f);
		Assert.False(panel.continueButton.activeSelf);
		Engine.Advance(0.2f);
		Assert.True(panel.continueButton.activeSelf);
		panel.OnContinueClicked();
		Assert.False(panel.gameObject.activeSelf);
		Assert.True(Saved(manager).main.tutorial);
		// The player dies on the spike, rests 0.5 s with the axis released, then respawns on a
		// fresh right press and runs to the exit. The tutorial's exit leads Home rather than to
		// results and still saves the coin.
		CnInputManager.SetAxis("Horizontal", -1);
		Engine.Advance(0.4f);
		Assert.Null(Find<Player>());
		CnInputManager.SetAxis("Horizontal", 0);
		Engine.Advance(0.5f);
		CnInputManager.SetAxis("Horizontal", 1);
		Engine.Advance(1.4f);
		Engine.Advance(1);
		Assert.Equal("Home", Scene);
		Assert.Equal(1, Saved(manager).main.coins);
		World.Load("Tutorial");
		Engine.Frame();
		Assert.Null(Find<Tutorial>());
	}
}
