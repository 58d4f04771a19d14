/*
 * Fires the child particle launcher on each physics step while the detector reports a target and
 * the launcher is ready. A detection switches the signal to its detection state, and each reload
 * switches it to its miss state.
 */
using UnityEngine;

public class StaticParticleTurret : MonoBehaviour
{
	protected DetectorBase detector;
	protected Signal signal;
	protected ParticleLauncher particleLauncher;

	private void Awake()
	{
		detector = GetComponent<DetectorBase>();
		particleLauncher = this.GetRequiredComponentInChildren<ParticleLauncher>();
		signal = this.GetRequiredComponentInChildren<Signal>();
	}

	private void Start()
	{
		detector.OnTargetDetected += OnTargetDetected;
		detector.OnTargetMissed += OnTargetMissed;
		particleLauncher.OnLauncherReloaded += OnLauncherReloaded;
	}

	private void FixedUpdate()
	{
		if (detector.detected && particleLauncher.isReady)
			particleLauncher.Launch();
	}

	private void OnLauncherReloaded()
	{
		signal.Miss();
	}

	private void OnTargetDetected(GameObject o)
	{
		signal.Detection();
	}

	private void OnTargetMissed(GameObject o)
	{

	}
}
