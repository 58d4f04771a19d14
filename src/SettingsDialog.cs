/*
 * Settings dialog bound to GameManager.Data.settings: OnEnable copies stored values into the
 * sliders and toggles, each change handler writes back into the data, and disabling the dialog
 * saves. Volume handlers push values straight into SoundManager; controls scale, distortion and
 * skin trail broadcast OnSettingsUpdated so listeners such as ControlsScaler reapply them.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsDialog : Dialog
{
	[SerializeField]
	private Slider musicSlider;

	[SerializeField]
	private Slider soundSlider;

	[SerializeField]
	private Slider controlsSlider;

	[SerializeField]
	private Toggle bloodToggle;

	[SerializeField]
	private Toggle distortionToggle;

	[SerializeField]
	private Toggle skinTrailToggle;

	private void OnEnable()
	{
		this.musicSlider.value = GameManager.Data.settings.music;
		this.soundSlider.value = GameManager.Data.settings.sound;
		this.controlsSlider.value = GameManager.Data.settings.controlsScale;
		this.bloodToggle.SetState(GameManager.Data.settings.blood);
		this.distortionToggle.SetState(GameManager.Data.settings.distortion);
		this.skinTrailToggle.SetState(GameManager.Data.settings.skinEffects);
	}

	private void OnDisable()
	{
		// One save on disable covers every edit made while open, including closing through Hide,
		// which deactivates the object.
		ISSingleton<GameManager>.Instance.Save();
	}

	public void MusicVolumeChanged()
	{
		Singleton<SoundManager>.Instance.globalMusicVolume = this.musicSlider.value;
		GameManager.Data.settings.music = this.musicSlider.value;
	}

	public void SoundVolumeChanged()
	{
		Singleton<SoundManager>.Instance.globalSoundsVolume = this.soundSlider.value;
		GameManager.Data.settings.sound = this.soundSlider.value;
	}

	public void ControlsScaleChanged()
	{
		GameManager.Data.settings.controlsScale = this.controlsSlider.value;
		Messenger.Invoke(Events.OnSettingsUpdated);
	}

	public void LanguageChanged(string language)
	{
		// Language goes straight to the localization service and is not written to settings here.
		Singleton<LocalizationService>.Instance.Localization = language;
	}

	public void BloodToggleChanged(bool state)
	{
		// Blood only changes the stored value; no event is sent.
		GameManager.Data.settings.blood = state;
	}

	public void DistiortionToggleChanged(bool state)
	{
		GameManager.Data.settings.distortion = state;
		Messenger.Invoke(Events.OnSettingsUpdated);
	}

	public void SkinTrailToggleChanged(bool state)
	{
		GameManager.Data.settings.skinEffects = state;
		Messenger.Invoke(Events.OnSettingsUpdated);
	}

	public void RestorePurchasesClicked()
	{
		ISSingleton<MyIAPManager>.Instance.RestorePurchasesFromIAPData();
	}
}
