/*
 * Contract for objects that expose an AutoUpdate method.
 */
using UnityEngine;

public interface IAutoUpdateble
{
    void AutoUpdate();
}
