using UnityEngine;

/// <summary>
/// A skin's effect object: shown only while the skin-effects setting is on.
/// </summary>
public class SkinEffect : MonoBehaviour
{
	private void Awake()
	{
		Messenger.RegisterAll(this);
		this.OnSettingsUpdated();
	}

	/// <summary>
	/// Heard while hidden too, so the effect can show again.
	/// </summary>
	[Messenger.Handler(Events.OnSettingsUpdated, true)]
	private void OnSettingsUpdated()
	{
		base.gameObject.SetActive(GameManager.Data.settings.skinEffects);
	}
}
