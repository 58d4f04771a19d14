/*
 * Transient message built on DialogSingleton: each Show sets the text and runs a sequence that
 * shows the dialog, waits, then hides it. The toast moves under DialogSystem's transform and is
 * force-closed on a scene change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class Toast : DialogSingleton<Toast>
{
	public Text toastText;

	private Sequence currentSequence;

	private float showTime = 0.1f;
	private float fixedTime = 0.5f;
	private float symbolTime = 0.15f;

	private void Awake()
	{
		SceneManager.activeSceneChanged += this.ActiveSceneChanged;
		// As first sibling it is drawn behind the dialogs that follow it in the UI hierarchy.
		this.gameObject.transform.SetParent(ISSingleton<DialogSystem>.Instance.transform, false);
		this.gameObject.transform.SetAsFirstSibling();
	}

	public void ActiveSceneChanged(Scene last, Scene next)
	{
		if (DialogSingleton<Toast>.isActive)
		{
			currentSequence.Kill(false);
			DialogSingleton<Toast>.HideImmediatly();
		}
	}

	public void InternalShow(string text, float duration)
	{
		// The old sequence is killed, even before its Show has run, so its pending Hide callback
		// cannot close the new toast early.
		currentSequence.Kill(false);
		if (DialogSingleton<Toast>.isActive)
		{
			DialogSingleton<Toast>.HideImmediatly();
		}
		toastText.text = text;
		currentSequence = DOTween.Sequence().AppendCallback(DialogSingleton<Toast>.Show)
			.AppendInterval(duration)
			.AppendCallback(DialogSingleton<Toast>.Hide);
	}

	public void InternalShow(string text)
	{
		// Duration grows with length: a 10-character text stays 0.5 + 10 × 0.15 = 2 seconds.
		float duration = fixedTime + text.Length * symbolTime;
		this.InternalShow(text, duration);
	}

	public static void Show(string text)
	{
		ISSingleton<Toast>.Instance.InternalShow(text);
	}

	public static void Show(string text, float duration)
	{
		ISSingleton<Toast>.Instance.InternalShow(text, duration);
	}
}
