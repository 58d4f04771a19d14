/*
 * Passes a fixed damage amount and type to the IHealth on a rigidbody's object, from collisions,
 * trigger entries or particle hits, each source switched on by its own flag.
 */
using UnityEngine;


/// <summary>
/// Damage dealer for any thing
/// </summary>
public class DamageDealer : MonoBehaviour
{
	[SerializeField] private int damage;
	[SerializeField] private DamageType damageType;
	[SerializeField] private bool onCollisionEnter2D;
	[SerializeField] private bool onTriggerEnter2D; 
	[SerializeField] private bool onParticleCollision;
	[SerializeField] private ParticleSystem damageParticle;

	/// <summary>
	/// On damage applied
	/// </summary>
	public event System.Action OnDamageApplied = delegate { };

	private void OnCollisionEnter2D(Collision2D other)
	{
		if (onCollisionEnter2D && other.rigidbody != null)
		{
			ApplyDamage(other.rigidbody);
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (onTriggerEnter2D && other.attachedRigidbody != null)
		{
			ApplyDamage(other.attachedRigidbody);
		}
	}

	public void ApplyDamage(Rigidbody2D rb)
	{
		if (rb == null) return;
		var health = rb.GetComponent<IHealth>();

		// Objects without an IHealth on the rigidbody's object are ignored, and no event or
		// particle plays for them.
		if (health == null) return;
		
		// The event and particle run before the health call, so they fire even when that health
		// ignores the hit, as a box below its detonation speed does.
		OnDamageApplied();
		if (damageParticle != null)
		{
			damageParticle.Play();	
		}
		

		health.ApplyDamage(damage, damageType);
	}

	private void OnParticleCollision(GameObject other)
	{
		var rigidbody = other.GetComponent<Rigidbody2D>();
		if (onParticleCollision && rigidbody != null)
		{
			ApplyDamage(rigidbody);
		}
	}
}
