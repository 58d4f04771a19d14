/*
 * Provides a shared static Transform for a Root object. The first access finds an existing Root in
 * the scene, or creates an empty one, and caches its transform. Destroying that Root clears the
 * cache, so the next access looks again.
 */
using UnityEngine;

public class Root : MonoBehaviour {
    private static Transform _transform;

    public static Transform transform {
        get {
            if (_transform == null) {
                var root = FindObjectOfType<Root>();
                if (root == null) {
                    var go = new GameObject("Root");
                    go.AddComponent<Root>();
                    _transform = go.transform;
                } else {
                    _transform = root.gameObject.transform;
                }
            }
            return _transform;
        }
    }

    private void OnDestroy() {
        _transform = null;
    }
}
