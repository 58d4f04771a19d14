/*
 * Four sides plus None, numbered 0 to 4 in the order Up, Right, Down, Left, None.
 */
using UnityEngine;

public enum Side
{
    Up,
    Right,
    Down,
    Left,
    None
}
