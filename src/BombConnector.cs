/*
 * Builds a visual link between two points: a line stretched between them, an emitter at each end
 * and a sparkle emitter along the span. All of these are instantiated under the given root, and
 * each call to Connect creates a new set.
 */
using UnityEngine;

/// <summary>
/// Connector class 
/// </summary>
public class BombConnector : MonoBehaviour
{
	[SerializeField] private ParticleSystem pointEndsPrefab;
	[SerializeField] private ParticleSystem sparklesPrefab;
	[SerializeField] private LineRenderer laserBodyPrefab;
	
	/// <summary>
	/// Connect two points
	/// </summary>
	/// <param name="start">Start point of connection</param>
	/// <param name="end">End point of connection</param>
	/// <param name="root">Root object</param>
	public void Connect(Vector3 start, Vector3 end, Transform root)
	{
		var body = Instantiate(laserBodyPrefab, root);
		body.positionCount = 2;
		body.SetPosition(0, start);
		body.SetPosition(1, end);

		var startPointEmmiter = Instantiate(pointEndsPrefab, root);
		var endPointEmmiter = Instantiate(pointEndsPrefab, root);
		var pointsEmmiter = Instantiate(sparklesPrefab, root);

		startPointEmmiter.transform.position = start;
		endPointEmmiter.transform.position = end;
		pointsEmmiter.transform.position = (start + end) / 2;
		var direction = (start - end).normalized;
		// The up hint (y, -x) is the span direction turned a quarter turn in the plane, so the
		// sparkle emitter's local up points across the segment.
		pointsEmmiter.transform.LookAt(pointsEmmiter.transform.position + Vector3.forward, new Vector2(direction.y, -direction.x));

		var shape = pointsEmmiter.shape;
		var distance = Vector3.Distance(start, end);
		shape.radius = distance / 2f;

		var emission = pointsEmmiter.emission;
		// About ten particles per second for each unit of length, so a 4-unit span emits 40; a
		// zero-length span keeps the prefab's own rate.
		emission.rateOverTime = distance > 0f ? distance * 10f : emission.rateOverTime;
	}
}
