using UnityEngine;


/// <summary>
/// Line detector
/// </summary>
public class LineDetector : DetectorBase
{
	[SerializeField] private Vector2 start;
	[SerializeField] private Vector2 end;
	[SerializeField] private bool worldSpace = true;
	
	/// <summary>
	/// Start point
	/// </summary>
	public Vector2 Start
	{
		get { return start; }
		set { start = value; }
	}

	/// <summary>
	/// End point
	/// </summary>
	public Vector2 End
	{
		get { return end; }
		set { end = value; }
	}

	/// <summary>
	/// If true, all point will be transform to world space
	/// </summary>
	public bool WorldSpace
	{
		get { return worldSpace; }
		set { worldSpace = value; }
	}

	protected override GameObject FixedUpdateDetection() {
		Vector2 start = this.start;
		Vector2 end = this.end;

		// With worldSpace off, start and end are local and follow the object's transform every
		// step.
		if (!worldSpace) {
			start = transform.TransformPoint(start);
			end = transform.TransformPoint(end);
		}

		// Only targetMask is tested, so obstacles do not block this detector. The first hit from
		// start to end becomes the target.
		RaycastHit2D hit = Physics2D.Linecast(start, end, targetMask);

	    if (hit)
	    {
		    return hit.transform.gameObject;
		}
		
		return null;
	}
	
	
	private void OnDrawGizmosSelected() {
		Vector2 start = this.start;
		Vector2 end = this.end;

		// Uses the same conversion as detection, so the gizmo matches the sensed line.
		if (!worldSpace) {
			start = transform.TransformPoint(start);
			end = transform.TransformPoint(end);
		}

		// Изменение цвета гизма
        Gizmos.color = Color.cyan;

		// Отрисовка линии
        Gizmos.DrawLine(start, end);
	}
}
