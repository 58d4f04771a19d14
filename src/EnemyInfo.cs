/*
 * Describes one spawnable enemy with a chance, a distance and a pattern; each subclass decides
 * tile validity and does the spawning.
 */
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;

public abstract class EnemyInfo : MonoBehaviour
{
	[Range(0, 1)] public float probability;
	public float distance;
	public string patternLayerName;
	public Pattern pattern;

	public abstract bool CanBeSpawned(int x, int y, TilemapGroup tilemapGroup);

	public abstract void Spawn(Vector2 worldPosition);
}
