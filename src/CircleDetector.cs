/*
 * Finds a target on targetMask within the radius and reports it only when no obstacleMask collider
 * lies on the straight line to its position; the gizmo draws that circle.
 */
using UnityEngine;


/// <summary>
/// Circle detector
/// </summary>
public class CircleDetector : DetectorBase
{
    public float radius;
    protected override GameObject FixedUpdateDetection()
    {
	    // OverlapCircle returns a single collider, so when several are in range only that one is
	    // tested.
	    Collider2D target = Physics2D.OverlapCircle(transform.position, radius, targetMask);
	    if (target)
	    {
		    Vector3 directionTarget = target.transform.position - transform.position;
		    float distance = Vector3.Distance(transform.position, target.transform.position);
		    if (!Physics2D.Raycast(transform.position, directionTarget, distance, obstacleMask))
		    {
			    return target.gameObject;
		    }
	    }

	    return null;
    }
    
	private void OnDrawGizmosSelected() {
		Color newColor = Color.cyan;
		Gizmos.color = newColor;
		GizmosUtils.DrawWireArc(transform.position, Vector3.forward, Vector3.right, 360, radius, newColor);
		newColor.a = 0.1f;
		GizmosUtils.DrawSolidArc(transform.position, Vector3.forward, Vector3.right, 360, radius, newColor);
	}
}
