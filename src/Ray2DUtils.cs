/*
 * Reports whether a collider on layerMask lies inside a view cone and a raycast toward it hits.
 */
using UnityEngine;

public static class Ray2DUtils {
    public static bool ConeRaycast(Vector2 origin, Vector2 direction, float angle, float distance, int layerMask) {
        var overlap = Physics2D.OverlapCircle(origin, distance, layerMask);
        if (overlap) {
            var overlapVector = (Vector2) overlap.transform.position - origin;
            // angle is the cone's full width, so 90 accepts a target within 45 degrees of
            // direction on either side. Only the single collider returned by OverlapCircle is
            // tested.
            if (Vector2.Angle(overlapVector, direction) < angle / 2) {
                var hit = Physics2D.Raycast(origin, overlapVector, distance, layerMask);
                if (hit) {
                    return true;
                }
            }
        }
        return false;
    }
}
