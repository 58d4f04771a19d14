/*
 * Contract for anything that holds a settable target Transform.
 */
using UnityEngine;

public interface ITarget
{
    Transform target { get; set; }
}
