/*
 * Kinds of level chunk, numbered 0 to 5 under the Flags attribute.
 */
using System;
using UnityEngine;


[Flags]
public enum ChunkType
{
    Normal = 0,
    Corridor = 1,
    Landing = 2,
    Zero = 3,
    Entrance = 4,
    Exit = 5
}
