/*
 * A box that acts as a mine once its health runs out. The BoxHealth death event disables the
 * hitbox and arms it. On detonation it pushes nearby bodies away, applies damage, destroys itself
 * and plays an explosion effect.
 */
using UnityEngine;

[RequireComponent(typeof(BoxHealth))]
public class ExplosionBox : MineBase
{
	private BoxHealth boxHealth;
	[SerializeField]
	private Collider2D hitbox;

	[SerializeField]
	private LayerMask repulsionMask;
	[SerializeField]
	private float repulsionRadius = 5;
	[SerializeField]
	private float repulsionForce = 5;

	protected override void Awake()
	{
		base.Awake();
		boxHealth = GetComponent<BoxHealth>();
		boxHealth.OnDie += OnDie;
	}

	private void OnDie()
	{
		hitbox.enabled = false;
		Activate();
	}

	protected override void OnDetonated()
	{
		ApplyForce();
		ApplyDamage();
		Destroy(gameObject);
		SceneSingleton<SceneEffects>.sceneInstance.PlayExplosion(transform.position);
	}

	private void ApplyForce()
	{
		Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, repulsionRadius, repulsionMask);
		foreach (var col in colliders)
		{
			float distance = Vector3.Distance(transform.position, col.transform.position);
            // Force falls linearly with distance: with radius 5 and force 5, a body 2 units away
            // gets 5 × (1 − 0.4) = 3.
            float force = repulsionForce * (1f - distance / repulsionRadius);
			col.attachedRigidbody.AddForce((col.transform.position - transform.position).normalized * force, ForceMode2D.Impulse);
		}
	}
}
