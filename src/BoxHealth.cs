using UnityEngine;

/// <summary>
/// Health system for box bomb
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class BoxHealth : MonoBehaviour, IHealth
{
	[SerializeField] private float minDetonationVelocity;
	[SerializeField] private int maxHealth;
	[SerializeField] private bool destoyOnDie = true;
	
	private Rigidbody2D rigidbody2D;
	private int currentHealth;
	
	/// <summary>
	/// On box destroyed
	/// </summary>
	public event System.Action OnDie = delegate { };

	private void Awake()
	{
		rigidbody2D = GetComponent<Rigidbody2D>();
	}

	private void Start()
	{
		// Health is set in Start, so damage that arrives before Start subtracts from zero.
		currentHealth = maxHealth;
	}

	/// <summary>
	/// Return current health 
	/// </summary>
	public int Health => currentHealth;


	public void ApplyDamage(int damage, DamageType damageType)
	{
		// Hits while the box moves slower than minDetonationVelocity are ignored and cost no
		// health.
		if (rigidbody2D.velocity.magnitude < minDetonationVelocity)
		{
			return;
		}
		// A dead box, kept when destoyOnDie is false, takes no more hits, so Die runs once.
		if (currentHealth <= 0)
		{
			return;
		}

		currentHealth -= damage;
		if (currentHealth <= 0){
			Die();
		}
	}

	public void Die()
	{
		// OnDie runs before the effects and destruction.
		OnDie();
		SceneSingleton<CameraFollow>.sceneInstance.Shake(0.75f);
		SceneSingleton<SceneEffects>.sceneInstance.PlayExplosion(transform.position);
		if (destoyOnDie)
		{
			Destroy(gameObject);
		}
	}
}
