// Pause, help, settings and exit dialogs, and the builders the menu tests share.
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public static class Menus
{
	/// <summary>
	/// The dialog is named after its component type and parented under the dialog system.
	/// </summary>
	public static T Dialog<T>() where T : Component => Scenes.Dialog<T>(typeof(T).Name, DialogSystem.Instance.transform);

	/// <summary>
	/// The toggle sits on a button that has an Image and a "Title" text child. The given handler
	/// listens to StateChanged, and Click uses that button.
	/// </summary>
	public static Toggle MakeToggle(Transform parent, UnityAction<bool> changed)
	{
		var button = Scenes.Ui<Button>("Toggle", parent);
		button.gameObject.AddComponent<Image>();
		Scenes.Ui<Text>("Title", button.transform);
		var toggle = button.gameObject.AddComponent<Toggle>();
		toggle.StateChanged.AddListener(changed);
		return toggle;
	}

	/// <summary>
	/// Null event data is passed straight to the button's click handler, with no pointer event
	/// built.
	/// </summary>
	public static void Click(Component control) => control.GetComponent<Button>().OnPointerClick(null);

	/// <summary>
	/// The dialog handler takes no argument, so the slider's value is dropped on the way. The
	/// slider is also stored in the dialog's field of the same name.
	/// </summary>
	static void MakeSlider(SettingsDialog dialog, string field, UnityAction changed, float max = 1)
	{
		var slider = Scenes.Ui<Slider>(field, dialog.transform);
		slider.maxValue = max;
		slider.onValueChanged.AddListener(_ => changed());
		Engine.Set(dialog, field, slider);
	}

	public static SettingsDialog Settings()
	{
		var dialog = Dialog<SettingsDialog>();
		MakeSlider(dialog, "musicSlider", dialog.MusicVolumeChanged);
		MakeSlider(dialog, "soundSlider", dialog.SoundVolumeChanged);
		// The controls slider goes up to 8. The settings test sets 8 and expects a controls scale
		// of 1.5.
		MakeSlider(dialog, "controlsSlider", dialog.ControlsScaleChanged, 8);
		Engine.Set(dialog, "bloodToggle", MakeToggle(dialog.transform, dialog.BloodToggleChanged));
		Engine.Set(dialog, "distortionToggle", MakeToggle(dialog.transform, dialog.DistiortionToggleChanged));
		Engine.Set(dialog, "skinTrailToggle", MakeToggle(dialog.transform, dialog.SkinTrailToggleChanged));
		return dialog;
	}

	/// <summary>A level's UI: settings, pause and help dialogs, the hidden exit icon and the help button.</summary>
	public static SceneUI SceneUi()
	{
		Settings();
		Dialog<PauseDialog>();
		Dialog<HelpDialog>();
		// The UI object is activated only after its exit icon and help button fields are set.
		var ui = Scenes.Inactive("SceneUI").AddComponent<SceneUI>();
		var icon = Scenes.Inactive("ExitIcon", ui.transform, typeof(RectTransform));
		icon.AddComponent<ExitIcon>().marker = (RectTransform)Scenes.Ui<Image>("Marker", icon.transform).transform;
		Engine.Set(ui, "exitIcon", icon);
		Engine.Set(ui, "helpButton", new GameObject("HelpButton"));
		ui.gameObject.SetActive(true);
		return ui;
	}

	/// <summary>
	/// The source is registered with the sound manager before it plays, so pauses, stops and
	/// volumes by type reach it.
	/// </summary>
	public static AudioSource Playing(AudioType type)
	{
		var source = new GameObject(type.ToString()).AddComponent<AudioSource>();
		SoundManager.Instance.RegisterAudio(source, type);
		source.Play();
		return source;
	}

	/// <summary>
	/// With no save file, the "null" fallback deserializes to null. That is how the settings test
	/// shows nothing was saved before the dialog closed.
	/// </summary>
	public static Data Saved() => JsonConvert.DeserializeObject<Data>(SaveUtils.LoadJSON("data.bin", "null"));

	public static T Get<T>(object target, string field) => (T)Engine.Get(target, field);
}

