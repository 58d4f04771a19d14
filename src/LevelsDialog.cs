/*
 * Level-select dialog that resets its scroll to the top and enables scrolling once shown, disables
 * scrolling as hiding starts, and requests a UI refresh on each enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelsDialog : Dialog
{
	[SerializeField]
	private ScrollRect scrollRect;

	private void Awake()
	{
		OnShown += OnDialogShown;
		OnHide += OnDialogHide;
	}

    private void OnEnable()
    {
        Messenger.Invoke(Events.OnUIUpdated);
    }

    private void OnDialogShown()
    {
        // 1 is the top for verticalNormalizedPosition.
        this.scrollRect.verticalNormalizedPosition = 1f;
        this.scrollRect.enabled = true;
    }

    private void OnDialogHide()
    {
        this.scrollRect.enabled = false;
    }
}
