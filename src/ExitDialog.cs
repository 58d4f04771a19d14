/*
 * Dialog whose buttons quit the application or just close the dialog.
 */
using UnityEngine;

public class ExitDialog : Dialog
{
	public void OnExitClicked()
	{
		Application.Quit();
	}

	public void OnExitCancel()
	{
		Hide();
	}
}
