/*
 * Pause menu that freezes time and sound while enabled, and resumes, opens settings, or returns
 * home through the scene loader.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseDialog : Dialog
{
	private SettingsDialog settingsDialog;

	private void Awake()
	{
		// Resolved in Awake; GetDialog returns null if no SettingsDialog is registered.
		this.settingsDialog = ISSingleton<DialogSystem>.Instance.GetDialog<SettingsDialog>();
	}

	private void OnEnable()
	{
		Time.timeScale = 0f;
		Singleton<SoundManager>.Instance.PauseAll(AudioType.Sound);
	}

	public void OnResumeClicked()
	{
		Time.timeScale = 1f;
		base.Hide();
		Singleton<SoundManager>.Instance.ResumeAll(AudioType.Sound);
	}

	public void OnSettingsClicked()
	{
		this.settingsDialog.Show();
	}

	public void OnHomeClicked()
	{
		// Time.timeScale is global and survives scene loads, so it is reset before leaving.
		Time.timeScale = 1f;
		Mail.AddPackage("SceneLoader", "LoadingScene", "Home");
		SceneManager.LoadScene("SceneLoader");
	}
}
