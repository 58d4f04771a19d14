// TEMPORARY compile shims for issue 3; the issue replaces them with the real classes.
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class Player : MonoBehaviour { public event Action<PlayerState, PlayerState> onStateChanged = delegate { }; }
public class PlayerInput : MonoBehaviour { }
public class CameraFollow : SceneSingleton<CameraFollow> { public Transform target; public Vector3 offset; public void SetTarget(Transform t) { } public void SetPosition(Vector3 p) { } public void Shake(float s) { } }
