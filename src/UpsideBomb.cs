/*
 * A mine that is armed when its detector sees a target. On detonation it swaps sprite and starts a
 * coroutine. The coroutine releases the bomb particles and waits detonationDelay. It then shakes
 * the camera, freezes the particles and links them in pairs with the bomb connector. Half a second
 * later it clears them and restores the simulation speed.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(RayDetector))]
[RequireComponent(typeof(SpriteSwitcher))]
public class UpsideBomb : MineBase
{
	public float detonationDelay = 3;
	public BombConnector bombConnector;
	public ParticleSystem bombs;
	private ParticleSystem.Particle[] particles;

	private DetectorBase detector;
	private SpriteSwitcher spriteSwitcher;

	private void Awake()
	{
		spriteSwitcher = GetComponent<SpriteSwitcher>();
		detector = GetComponent<DetectorBase>();
	}

	private void Start()
	{
		// The buffer is sized to maxParticles so that GetParticles can read every live particle.
		particles = new ParticleSystem.Particle[bombs.main.maxParticles];
		detector.OnTargetDetected += OnTargetDetected;
	}

	private IEnumerator Explose()
	{
		bombs.Play();
		yield return new WaitForSeconds(detonationDelay);
		
		SceneSingleton<CameraFollow>.sceneInstance.Shake(0.75f);
		SetState(EnemyState.Active);

		var main = bombs.main;
		// Zero simulation speed stops particles moving so the positions read next stay where the
		// connections are drawn, until the bombs are cleared.
		var simulationSpeed = main.simulationSpeed;
		main.simulationSpeed = 0;
		int count = bombs.GetParticles(particles);
		// Particles are paired as (0,1), (2,3) and so on, so with 5 particles the last one is left
		// unconnected.
		for (int i = 1; i < count; i += 2)
		{
			bombConnector.Connect(particles[i].position, particles[i - 1].position, Root.transform);
		}
		yield return new WaitForSeconds(0.5f);
		
		SetState(EnemyState.Passive);
		bombs.Clear();
		main.simulationSpeed = simulationSpeed;
	}

	protected override void OnDetonated()
	{
		StartCoroutine("Explose");
        spriteSwitcher.Switch();
    }

	private void OnTargetDetected(GameObject target)
	{
		Activate();
	}
}
