/*
 * Enums for a tilemap editor: collider shapes and dimensions, autotiling sources, blend modes,
 * parameter types, tile collider kinds, color paint modes and per-tile flags.
 */
using System;

namespace CreativeSpore.SuperTilemapEditor
{
    public enum e2DColliderType
    {
        EdgeCollider2D = 0,
        PolygonCollider2D = 1
    }

    /// <summary>
    /// The values are powers of two, so autotiling sources combine; for example, Self | Group is 5.
    /// </summary>
    [Flags]
    public enum eAutotilingMode
    {
        Self = 1,
        Other = 2,
        Group = 4,
        EmptyCells = 8,
        TilemapBounds = 16
    }

    public enum eBlendMode
    {
        AlphaBlending,
        Additive,
        Subtractive,
        Multiply,
        Divide
    }

    public enum eColliderType
    {
        None,
        _2D,
        _3D
    }

    public enum eParameterType
    {
        None,
        Bool,
        Int,
        Float,
        Object,
        String
    }

    public enum eTileCollider
    {
        None,
        Full,
        Polygon
    }

    public enum eTileColorPaintMode
    {
        Tile,
        Vertex
    }

    /// <summary>
    /// Per-tile bits that combine; for example, Rot90 | FlipH is 10.
    /// </summary>
    [Flags]
    public enum eTileFlags
    {
        None = 0,
        Updated = 1,
        Rot90 = 2,
        FlipV = 4,
        FlipH = 8
    }
}
