/*
 * Drives the in-level UI. Its buttons open the pause and help dialogs, and a coroutine shows the
 * help button only in frames where the help dialog reports it is ready. OnHelpActivated ends that
 * polling.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneUI : MonoBehaviour {
    private PauseDialog pauseDialog;
    private HelpDialog helpDialog;
    
    [SerializeField]
    private GameObject exitIcon;
    [SerializeField]
    private GameObject helpButton;

    private void Awake() {
        Messenger.RegisterAll(this);
        pauseDialog = ISSingleton<DialogSystem>.Instance.GetDialog<PauseDialog>();
        helpDialog = ISSingleton<DialogSystem>.Instance.GetDialog<HelpDialog>();
        StartCoroutine(nameof(CheckingAdsLoop));
    }

    public void OnPauseClicked() {
        pauseDialog.Show();
    }

    public void OnHelpClicked() {
        helpDialog.Show();
    }

    private IEnumerator CheckingAdsLoop() {
        while (true) {
            yield return null;
            helpButton.SetActive(helpDialog.IsHelpReady());
        }
    }

    [Messenger.Handler(Events.OnHelpActivated)]
    public void OnHelpActivated() {
        // This stops every coroutine on this component, which here is only the polling loop, so
        // the button stays hidden.
        StopAllCoroutines();
        exitIcon.SetActive(true);
        helpButton.SetActive(false);
    }
}
