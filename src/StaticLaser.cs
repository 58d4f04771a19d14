/*
 * A laser enemy that waits an initial delay, then cycles between an active phase and a sleep
 * phase. In the active phase the line is drawn and the detector damages targets. Update advances
 * the delay, then the active timer, then the sleep timer, and resets both timers when a cycle
 * completes. Time spent disabled still counts: OnEnable folds it into the cycle so the laser
 * resumes in the phase it would have reached.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class StaticLaser : Enemy
{
	private ParticleSystem sparkles;
	private LineRenderer lineRenderer;
	private LineDetector detector;

	[SerializeField]
	private float delay;
	[SerializeField]
	private float activeTime;
	[SerializeField]
	private float sleepTime;

	public bool working;
	public float lastTime;
	public float currentDelay;
	public float currentActiveTime;
	public float currentSleepTime;

	private float fullTime
	{
		get
		{
			return activeTime + sleepTime;
		}
	}

	private void Awake()
	{
		sparkles = this.GetRequiredComponentInChildren<ParticleSystem>();
		lineRenderer = GetComponent<LineRenderer>();
		detector = GetComponent<LineDetector>();
		// No time before the first enable counts as disabled time.
		lastTime = Time.time;
		// Each detection passes the target's Rigidbody2D to the DamageDealer on this object.
		detector.OnTargetDetected += target => GetComponent<DamageDealer>().ApplyDamage(target.GetComponent<Rigidbody2D>());
	}

	private void Update()
	{
		if (currentDelay < delay)
		{
			currentDelay += Time.deltaTime;
			return;
		}
		if (currentActiveTime < activeTime)
		{
			currentActiveTime += Time.deltaTime;
			Activate();
			return;
		}
		if (currentSleepTime < sleepTime)
		{
			currentSleepTime += Time.deltaTime;
			Sleep();
			return;
		}
		currentActiveTime = 0;
		currentSleepTime = 0;
	}

	private void OnEnable()
	{
		// Example: activeTime 2, sleepTime 3, disabled for 7 s with timers at 2 and 1 gives time =
		// 10 and delta = 0, so the cycle restarts active.
		var time = Time.time - lastTime + currentActiveTime + currentSleepTime;
		var delta = time % fullTime;
		if (delta < activeTime)
		{
			currentActiveTime = delta;
			currentSleepTime = 0;
		}
		else
		{
			currentActiveTime = activeTime;
			currentSleepTime = delta - activeTime;
			if (working)
				sparkles.Clear();
		}
	}

	private void OnDisable()
	{
		lastTime = Time.time;
	}

	/// <summary>
	/// Activate and Sleep are called on every frame of their phase, and the working flag makes them
	/// act only on the transition.
	/// </summary>
	public void Activate()
	{
		if (working)
			return;
		SetState(EnemyState.Active);
		sparkles.Play();
		lineRenderer.enabled = true;
		detector.enabled = true;
		working = true;
	}

	public void Sleep()
	{
		if (!working)
			return;
		SetState(EnemyState.Passive);
		sparkles.Stop();
		lineRenderer.enabled = false;
		detector.enabled = false;
		working = false;
	}
}
