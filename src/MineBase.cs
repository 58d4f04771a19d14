using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base class for mines: once activated it detonates after a delay and damages the bodies in range
/// </summary>
public abstract class MineBase : Enemy
{
	[SerializeField] private float activationDelay = 1f;
	[SerializeField] private LayerMask damageMask;
	[SerializeField] private float damageRadius = 2f;
	[SerializeField] private int damage = 1;

	private Coroutine detonation;

	/// <summary>
	/// True once the mine went off
	/// </summary>
	protected bool isDetonated;

	/// <summary>
	/// For the mines' own setup. UpsideBomb hides it, so the base sets nothing here.
	/// </summary>
	protected virtual void Awake()
	{
	}

	/// <summary>
	/// Arms the mine: Active, then detonation after the delay. Ignored while armed or after detonation.
	/// </summary>
	public void Activate()
	{
		if (currentState == EnemyState.Active || isDetonated) return;
		SetState(EnemyState.Active);
		detonation = StartCoroutine(Detonation());
	}

	/// <summary>
	/// Disarms an armed mine before it goes off
	/// </summary>
	public virtual void Deactivate()
	{
		if (currentState != EnemyState.Active || isDetonated) return;
		StopCoroutine(detonation);
		SetState(EnemyState.Passive);
	}

	private IEnumerator Detonation()
	{
		yield return new WaitForSeconds(activationDelay);
		isDetonated = true;
		OnDetonated();
	}

	protected abstract void OnDetonated();

	protected void ApplyDamage()
	{
		ApplyDamage(transform.position);
	}

	/// <summary>
	/// Each body on damageMask within damageRadius takes the damage once, through this object's
	/// DamageDealer when there is one, else through the body's IHealth.
	/// </summary>
	protected void ApplyDamage(Vector3 position)
	{
		var dealer = GetComponent<DamageDealer>();
		var bodies = Physics2D.OverlapCircleAll(position, damageRadius, damageMask).Select(c => c.attachedRigidbody).Where(b => b != null).Distinct();
		foreach (var body in bodies.ToList())
		{
			var health = body.GetComponent<IHealth>();
			if (dealer != null)
				dealer.ApplyDamage(body);
			else if (health != null)
				health.ApplyDamage(damage, DamageType.Explosive);
		}
	}
}
