/*
 * On Start, rotates the object by -359 degrees about z every 5 seconds at a linear pace, looping
 * forever and ignoring the time scale.
 */
using DG.Tweening;
using UnityEngine;

public class Rotator : MonoBehaviour
{
    void Start()
    {
        transform.DOBlendableLocalRotateBy(new Vector3(0, 0, -359), 5, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1).SetUpdate(true);
    }
}
