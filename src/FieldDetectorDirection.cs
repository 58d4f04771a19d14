using UnityEngine;

public partial class FieldDetector
{
	/// <summary>
	/// The unit vector angle degrees counter-clockwise from +X. With angleIsLocal the object's own z
	/// rotation is added first.
	/// </summary>
	public Vector3 DirFromAngle(float angle, bool angleIsLocal)
	{
		if (angleIsLocal)
		{
			angle += transform.eulerAngles.z;
		}
		return new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
	}
}
