/*
 * Detects a target inside a view cone, checking line of sight to it through obstacleMask. The cone
 * is a circle of viewRadius cut down to viewAngle around the facing given by the direction angle.
 * The gizmo draws the circle, the two cone edges and a filled sector.
 */
using UnityEngine;


/// <summary>
/// Field detector
/// </summary>
public partial class FieldDetector : DetectorBase
{
	[SerializeField] private float direction;
	[SerializeField] private float viewRadius = 3f;
	[SerializeField, Range(0, 360)] private float viewAngle = 90f;

	/// <summary>
	/// Returns view angle
	/// </summary>
	public float ViewAngle => viewAngle;
	
	/// <summary>
	/// Returns view radius
	/// </summary>
	public float ViewRadius => viewRadius;

	private Vector2 worldDirection
	{
		get
		{
			var direction = DirFromAngle(this.direction, true);
			// Scaling by lossyScale mirrors the facing when the object is flipped with a negative
			// x scale.
			direction.Scale(transform.lossyScale);
			return direction;
		}
	}
    
    protected override GameObject FixedUpdateDetection()
    {
	    Collider2D target = Physics2D.OverlapCircle(transform.position, viewRadius, targetMask);
	    if (target)
	    {
		    Vector3 directionTarget = target.transform.position - transform.position;
		    float distance = Vector3.Distance(transform.position, target.transform.position);
		    // The target must lie within half the view angle on either side, so 90 gives 45
		    // degrees each way; only the collider that OverlapCircle returns is tested.
		    if (Vector2.Angle(worldDirection, directionTarget) < viewAngle / 2f && !Physics2D.Raycast(transform.position, directionTarget, distance, obstacleMask))
		    {
			    return target.gameObject;
		    }
	    }

	    return null;
    }

    

	private void OnDrawGizmosSelected() {
		Color newColor = Color.cyan;
		Gizmos.color = newColor;
		GizmosUtils.DrawWireArc(transform.position, -Vector3.forward, Vector3.right, 360, ViewRadius, newColor);
		// The cone edges are placed relative to the facing's signed angle from world right.
		float objectRotation = Vector2.SignedAngle(Vector2.right, worldDirection);
		Vector3 viewAngleA = DirFromAngle(-ViewAngle / 2 + objectRotation, false);
		Vector3 viewAngleB = DirFromAngle(ViewAngle / 2 + objectRotation, false);
		Gizmos.DrawLine(transform.position, transform.position + viewAngleA * ViewRadius);
		Gizmos.DrawLine(transform.position, transform.position + viewAngleB * ViewRadius);

		newColor.a = 0.1f;
		GizmosUtils.DrawSolidArc(transform.position, -Vector3.forward, viewAngleB, ViewAngle, ViewRadius, newColor);
	}
}
