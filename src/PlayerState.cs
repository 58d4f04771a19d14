/*
 * Player movement states, from None and Standing through jumping, wall jumping and sliding.
 */
using UnityEngine;

public enum PlayerState
{
    None, Standing, Running, Falling, Jumping, WallJumping, Sliding, SecondJumping
}
