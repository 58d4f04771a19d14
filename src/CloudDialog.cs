/*
 * Cloud save dialog: a toggle signs in or out of MyCloud, the save and load buttons are usable
 * only while authenticated, and a label shows the last cloud save time. Save and load both open
 * MyCloud's selection UI first, hide the dialog once a file is chosen, then pass the filename to
 * GameManager. A successful load shows a toast and broadcasts UI and skin events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CloudDialog : Dialog
{
	public Text saveTimeText;
	public Button saveButton;
	public Button loadButton;
	public Toggle signToggle;
	public Texture2D preview;

	public string savedTextKey = "text_saved";
	public string loadedTextKey = "text_loaded";

	private void OnEnable()
	{
		// Syncs the toggle to the stored setting on each enable, before the buttons and label are
		// refreshed.
		signToggle.SetState(GameManager.Data.settings.enableCloud);
		UpdateDialog();
	}

	private void UpdateDialog()
	{
		this.saveButton.interactable = MyCloud.authenticated;
		this.loadButton.interactable = MyCloud.authenticated;
		DateTime saveTime = GameManager.Data.cloudSaveTime;
		// A default DateTime means no cloud save has been recorded, so dashes replace the time.
		saveTimeText.text = Singleton<LocalizationService>.Instance.GetTextByKey("text_last_save") + " " + (saveTime != default(DateTime) ? saveTime.ToString("HH:mm dd/MM/yy") : "--:-- --/--/--");
	}

	public void OnSignClicked()
	{
		// The toggle stays disabled until sign-in answers, so a second click cannot flip the
		// setting mid-request; the callback re-enables it whether or not sign-in succeeded.
		signToggle.interactable = false;
		GameManager.Data.settings.enableCloud = !GameManager.Data.settings.enableCloud;
		ISSingleton<GameManager>.Instance.Save();

		if (GameManager.Data.settings.enableCloud)
		{
			MyCloud.SignIn((success) =>
			{
				signToggle.interactable = true;
				UpdateDialog();
			});
		} else
		{
			MyCloud.SignOut();
			signToggle.interactable = true;
			UpdateDialog();
		}
	}

	public void OnLoadClicked()
	{
		MyCloud.ShowSelectUI(false, false, (success, filename) => 
			{
				if (success)
				{
					Hide();
					ISSingleton<GameManager>.Instance.LoadFromCloud(filename, (suc) =>
					{
						if (suc)
						{
							Toast.Show(Singleton<LocalizationService>.Instance.GetTextByKey(loadedTextKey));
							Messenger.Invoke(Events.OnUIUpdated);
							Messenger.Invoke(Events.OnPlayerSkinSelected);
						}
					});
				}
			});
	}

	public void OnSaveClicked()
	{
		MyCloud.ShowSelectUI(true, true, (success, filename) =>
			{
				if (success)
				{
					Hide();
					// The preview texture is encoded as PNG and stored along with the save.
					byte[] bytePreview = preview.EncodeToPNG();
					ISSingleton<GameManager>.Instance.SaveToCloud(filename, bytePreview, 
						(suc) =>
						{
							Toast.Show(Singleton<LocalizationService>.Instance.GetTextByKey(savedTextKey));
							UpdateDialog();
						});
				}
			});
	}
}
