/*
 * A mine that signals and activates when its detector sees a target. On detonation it plays an
 * explosion, shakes the camera, pushes nearby bodies away, deals damage and then destroys itself.
 */
using UnityEngine;


/// <summary>
/// Exploding mine
/// </summary>
[RequireComponent(typeof(CircleDetector))]
public class ExplodingMine : MineBase
{
    [SerializeField] private LayerMask repulsionMask;
    [SerializeField] private float repulsionRadius = 5f;
    [SerializeField] private float repulsionForce = 5f;
    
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

    private void ApplyForce()
    {
        Collider2D[] targets = Physics2D.OverlapCircleAll(transform.position, repulsionRadius, repulsionMask);
        foreach (var target in targets)
        {
            float distance = Vector3.Distance(transform.position, target.transform.position);
            // The push falls off linearly with distance: with a radius of 5, a force of 5 and a
            // target 2 away, the push is 5 * (1 - 0.4) = 3.
            float powerFromDistance = repulsionForce * (1f - distance / repulsionRadius);
            // The push is applied as a single impulse, directed from the mine's centre to the
            // target's position.
            target.attachedRigidbody.AddForce(powerFromDistance * (target.transform.position - transform.position).normalized,
                ForceMode2D.Impulse);
        }
    }
    
    protected override void OnDetonated()
    {
        SceneSingleton<SceneEffects>.sceneInstance.PlayExplosion(transform.position);
        SceneSingleton<CameraFollow>.sceneInstance.Shake(0.75f);
        // The push and damage both happen before this object is destroyed.
        ApplyForce();
        ApplyDamage();
        Destroy(gameObject);
    }

    public override void Deactivate()
    {
	    base.Deactivate();
	    signal.Miss();
    }
}
