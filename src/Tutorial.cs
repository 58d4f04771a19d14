/*
 * Tutorial overlay shown until completed once; continuing stores the flag, saves and hides it.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
	public GameObject continueButton;

	private void Start()
	{
		if (GameManager.Data.main.tutorial)
		{
			this.gameObject.SetActive(false);
			return;
		}
		// The continue button appears only after 5 seconds.
		DG.Tweening.DOTween.Sequence().AppendInterval(5f).AppendCallback(delegate
		{
			this.continueButton.SetActive(true);
		});
	}

	public void OnContinueClicked()
	{
		GameManager.Data.main.tutorial = true;
		ISSingleton<GameManager>.Instance.Save();
		this.gameObject.SetActive(false);
	}
}
