/*
 * A mine that sounds its child signal and activates when its detector sees a target. On detonation
 * it spawns a discharge effect, deals damage, shakes the camera and removes itself.
 */
using UnityEngine;


/// <summary>
/// Electro mine
/// </summary>
[RequireComponent(typeof(FieldDetector))]
public class ElectroMine : MineBase
{
	[SerializeField] private ParticleSystem dischargePrefab;

	private DetectorBase detector;
	private Signal signal;
	
	protected override void Awake()
    {
        base.Awake();
        signal = this.GetRequiredComponentInChildren<Signal>();
        detector = GetComponent<DetectorBase>();
        detector.OnTargetDetected += OnTargetDetected;
    }

    public void OnTargetDetected(GameObject target)
    {
        signal.Detection();
        Activate();
    }

    protected override void OnDetonated()
    {
	    Instantiate(dischargePrefab, transform.position, transform.rotation);
        ApplyDamage();
        
        SceneSingleton<CameraFollow>.sceneInstance.Shake(0.75f);
        Destroy(gameObject);
    }

    public override void Deactivate()
    {
	    base.Deactivate();
	    // Silences the signal that detection switched on.
	    signal.Miss();
    }
}
