/*
 * A Graphic subclass that only overrides material as a plain get/set property.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaycastInterceptor : Graphic
{
    public override Material material { get; set; }
}
