using UnityEngine;

/// <summary>
/// Scene camera rig: moves toward its target plus offset each frame and shakes on demand, the
/// shake dying away.
/// </summary>
public class CameraFollow : SceneSingleton<CameraFollow>, ITarget
{
	public Transform target { get; set; }

	public Vector3 offset;

	[SerializeField]
	private float followSpeed = 5;
	[SerializeField]
	private float shakeFade = 2;

	private Vector3 position;
	private float shake;

	/// <summary>
	/// The instance is set in Awake so other objects can use sceneInstance from their Start.
	/// </summary>
	private void Awake()
	{
		instance = this;
		position = transform.position;
	}

	private void LateUpdate()
	{
		if (target != null)
		{
			position = Vector3.Lerp(position, target.position + offset, followSpeed * Time.deltaTime);
		}
		shake = Mathf.MoveTowards(shake, 0, shakeFade * Time.deltaTime);
		transform.position = position + (Vector3)(Random.insideUnitCircle * shake);
	}

	public void SetTarget(Transform target)
	{
		this.target = target;
	}

	/// <summary>
	/// Puts the camera at the point plus offset at once.
	/// </summary>
	public void SetPosition(Vector3 point)
	{
		position = point + offset;
		transform.position = position;
	}

	public void Shake(float strength)
	{
		shake = strength;
	}
}
