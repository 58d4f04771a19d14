using UnityEngine;

/// <summary>
/// Editor arcs drawn from line segments.
/// </summary>
public static class GizmosUtils
{
	private const int segments = 32;

	/// <summary>
	/// The arc starts at from and sweeps angle degrees around normal.
	/// </summary>
	public static void DrawWireArc(Vector3 center, Vector3 normal, Vector3 from, float angle, float radius, Color color)
	{
		Gizmos.color = color;
		var last = ArcPoint(center, normal, from, 0, radius);
		for (var i = 1; i <= segments; i++)
		{
			var point = ArcPoint(center, normal, from, angle * i / segments, radius);
			Gizmos.DrawLine(last, point);
			last = point;
		}
	}

	/// <summary>
	/// Filled with lines from the centre to the arc.
	/// </summary>
	public static void DrawSolidArc(Vector3 center, Vector3 normal, Vector3 from, float angle, float radius, Color color)
	{
		Gizmos.color = color;
		for (var i = 0; i <= segments; i++)
		{
			Gizmos.DrawLine(center, ArcPoint(center, normal, from, angle * i / segments, radius));
		}
	}

	private static Vector3 ArcPoint(Vector3 center, Vector3 normal, Vector3 from, float angle, float radius)
	{
		return center + Quaternion.AngleAxis(angle, normal) * from.normalized * radius;
	}
}