public class MenuTests
{
	/// <summary>
	/// Pausing sets time scale to 0 and pauses sound sources but not music. Resume restores both,
	/// and Home from the pause dialog also puts time scale back to 1 before loading Home.
	/// </summary>
	[Fact]
	public void PauseStopsTimeAndSoundsUntilResumed()
	{
		World.Start();
		var ui = Menus.SceneUi();
		var sound = Menus.Playing(AudioType.Sound);
		var music = Menus.Playing(AudioType.Music);
		var pause = DialogSystem.Instance.GetDialog<PauseDialog>();
		ui.OnPauseClicked();
		Assert.Equal(0, Time.timeScale);
		Assert.False(sound.isPlaying);
		Assert.True(music.isPlaying);
		pause.OnSettingsClicked();
		Assert.True(DialogSystem.Instance.GetDialog<SettingsDialog>().isActive);
		pause.OnResumeClicked();
		Assert.Equal(1, Time.timeScale);
		Assert.True(sound.isPlaying);

		ui.OnPauseClicked();
		pause.OnHomeClicked();
		Engine.Advance(2);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// While an ad is not ready, the help button is hidden. A skipped ad leaves the exit icon off
	/// and the button back. The later showing in this test turns the icon on and the button off.
	/// </summary>
	[Fact]
	public void FinishedHelpAdShowsTheExitMarker()
	{
		World.Start();
		var ui = Menus.SceneUi();
		var help = DialogSystem.Instance.GetDialog<HelpDialog>();
		var button = Menus.Get<GameObject>(ui, "helpButton");
		var icon = Menus.Get<GameObject>(ui, "exitIcon");
		var exit = new GameObject("Exit") { tag = "Finish" }.transform;
		exit.position = new Vector3(200, 20, 0);
		var sound = Menus.Playing(AudioType.Sound);
		Advertisement.ready = false;
		Engine.Frame();
		Assert.False(button.activeSelf);
		Advertisement.ready = true;
		Advertisement.nextResult = ShowResult.Skipped;
		ui.OnHelpClicked();
		// During help, time scale is 0 until the ad's outcome comes back.
		help.OnPositiveClicked();
		Engine.Advance(0.5f);
		Assert.False(icon.activeSelf);
		Assert.True(button.activeSelf);

		ui.OnHelpClicked();
		Assert.Equal(0, Time.timeScale);
		help.OnPositiveClicked();
		Engine.Advance(0.1f);
		Assert.Equal(1, Time.timeScale);
		Assert.True(sound.isPlaying);
		Assert.True(icon.activeSelf);
		Assert.False(button.activeSelf);
		var marker = icon.GetComponent<ExitIcon>().marker;
		// With the exit at (200, 20), the marker sits at (50, 20) and points right toward it. Once
		// the exit moves to (30, 20), the marker sits on the exit itself.
		Assert.True(Vector3.Distance(new Vector3(50, 20, 0), marker.position) < 0.01f);
		Assert.True(Vector3.Distance(Vector3.right, marker.up) < 0.01f);
		exit.position = new Vector3(30, 20, 0);
		Engine.Frame();
		Assert.Equal(exit.position, marker.position);
	}

	/// <summary>
	/// Each control applies at once: volumes 0.5 and 0.25 reach their sources, and a controls value
	/// of 8 gives a scale of 1.5. The three toggles turn blood off, the distortion preset on and
	/// the skin effect on. The file is written only once the dialog hides.
	/// </summary>
	[Fact]
	public void SettingsApplyAtOnceAndAreSavedWhenTheDialogCloses()
	{
		World.Start();
		var music = Menus.Playing(AudioType.Music);
		var sound = Menus.Playing(AudioType.Sound);
		var controls = new GameObject("Controls").AddComponent<ControlsScaler>();
		var preset = new DistortionSettings { lensK = 0.2f, lensKcube = 0.1f, aberrationIntensity = 0.5f, vignetteIntensity = 0.7f };
		var material = new Material();
		var camera = Scenes.Inactive("Camera", null, typeof(Camera));
		var distortion = camera.AddComponent<CameraDistortion>();
		Engine.Set(Engine.Set(distortion, "preset", preset), "material", material);
		camera.SetActive(true);
		var effect = new GameObject("Effect").AddComponent<SkinEffect>();
		Assert.False(distortion.enabled);
		Assert.False(effect.gameObject.activeSelf);

		var dialog = Menus.Settings();
		dialog.Show();
		Engine.Frame();
		Menus.Get<Slider>(dialog, "musicSlider").value = 0.5f;
		Menus.Get<Slider>(dialog, "soundSlider").value = 0.25f;
		Menus.Get<Slider>(dialog, "controlsSlider").value = 8;
		Assert.Equal(0.5f, music.volume);
		Assert.Equal(0.25f, sound.volume);
		Assert.Equal(Vector3.one * 1.5f, controls.transform.localScale);
		Menus.Click(Menus.Get<Toggle>(dialog, "bloodToggle"));
		Menus.Click(Menus.Get<Toggle>(dialog, "distortionToggle"));
		Menus.Click(Menus.Get<Toggle>(dialog, "skinTrailToggle"));
		Assert.False(GameManager.Data.settings.blood);
		Assert.True(distortion.enabled);
		// The preset's lensK of 0.2 is copied into the material's "_LensK" value when distortion
		// turns on.
		Assert.Equal(0.2f, material.GetFloat("_LensK"));
		Assert.True(effect.gameObject.activeSelf);
		dialog.LanguageChanged("Russian");
		Assert.Equal("Игра сохранена", LocalizationService.Instance.GetTextByKey("text_saved"));
		Assert.Null(Menus.Saved());

		dialog.Hide();
		Engine.Advance(0.5f);
		var saved = Menus.Saved().settings;
		Assert.Equal((0.5f, 0.25f, 8f), (saved.music, saved.sound, saved.controlsScale));
		Assert.Equal((false, true, true), (saved.blood, saved.distortion, saved.skinEffects));
	}

	/// <summary>
	/// Cancel hides the dialog without requesting a quit; the exit button requests one.
	/// </summary>
	[Fact]
	public void ExitDialogQuitsOrHides()
	{
		World.Start();
		var exit = Menus.Dialog<ExitDialog>();
		exit.Show();
		exit.OnExitCancel();
		Engine.Advance(0.5f);
		Assert.False(exit.gameObject.activeSelf);
		Assert.False(Application.quitRequested);
		exit.Show();
		exit.OnExitClicked();
		Assert.True(Application.quitRequested);
	}
}
