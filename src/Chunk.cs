using UnityEngine;

/// <summary>
/// A piece of a generated level, laid side by side with the others from its left edge. Middle
/// chunks also carry a TilemapGroup, where enemies are placed.
/// </summary>
public class Chunk : MonoBehaviour
{
	public ChunkType type;
	public float width;
}
