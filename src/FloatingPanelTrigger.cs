/*
 * Shows the assigned floating panel when a 2D collider enters this trigger and hides it on exit.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class FloatingPanelTrigger : MonoBehaviour
{
    [SerializeField]
    private FloatingPanel floatingPanel;

    private void OnTriggerEnter2D(Collider2D other)
	{
        this.floatingPanel.Show();
    }

    private void OnTriggerExit2D(Collider2D other)
	{
        this.floatingPanel.Hide();
    }
}
