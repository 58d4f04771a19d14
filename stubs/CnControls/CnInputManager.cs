// Working replacement for CnControls' CnInputManager: axes and buttons are set by the host or a test between frames.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public class CnInputManager
    {
        class Button { public bool pressed; public int downFrame = -1; }
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName); // no smoothing here: both are the set value
        public static bool GetButtonDown(string buttonName) => buttons.TryGetValue(buttonName, out var b) && b.pressed && b.downFrame == Time.frameCount;

        /// <summary>Host/test input: the axis value from now on (clamped to -1..1).</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = System.Math.Clamp(value, -1f, 1f);

        /// <summary>Host/test input, set between frames: a change from up to down (or down to up) shows in GetButtonDown during the next frame only.</summary>
        public static void SetButton(string buttonName, bool pressed)
        {
            if (!buttons.TryGetValue(buttonName, out var b)) buttons[buttonName] = b = new Button();
            if (b.pressed == pressed) return;
            b.pressed = pressed;
            if (pressed) b.downFrame = Time.frameCount + 1;
        }

        /// <summary>Clears all input (Engine.Reset calls it).</summary>
        internal static void Reset() { axes.Clear(); buttons.Clear(); }
    }
}
