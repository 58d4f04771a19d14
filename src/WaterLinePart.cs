/*
 * Data for one water segment: height and velocity, its GameObject and mesh, and 2D bounds.
 */
using UnityEngine;

public struct WaterLinePart
{
    public float height;
    public float velocity;

    public GameObject gameObject;
    public Mesh mesh;

    public Vector2 boundsMin;
    public Vector2 boundsMax;
}
