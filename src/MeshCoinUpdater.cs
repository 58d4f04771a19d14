/*
 * Shows the saved coin count in a TextMesh, once on Awake and again on each OnUIUpdated message.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class MeshCoinUpdater : MonoBehaviour
{
    private TextMesh text;

    private void Awake()
    {
        Messenger.RegisterAll(this);
        text = GetComponent<TextMesh>();
        OnUIUpdated();
    }

    [Messenger.Handler(Events.OnUIUpdated)]
    private void OnUIUpdated()
    {
        text.text = GameManager.Data.main.coins.ToString();
    }
}
