using UnityEngine;

/// <summary>
/// Launcher for particles: plays its particle system, then reloads
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class ParticleLauncher : MonoBehaviour
{
	[SerializeField] private float reloadTime = 3f;

	private ParticleSystem particle;
	private bool canLaunch = true;

	/// <summary>
	/// On launcher shoot
	/// </summary>
	public event System.Action OnLauncherShoot = delegate { };

	/// <summary>
	/// On launcher reloaded
	/// </summary>
	public event System.Action OnLauncherReloaded = delegate { };

	/// <summary>
	/// Return true, if current launcher ready for shoot
	/// </summary>
	public bool isReady => canLaunch;

	private void Awake()
	{
		particle = GetComponent<ParticleSystem>();
	}

	/// <summary>
	/// Fires the particles; does nothing while reloading
	/// </summary>
	public void Launch()
	{
		if (!canLaunch) return;
		particle.Play();
		OnLauncherShoot();
		StartCoroutine(Reload());
	}

	/// <summary>
	/// As in BulletLauncher, listeners run before the launcher is ready again
	/// </summary>
	private System.Collections.IEnumerator Reload()
	{
		canLaunch = false;
		yield return new WaitForSeconds(reloadTime);
		OnLauncherReloaded();
		canLaunch = true;
	}
}
