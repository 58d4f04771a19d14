/*
 * Scales this transform from the controlsScale setting at Awake and whenever settings change.
 */
using UnityEngine;

public class ControlsScaler : MonoBehaviour
{
	private void Awake()
	{
		Messenger.RegisterAll(this);
		this.OnSettingsUpdated();
	}

	[Messenger.Handler(Events.OnSettingsUpdated, false)]
	private void OnSettingsUpdated()
	{
		// For example, controlsScale 4 gives 0.5 + 4/8 = 1, normal size; 0 gives half size.
		base.transform.localScale = Vector3.one * (0.5f + GameManager.Data.settings.controlsScale / 8f);
	}
}
