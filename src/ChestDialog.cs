using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the skin that a chest dropped, the last one unlocked.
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
}
