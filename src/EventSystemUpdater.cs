/*
 * Refreshes the input modules of the attached EventSystem each time the player respawns, through a
 * handler registered with the Messenger in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventSystem))]
public class EventSystemUpdater : MonoBehaviour
{
    private EventSystem eventSystem;

	private void Awake()
	{
		Messenger.RegisterAll(this);
		eventSystem = this.GetRequiredComponent<EventSystem>();
	}

	[Messenger.Handler(Events.OnPlayerRespawned)]
	private void OnPleyerRespawned()
	{
		eventSystem.UpdateModules();
	}
}
