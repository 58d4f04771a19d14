using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class ExitIcon : MonoBehaviour
{
	public RectTransform marker;
	private Transform exit;
	private RectTransform rectTransform;
	private List<Vector3> path = new List<Vector3>();

	/// <summary>
	/// Expects an object tagged Finish; if none exists, exit stays null and Update fails.
	/// </summary>
	private void Start ()
	{
		rectTransform = transform as RectTransform;
		var exitObject = GameObject.FindGameObjectWithTag("Finish");
		if (exitObject != null)
			exit = exitObject.transform;
	}

	private void Update()
	{
		path.Clear();

		Rect rect = rectTransform.rect;
		Bounds bounds = new Bounds();
		// World-space bounds of this rect; the marker sits on the exit when inside, or is clamped
		// to the rect border otherwise.
		bounds.SetMinMax(transform.TransformPoint(rect.min), transform.TransformPoint(rect.max));

		if (bounds.Contains(exit.position))
		{
			marker.position = exit.position;
			// Inside the rect the marker is flipped to point down at the exit.
			marker.localEulerAngles = new Vector3(0, 0, -180f);
		}
		else
		{
			path.Add(bounds.min); //нижняя левая
			path.Add(new Vector2(bounds.min.x, bounds.max.y)); //верхняя левая
			path.Add(bounds.max); // верхняя правая
			path.Add(new Vector2(bounds.max.x, bounds.min.y)); //нижняя правая
			// The first corner repeats to close the loop so all four edges are tested.
			path.Add(bounds.min); //нижняя левая

			marker.position = NearestPathPoint(path.ToArray(), exit.position);
			var lookAt = exit.position - marker.position;
			// Rotates the marker's up axis toward the exit.
			marker.rotation = Quaternion.LookRotation(Vector3.forward, lookAt);
		}
	}

	/// <summary>
	/// Parameter t is the projection of point onto the segment in units of its length, clamped to
	/// the ends.
	/// </summary>
	static public Vector3 NearestSegmentPoint(Vector3 start, Vector3 end, Vector3 point)
	{
		float length2 = (end - start).sqrMagnitude;
		//последовательный сегмент состоит из одной точки
		if (length2 == 0)
			return start;

		//расчитать длину перпендикуляра
		float t = ((point.x - start.x) * (end.x - start.x) + (point.y - start.y) * (end.y - start.y) + (point.z - start.z) * (end.z - start.z)) / length2;
		//перпендикуляр падает за пределами первой точки, что означает, что первая точка является ближайшей
		if (t < 0)
			return start;
		//перпендикуляр падает за пределами второй точки, что означает, что вторая точка является ближайшей
		else if (t > 1)
			return end;
		//перпендикуляр падает в пределы двух точек
		return new Vector3(start.x + t * (end.x - start.x), start.y + t * (end.y - start.y), start.z + t * (end.z - start.z));

	}

	static public float SqrDistanceSegmentPoint(Vector3 start, Vector3 end, Vector3 point, out Vector3 nearestPoint)
	{
		//ближайшую точку
		nearestPoint = NearestSegmentPoint(start, end, point);
		//расчет расстояния квадрата
		return (nearestPoint - point).sqrMagnitude;
	}

	/// <summary>
	/// Returns the closest point over consecutive segments; a single-point path returns that point.
	/// </summary>
	static public Vector2 NearestPathPoint(Vector3[] path, Vector3 point)
	{
		Vector3 nearestPoint = path[0];
		float currentDistance = Mathf.Infinity;

		for (int i = 1; i < path.Length; i++)
		{
			Vector3 currentNearest = Vector3.zero;
			float sqrDist = SqrDistanceSegmentPoint(path[i - 1], path[i], point, out currentNearest);
			if (currentDistance > sqrDist)
			{
				currentDistance = sqrDist;
				nearestPoint = currentNearest;
			}
		}

		return nearestPoint;
	}
}
