/*
 * Sets the object's scale once on wake to the main camera's half-height and half-width, times
 * multiplier.
 */
using UnityEngine;

public class FillerScaler : MonoBehaviour
{
    [SerializeField]
    private float multiplier = 1;

    private void Awake()
    {
        var height = Camera.main.orthographicSize;
        // For example, size 5 and aspect 1.6 give a scale of 8 by 5.
        var width = height * Camera.main.aspect;
        transform.localScale = new Vector3(width * multiplier, height * multiplier, 1);
    }
}
