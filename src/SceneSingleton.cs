/*
 * Static per-type slot for a scene object: subclasses assign instance themselves, and OnDestroy
 * clears it.
 */
using UnityEngine;

public class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour {
    public static T sceneInstance {
        get {
            return instance;
        }
    }

    protected static T instance;

    protected void OnDestroy() {
        instance = null;
    }
}
