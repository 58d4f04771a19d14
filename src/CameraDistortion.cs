using UnityEngine;

/// <summary>
/// The camera's distortion effect: on only while the distortion setting is, it gives the preset's
/// values to its material, which the engine renders with.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraDistortion : MonoBehaviour
{
	[SerializeField]
	private DistortionSettings preset;

	[SerializeField]
	private Material material;

	private void Awake()
	{
		Messenger.RegisterAll(this);
		this.OnSettingsUpdated();
	}

	[Messenger.Handler(Events.OnSettingsUpdated)]
	private void OnSettingsUpdated()
	{
		base.enabled = GameManager.Data.settings.distortion;
	}

	private void OnEnable()
	{
		material.SetFloat("_LensK", preset.lensK);
		material.SetFloat("_LensKcube", preset.lensKcube);
		material.SetFloat("_AberrationIntensity", preset.aberrationIntensity);
		material.SetFloat("_VignetteIntensity", preset.vignetteIntensity);
	}
}
