using UnityEngine;

/// <summary>
/// Health system for enemies
/// </summary>
public class EnemyHealth : MonoBehaviour, IHealth
{
	[SerializeField]private int maxHealth; 
	[SerializeField] private bool destoyOnDie = true;
	[SerializeField] private bool sendEvent;
	
	private int currentHealth;

	/// <summary>
	/// On enemy dead/ destroyed
	/// </summary>
	public event System.Action OnDie = delegate { };


	private void Start()
	{
		currentHealth = maxHealth;
	}
	
	/// <summary>
	/// Returns current health
	/// </summary>
	public int Health => currentHealth;


	public void ApplyDamage(int damage, DamageType damageType)
	{
		// Unlike the box, there is no velocity gate. A dead enemy, kept when destoyOnDie is false,
		// takes no more hits, so Die runs once.
		if (currentHealth <= 0)
		{
			return;
		}
		currentHealth -= damage;
		if (currentHealth <= 0)
		{
			Die();
		}
	}

	public void Die()
	{
		OnDie();
		SceneSingleton<CameraFollow>.sceneInstance.Shake(0.75f);
		SceneSingleton<SceneEffects>.sceneInstance.PlayBigExplosion(transform.position);
		if (destoyOnDie)
		{
			Destroy(gameObject);
		}
		

		// Destroy is deferred to the end of the frame, so the event is still sent after it.
		if (sendEvent)
		{
			Messenger.Invoke(Events.OnEnemyDied);
		}
	}
}
