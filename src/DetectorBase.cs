using UnityEngine;


/// <summary>
/// Base class for detectors
/// </summary>
public abstract class DetectorBase : MonoBehaviour
{
    public LayerMask targetMask;
    public LayerMask obstacleMask;

    private GameObject cachedTarget;

    /// <summary>
    /// On target detected handler
    /// </summary>
    public event System.Action<GameObject> OnTargetDetected = delegate { };
    
    /// <summary>
    /// On target missed detector
    /// </summary>
    public event System.Action<GameObject> OnTargetMissed = delegate { };
    
    /// <summary>
    /// Return true, if detector detected any
    /// </summary>
    public bool detected => cachedTarget != null;
    
    /// <summary>
    /// Return current target
    /// </summary>
    public GameObject target => cachedTarget;
    
    /// <summary>
    /// Called once per physics step. Return the current target, or null for none.
    /// </summary>
    protected abstract GameObject FixedUpdateDetection();
    private void FixedUpdate()
    {
	    var prevTarget = cachedTarget;
	    cachedTarget = FixedUpdateDetection();
	    // Events fire only on a change. When the target switches, the detected event for the new
	    // one runs before the missed event for the old one.
	    if (!Equals(prevTarget, cachedTarget))
	    {
		    if (cachedTarget != null) OnTargetDetected(cachedTarget);
		    if (prevTarget != null) OnTargetMissed(prevTarget);
	    }
	    
    }
    
}
