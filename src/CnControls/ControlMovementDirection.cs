/*
 * Movement axes as flags, where Both is 3, Horizontal and Vertical combined.
 */
using System;

namespace CnControls
{
    [Flags]
    public enum ControlMovementDirection
    {
        Horizontal = 1,
        Vertical = 2,
        Both = 3
    }
}
