// Plain stand-in for Super Tilemap Editor: a group of named tilemaps holding a grid of tile data, only what the level generator reads.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
    public static class Tileset
    {
        /// <summary>The tile data of an empty cell.</summary>
        public const uint k_TileData_Empty = 0xFFFFFFFF;
    }

    /// <summary>The tilemaps of a chunk: the STETilemap components of its children, found by name.</summary>
    public class TilemapGroup : MonoBehaviour
    {
        public STETilemap this[string name] => GetComponentsInChildren<STETilemap>(true).FirstOrDefault(t => t.name == name);
    }

    /// <summary>A grid of tile data with one-unit cells: MinGridX..MaxGridY bound the cells that hold tiles; SetTileData is how a test fills it.</summary>
    public class STETilemap : MonoBehaviour
    {
        // A list, so Instantiate gives each clone its own copy of the cells.
        List<(int x, int y, uint data)> cells = new List<(int x, int y, uint data)>();

        public int MinGridX => cells.Count == 0 ? 0 : cells.Min(c => c.x);
        public int MaxGridX => cells.Count == 0 ? 0 : cells.Max(c => c.x);
        public int MinGridY => cells.Count == 0 ? 0 : cells.Min(c => c.y);
        public int MaxGridY => cells.Count == 0 ? 0 : cells.Max(c => c.y);

        /// <summary>Tileset.k_TileData_Empty for an empty cell.</summary>
        public uint GetTileData(int gridX, int gridY)
        {
            foreach (var c in cells) if (c.x == gridX && c.y == gridY) return c.data;
            return Tileset.k_TileData_Empty;
        }

        /// <summary>k_TileData_Empty erases the cell.</summary>
        public void SetTileData(int gridX, int gridY, uint tileData)
        {
            cells.RemoveAll(c => c.x == gridX && c.y == gridY);
            if (tileData != Tileset.k_TileData_Empty) cells.Add((gridX, gridY, tileData));
        }
    }

    public static class TilemapUtils
    {
        /// <summary>Centre of the cell, local to the tilemap.</summary>
        public static Vector2 GetTileCenterPosition(STETilemap tilemap, int gridX, int gridY) => new Vector2(gridX + 0.5f, gridY + 0.5f);
    }
}
