/*
 * A mine that activates when its detector sees something and, on detonation, plays a child
 * particle system whose particles stand for falling bombs. After detonation, Update turns each
 * particle that is about to expire into either an explosion with damage or, with probability
 * bombSpawnProbability, a bomb object that carries the particle's velocity.
 */
using DG.Tweening;
using UnityEngine;


/// <summary>
/// Downside bomb for mine
/// </summary>
[RequireComponent(typeof(RayDetector))]
[RequireComponent(typeof(SpriteSwitcher))]
public class DownsideBomb : MineBase
{
	public GameObject bombPfb;
	public float bombSpawnProbability = 0.1f;

	private DetectorBase detector;
	private SpriteSwitcher spriteSwitcher;
	private ParticleSystem bombParticle;

	private ParticleSystem.Particle[] bombs;

	/// <summary>
	/// On bomb exploded handler
	/// </summary>
	public event System.Action BombExploded = delegate {  }; 

	protected override void Awake()
	{
		base.Awake();
		spriteSwitcher = GetComponent<SpriteSwitcher>();
		detector = GetComponent<DetectorBase>();
		bombParticle = this.GetRequiredComponentInChildren<ParticleSystem>();
		
	}

	private void Start()
	{
		detector.OnTargetDetected += OnTargetDetected;
		// The buffer is sized to the system's maximum particle count so GetParticles can copy
		// every live particle.
		bombs = new ParticleSystem.Particle[bombParticle.main.maxParticles];
	}

	private void OnTargetDetected(GameObject o)
    {
	    Activate();
    }

	private void Update()
	{
		if (!isDetonated) return;
		
		int bombCounter = bombParticle.GetParticles(bombs);
		for (var i = 0; i < bombCounter; i++)
		{
			// A particle whose remaining lifetime runs out within this frame is treated as landing
			// now.
			if (bombs[i].remainingLifetime - Time.deltaTime <= 0)
			{
				// BombExploded is raised for every expiring particle, whichever branch it took.
				OnBombExploded(bombs[i].position, bombs[i].velocity);
				BombExploded();
			}
		}
	}

	protected override void OnDetonated()
    {
	    bombParticle.Play();
	    spriteSwitcher.Switch();
    }

    private void OnBombExploded(Vector3 position, Vector3 velocity)
    {
	    // With 0.1, roughly nine in ten expiring particles explode and one in ten becomes a bomb
	    // object.
	    if (Random.value > bombSpawnProbability)
	    {
		    SceneSingleton<CameraFollow>.sceneInstance.Shake(0.75f);
		    ApplyDamage(position);
		    SceneSingleton<SceneEffects>.sceneInstance.PlayExplosion(position);
	    }
	    else
	    {
		    var bomb = Instantiate(bombPfb, position, Quaternion.identity);
		    bomb.GetComponent<Rigidbody2D>().velocity = velocity;
	    }
    }
}
