using System;
using UnityEngine;

/// <summary>
/// Inclusive float range set in the inspector.
/// </summary>
[Serializable]
public struct RangeFloat
{
	public float min;
	public float max;

	public float randomValue
	{
		get { return UnityEngine.Random.Range(min, max); }
	}
}
