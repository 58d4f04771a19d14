/*
 * Detects a target hit by a ray cast along a local direction for a set distance. It then confirms
 * that no obstacleMask collider lies between this object and the target's position.
 */
using UnityEngine;


/// <summary>
/// Ray detector
/// </summary>
public class RayDetector : DetectorBase
{
	[SerializeField] private float distance;
	[SerializeField] private Vector2 direction;

	protected override GameObject FixedUpdateDetection()
	    {
		    RaycastHit2D target = Physics2D.Raycast(transform.position, transform.TransformVector(direction), distance, targetMask);
		    if (target)
		    {
			    Vector3 directionTarget = target.transform.position - transform.position;
			    float distance = Vector3.Distance(transform.position, target.transform.position);
			    // The sight line runs to the target's transform position, not to the point where
			    // the ray hit.
			    if (!Physics2D.Raycast(transform.position, directionTarget, distance, obstacleMask))
			    {
				    return target.transform.gameObject;
			    }
		    }

		    return null;
	    }


	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawRay(transform.position, transform.TransformVector(direction) * distance);
	}
}
