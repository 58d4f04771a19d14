/*
 * Shows a named dialog when a 2D collider enters this trigger and hides it when one leaves.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class DialogTrigger : MonoBehaviour
{
	public string dialogName;

	private Dialog dialog;

	private void Start()
	{
		// Resolved at Start, so the name must match an object in DialogSystem's list.
		dialog = ISSingleton<DialogSystem>.Instance.GetDialog(dialogName);
	}

	private void OnTriggerEnter2D(Collider2D other)
    {
        if (!dialog.isActive)
        {
            dialog.Show();
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (dialog.isActive)
        {
            dialog.Hide();
        }
    }
}
