// The host's part that Unity's scene files and prefabs would do: what each scene holds, built from the
// game's classes on the engine stand-in, and the start that loads the first scene.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>A scene object with its components added inactive, so that fields can be set before Awake.</summary>
	public static GameObject Inactive(string name, Transform parent = null, params System.Type[] components)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
			go.transform.SetParent(parent, false);
		foreach (var type in components)
			go.AddComponent(type);
		return go;
	}

	public static T Ui<T>(string name, Transform parent) where T : Component
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.AddComponent<RectTransform>();
		return go.AddComponent<T>();
	}

	/// <summary>A prefab with a child, as an asset is: outside any scene.</summary>
	public static GameObject PrefabChild(GameObject prefab, string name)
	{
		var child = Engine.CreatePrefab(name);
		child.transform.SetParent(prefab.transform, false);
		return child;
	}

	/// <summary>A skin's player prefab: body, collider, input, forward rays, sounds and its skeleton.</summary>
	public static GameObject PlayerPrefab(string name)
	{
		var prefab = Engine.CreatePrefab(name, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(AudioSource));
		prefab.tag = "Player";
		prefab.layer = LayerMask.NameToLayer("Player");
		PrefabChild(prefab, "Skeleton").AddComponent<Spine.Unity.SkeletonAnimation>();
		prefab.AddComponent<PlayerInput>();
		// Ground and walls are on the Ground layer; the forward rays look for walls ahead.
		var ground = LayerMask.GetMask("Ground");
		var checker = PrefabChild(prefab, "Forward").AddComponent<ForwardChecker>();
		Engine.Set(checker, "offset", new Vector2(0.4f, 0));
		Engine.Set(checker, "rayLength", 0.2f);
		Engine.Set(checker, "verticalSeparation", 0.8f);
		Engine.Set(checker, "collisionMask", (LayerMask)ground);
		Engine.Set(checker, "queriesStartInColliders", true);
		var player = prefab.AddComponent<Player>();
		Engine.Set(player, "groundMask", (LayerMask)ground);
		Engine.Set(player, "forwardChecker", checker);
		Engine.Set(prefab.AddComponent<PlayerSounds>(), "soundSource", prefab.GetComponent<AudioSource>());
		PrefabChild(prefab, "Effect").AddComponent<SkinEffect>();
		return prefab;
	}

	public static SkinViewData Skin(int id, string name, string purchaseId, bool premium = false)
	{
		var preview = Engine.CreatePrefab(name + "Preview", typeof(RectTransform), typeof(Image));
		preview.AddComponent<SkinPreview>();
		return new SkinViewData { id = id, name = name, parchaseId = purchaseId, premium = premium, prefab = PlayerPrefab(name), preview = preview };
	}

	/// <summary>The data a first run starts with: level 1 and skin 1 unlocked.</summary>
	public static Data DefaultData()
	{
		return new Data
		{
			main = new Data.Main
			{
				skinId = 1,
				levels = new List<LevelData> { new LevelData { id = 1 } },
				skins = new List<SkinData> { new SkinData { id = 1 } },
				chests = new List<int>()
			},
			settings = new Data.Settings { music = 1, sound = 1, controlsScale = 4, blood = true }
		};
	}

	/// <summary>
	/// The start scene: the persistent GameManager with its level and skin lists, and DialogSystem with
	/// the Home dialogs and Toast. Returns the DialogSystem's object, where more dialogs may be added.
	/// </summary>
	public static GameManager Start(int levelCount = 2)
	{
		var manager = Inactive("GameManager").AddComponent<GameManager>();
		manager.data = DefaultData();
		manager.levels = new List<LevelViewData>();
		for (var id = 1; id <= levelCount; id++)
			manager.levels.Add(new LevelViewData { id = id });
		manager.skins = new List<SkinViewData> { Skin(1, "Runner", "skin_runner"), Skin(2, "Ninja", "skin_ninja", true) };
		manager.gameObject.SetActive(true);

		var system = Inactive("DialogSystem");
		system.AddComponent<DialogSystem>();
		var levelsDialog = Dialog<LevelsDialog>("LevelsDialog", system.transform);
		var scrollRect = levelsDialog.gameObject.AddComponent<ScrollRect>();
		scrollRect.content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
		scrollRect.content.SetParent(scrollRect.transform, false);
		Engine.Set(levelsDialog, "scrollRect", scrollRect);
		// The Toast finds itself; it is not listed in the dialogs that scene changes close.
		var toast = Inactive("Toast", system.transform, typeof(RectTransform), typeof(Toast)).GetComponent<Toast>();
		toast.toastText = Ui<Text>("Text", toast.transform);
		system.SetActive(true);
		// The first lookup keeps the dialogs across scene loads, as the start scene's UI does when it
		// looks its dialogs up.
		DialogSystem.Instance.GetDialog<LevelsDialog>();
		return manager;
	}

	/// <summary>A dialog under the DialogSystem, hidden until shown, and listed in its dialogs.</summary>
	public static T Dialog<T>(string name, Transform system) where T : Component
	{
		var go = Inactive(name, system, typeof(RectTransform));
		if (!typeof(Dialog).IsAssignableFrom(typeof(T)))
			go.AddComponent<Dialog>();
		var dialog = go.AddComponent<T>();
		var dialogSystem = system.GetComponent<DialogSystem>();
		var list = new List<Dialog>(dialogSystem.dialogs ?? new Dialog[0]);
		list.Add(go.GetComponent<Dialog>());
		dialogSystem.dialogs = list.ToArray();
		return dialog;
	}

	/// <summary>Registers the loader, Home and results scenes.</summary>
	public static void AddMenus()
	{
		Engine.AddScene(Constants.Scenes.postLevel, PostLevel);
		Engine.AddScene(Constants.Scenes.sceneLoader, () =>
		{
			var loader = Inactive("SceneLoader").AddComponent<SceneLoaderMananger>();
			Engine.Set(loader, "loadingSlider", Ui<Slider>("Progress", loader.transform));
			loader.gameObject.SetActive(true);
		});
		Engine.AddScene(Constants.Scenes.home, () =>
		{
			var canvas = new GameObject("Canvas", typeof(RectTransform));
			Ui<Text>("Coins", canvas.transform).gameObject.AddComponent<CoinUpdater>();
			var filler = Inactive("Levels", canvas.transform).AddComponent<LevelsFiller>();
			Engine.Set(filler, "levelItemPfb", LevelItemPrefab());
			Engine.Set(filler, "content", filler.transform);
			filler.gameObject.SetActive(true);
		});
	}

	/// <summary>What each level holds besides its layout: the camera and the scene's effects, each with its particles and sound.</summary>
	public static SceneEffects LevelBasics()
	{
		new GameObject("Camera", typeof(Camera)).AddComponent<CameraFollow>();
		var effects = Inactive("Effects").AddComponent<SceneEffects>();
		foreach (var name in new[] { "blood", "noBlood", "coin", "explosion", "bigExplosion" })
		{
			var particles = new GameObject(name).AddComponent<ParticleSystem>();
			particles.main.playOnAwake = false;
			Engine.Set(effects, name + "Particle", particles);
			if (name != "noBlood")
				Engine.Set(effects, name + "Source", particles.gameObject.AddComponent<AudioSource>());
		}
		effects.gameObject.SetActive(true);
		return effects;
	}

	/// <summary>The results scene: the lift that rises to its centre point, the panel and its texts.</summary>
	public static void PostLevel()
	{
		var canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
		var results = Inactive("PostLevel").AddComponent<PostLevelManager>();
		Engine.Set(results, "lift", new GameObject("Lift").transform);
		foreach (var (field, y) in new[] { ("centerPoint", 5f), ("outPoint", 10f) })
		{
			var point = new GameObject(field).transform;
			point.position = new Vector3(0, y);
			Engine.Set(results, field, point);
		}
		var panel = new GameObject("Complete").AddComponent<DialogPanel>();
		Engine.Set(results, "completeDialog", Engine.Set(panel, "dialog", panel.transform));
		foreach (var field in new[] { "coinText", "deathsText", "timeText", "enemiesText" })
			Engine.Set(results, field, Ui<Text>(field, canvas));
		results.gameObject.SetActive(true);
	}

	public static LevelItem LevelItemPrefab()
	{
		var prefab = Engine.CreatePrefab("LevelItem", typeof(RectTransform));
		var item = prefab.AddComponent<LevelItem>();
		Engine.Set(item, "indexText", PrefabChild(prefab, "Index").AddComponent<Text>());
		Engine.Set(item, "locker", PrefabChild(prefab, "Locker").AddComponent<Image>());
		return item;
	}
}
