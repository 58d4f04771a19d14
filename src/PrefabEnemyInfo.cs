using CreativeSpore.SuperTilemapEditor;
using UnityEngine;

/// <summary>
/// Spawns its prefab where its pattern fits in the chunk's pattern layer.
/// </summary>
public class PrefabEnemyInfo : EnemyInfo
{
	[SerializeField] private GameObject prefab;

	public override bool CanBeSpawned(int x, int y, TilemapGroup tilemapGroup)
	{
		return pattern.Fits(tilemapGroup[patternLayerName], x, y);
	}

	public override void Spawn(Vector2 worldPosition)
	{
		Instantiate(prefab, worldPosition, Quaternion.identity);
	}
}
