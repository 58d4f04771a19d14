/*
 * Data-only asset holding four float values, created from the Presets/Distortion asset menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Presets/Distortion")]
public class DistortionSettings : ScriptableObject {
    public float lensK;
    public float lensKcube;
    public float aberrationIntensity;
    public float vignetteIntensity;
}
