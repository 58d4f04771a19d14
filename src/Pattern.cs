using System;
using CreativeSpore.SuperTilemapEditor;

/// <summary>
/// Cells that must hold a tile (true) or stay empty (false), row by row from the top, the first
/// cell being the one tested: width 1 with { false, true } is an empty cell above a tile.
/// </summary>
[Serializable]
public class Pattern
{
	public int width = 1;
	public bool[] cells;

	public bool Fits(STETilemap tilemap, int x, int y)
	{
		for (var i = 0; i < cells.Length; i++)
			if ((tilemap.GetTileData(x + i % width, y - i / width) != Tileset.k_TileData_Empty) != cells[i])
				return false;
		return true;
	}
}
