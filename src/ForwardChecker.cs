/*
 * Casts three parallel rays along the object's local right axis, from points spread vertically
 * around an offset. Every physics step it publishes which rays hit and the nearest hit distance.
 * It sets the global Physics2D query options to its own values only for these casts and restores
 * them afterward. The gizmo draws the same three rays.
 */
using UnityEngine;

/// <summary>
/// Custom ray checker
/// </summary>
public class ForwardChecker : MonoBehaviour
{
    [SerializeField] private Vector2 offset;
    [SerializeField] private float rayLength;
    [SerializeField] private float verticalSeparation;
    [SerializeField] private LayerMask collisionMask;
    [SerializeField] private bool queriesStartInColliders;
    [SerializeField] private bool queriesHitTriggers;
    
    /// <summary>
    /// Set to true, if top ray detect collision
    /// </summary>
    public bool top;
    
    /// <summary>
    /// Set to true, if center ray detect collision
    /// </summary>
    public bool center;
    
    /// <summary>
    /// Set to true, if bottom ray detect collision
    /// </summary>
    public bool bottom;
    
    /// <summary>
    /// Nearest hit among the three rays, or float.MaxValue when none hit; it is updated each
    /// FixedUpdate.
    /// </summary>
    [HideInInspector]
    public float distance;


    /// <summary>
    /// Return true, if all rays detect collision
    /// </summary>
    public bool all => top && bottom && center;
    
    /// <summary>
    /// Return true, if any ray detect collision
    /// </summary>
    public bool any => top || bottom || center;


    /// <summary>
    /// Return ray length
    /// </summary>
    public float RayLength => rayLength;
    
    private void FixedUpdate()
    {
        top = bottom = center = false;
        
        // The top and bottom rays sit half the separation above and below the offset, so a
        // separation of 1 puts them at +0.5 and -0.5 local units.
        var topRayPoint = transform.TransformPoint(new Vector2(0, verticalSeparation / 2) + offset);
        var centerRayPoint = transform.TransformPoint(offset);
        var bottomRayPoint = transform.TransformPoint(new Vector2(0, -verticalSeparation / 2) + offset);

        // queriesStartInColliders and queriesHitTriggers are global settings, so the old values
        // are saved here and put back after the casts.
        bool queriesStartInCollidersWas = Physics2D.queriesStartInColliders;
        bool queriesHitTriggersWas = Physics2D.queriesHitTriggers;
        
        Physics2D.queriesStartInColliders = queriesStartInColliders;
        Physics2D.queriesHitTriggers = queriesHitTriggers;
        // TransformVector applies both rotation and scale, so a negative x scale casts the rays to
        // the left.
        var topHit = Physics2D.Raycast(topRayPoint, transform.TransformVector(Vector2.right),
            rayLength, collisionMask);
        var centerHit = Physics2D.Raycast(centerRayPoint, transform.TransformVector(Vector2.right),
            rayLength, collisionMask);
        var bottomHit = Physics2D.Raycast(bottomRayPoint, transform.TransformVector(Vector2.right),
            rayLength, collisionMask);
        Physics2D.queriesStartInColliders = queriesStartInCollidersWas;
        Physics2D.queriesHitTriggers = queriesHitTriggersWas;

        top = topHit;
        center = centerHit;
        bottom = bottomHit;
        // Starting from float.MaxValue lets any real hit replace it; with hits of 0.8 on the
        // center ray and 0.5 on the bottom ray, distance ends at 0.5.
        distance = float.MaxValue;
        
        if(top && distance > topHit.distance) distance = topHit.distance;
        if(center && distance > centerHit.distance) distance = centerHit.distance;
        if(bottomHit && distance > bottomHit.distance) distance = bottomHit.distance;
    }

    private void OnDrawGizmosSelected()
    {
        var topRayPoint = transform.TransformPoint(new Vector2(0, verticalSeparation / 2) + offset);
        var centerRayPoint = transform.TransformPoint(offset);
        var bottomRayPoint = transform.TransformPoint(new Vector2(0, -verticalSeparation / 2) + offset);

        Gizmos.color = Color.red;

        Gizmos.DrawRay(topRayPoint, transform.TransformVector(Vector2.right) * rayLength);
        Gizmos.DrawRay(centerRayPoint, transform.TransformVector(Vector2.right) * rayLength);
        Gizmos.DrawRay(bottomRayPoint, transform.TransformVector(Vector2.right) * rayLength);
    }
}
