// TEMPORARY compile shims for issue 6; the issue replaces them with the real classes.
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class Pattern { }
