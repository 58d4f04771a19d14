/*
 * Aims a gun at whatever the detector on this object reports and fires through a child launcher.
 * Detector events set the target and sound the child signal. FixedUpdate turns the gun toward that
 * target, or back to straight up when nothing is detected, and starts an attack once the launcher
 * is ready and the aim is close enough. The attack coroutine holds the aim for a short windup,
 * launches, then releases it.
 */
using UnityEngine;


/// <summary>
/// Base bullet turret class
/// </summary>
[RequireComponent(typeof(CircleDetector))]
public abstract class BulletTurret : MonoBehaviour
{
	[SerializeField] protected Transform gun;
	[SerializeField] protected float rotationSpeed = 60f;
	[SerializeField] protected float maxAttackAngle = 30f;

	protected DetectorBase detector;
	protected Signal signal;
	protected BulletLauncher bulletLauncher;
	protected Transform target;

	/// <summary>
	/// Set during an attack so FixedUpdate stops turning the gun.
	/// </summary>
	protected bool gunLocked;

	private void Awake()
	{
		detector = GetComponent<DetectorBase>();
		bulletLauncher = this.GetRequiredComponentInChildren<BulletLauncher>();
		signal = this.GetRequiredComponentInChildren<Signal>();
	}

	private void Start()
	{
		detector.OnTargetDetected += OnTargetDetected;
		detector.OnTargetMissed += OnTargetMissed;
	}

	private void FixedUpdate()
	{
		if (detector.detected)
		{
			var direction = target.position - gun.position;
			if (!gunLocked)
			{
				var targetRotation = Quaternion.LookRotation(Vector3.forward, direction);
				// Turns at most rotationSpeed degrees per second, so at 60 that is 1.2 degrees per
				// 0.02 s physics step.
				gun.rotation = Quaternion.RotateTowards(gun.rotation, targetRotation, rotationSpeed * Time.deltaTime);
			}

			// The barrel is the gun's local up axis, and the target must lie within half the cone,
			// so a maxAttackAngle of 30 allows 15 degrees to either side.
			if (bulletLauncher.isReady && Vector2.Angle(direction, gun.TransformDirection(Vector3.up)) < maxAttackAngle / 2f)
			{
				StartCoroutine("AttackIteration");
			}
		}
		else
		{
			var targetRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
			gun.rotation = Quaternion.RotateTowards(gun.rotation, targetRotation, rotationSpeed * Time.deltaTime);
		}
	}

	/// <summary>
	/// Callback on target detected
	/// </summary>
	/// <param name="o">Target object</param>
	private void OnTargetDetected(GameObject o)
	{
		signal.Detection();
		target = o.transform;
	}

	/// <summary>
	/// Callback on target missed
	/// </summary>
	/// <param name="o">Target object</param>
	private void OnTargetMissed(GameObject o)
	{
		signal.Miss();
		target = null;
	}

	/// <summary>
	/// Set rotation and other modifications to bullet (callback)
	/// </summary>
	/// <param name="bullet"></param>
	protected void PrepareBullet(GameObject bullet)
	{
		bullet.transform.rotation = gun.rotation;
	}
	
	/// <summary>
	/// Iteration of attack
	/// </summary>
	/// <returns></returns>
	protected System.Collections.IEnumerator AttackIteration()
	{
		gunLocked = true;
		yield return new WaitForSeconds(0.25f);

		// The target may have left during the windup, and then no shot is fired.
		if (!detector.detected)
		{
			gunLocked = false;
			yield break;
		}
		
		var bullet = bulletLauncher.Launch();
		if (bullet != null) PrepareBullet(bullet);
		
		yield return new WaitForSeconds(0.25f);

		gunLocked = false;

	}
}
