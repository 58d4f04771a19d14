using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the skin that a chest dropped, the last one unlocked; closing returns to the skins.
/// </summary>
public class ChestDialog : Dialog
{
	[SerializeField]
	private Text skinNameText;

	private void OnEnable()
	{
		var skins = GameManager.Data.main.skins;
		skinNameText.text = ISSingleton<GameManager>.Instance.FindSkinViewDataById(skins[skins.Count - 1].id).name;
	}

	public void OnCloseClicked()
	{
		Hide();
		ISSingleton<DialogSystem>.Instance.GetDialog<SkinsDialog>().Show();
	}
}
