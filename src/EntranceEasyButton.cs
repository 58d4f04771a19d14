/*
 * A UI element that records where it starts on Awake. Whenever the pointer enters, it jumps to a
 * random spot within 3 units of that recorded point, so the jumps never accumulate. ResetPosition
 * restores its anchored position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EntranceEasyButton : MonoBehaviour, IPointerEnterHandler
{
    private Vector3 position;
    private Vector2 anchoredPosition;

    private void Awake()
    {
        position = transform.position;
        anchoredPosition = ((RectTransform)transform).anchoredPosition;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        transform.position = position + (Vector3)Random.insideUnitCircle * 3;
    }

    public void ResetPosition()
    {
        ((RectTransform)transform).anchoredPosition = anchoredPosition;
    }
}
