/*
 * Snaps a ScrollRect's content to the nearest child after a drag. Every frame, Update rereads the
 * children's local positions, finds the one closest to the content's anchored position, and raises
 * OnSnapChanged with its index and child whenever that changes. After a drag ends, once speed
 * along the chosen axis drops below FastSwipeThreshold, the content smooth-damps to that position.
 * SetElement jumps straight to an index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class SnapScrollRect : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    private ScrollRect scrollRect;
    private RectTransform container;

    public bool Horizontal = true;
    [Range(0.0f, 1f)]
    public float DecelerationRate = 5f;
    /// <summary>
    /// The speed below which settling starts; it is also SmoothDamp's maximum speed.
    /// </summary>
    public int FastSwipeThreshold = 100;

    /// <summary>
    /// -1 matches no index, so the first Update reports the nearest element.
    /// </summary>
    private int lastElement = -1;

    private List<Vector2> positions;
    private bool lerp;
    private int elementsCount;
    private int nearestElement;
    private Vector2 lerpVelocity;

    private void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
        container = scrollRect.content;
        elementsCount = container.childCount;

        positions = GetPositions(container);
    }

    private void Update()
    {
        // Recounted every frame so that children added after Awake are included.
        elementsCount = container.childCount;
        positions = GetPositions(container);

        nearestElement = GetNearestElement();
        if (nearestElement != lastElement)
        {
            if (OnSnapChanged != null)
            {
                OnSnapChanged.Invoke(nearestElement, container.GetChild(nearestElement).gameObject);
            }
            lastElement = nearestElement;
        }

        if (lerp)
        {
            float velocity;
            if (Horizontal)
            {
                velocity = scrollRect.velocity.x;
            }
            else
            {
                velocity = scrollRect.velocity.y;
            }
            // A fast fling is left to the ScrollRect's own inertia, and snapping waits until it
            // slows.
            if (Mathf.Abs(velocity) < FastSwipeThreshold)
            {
                Vector2 position = positions[nearestElement];
                container.anchoredPosition = Vector2.SmoothDamp(
                    container.anchoredPosition, position,
                    ref lerpVelocity, DecelerationRate, FastSwipeThreshold,
                    Time.deltaTime);
                // A squared distance of 0.25 is a distance of 0.5. Inside it, the content is
                // placed exactly and its inertia cleared so it does not drift.
                if (Vector2.SqrMagnitude(container.anchoredPosition - position) < 0.25f)
                {
                    container.anchoredPosition = position;
                    scrollRect.velocity = Vector2.zero;
                    lerp = false;
                }
            }
        }
    }

    public int GetNearestElement()
    {
        Vector2 commonPosition = container.anchoredPosition;

        // Squared distances avoid a square root. Ties keep the lower index, and with no children
        // the result is 0.
        float minMagnitude = float.MaxValue;
        int i_nearest = 0;
        for (int i = 0; i < elementsCount; ++i)
        {
            Vector2 normalVector = commonPosition - positions[i];
            float magnitude = Vector2.SqrMagnitude(normalVector);
            if (magnitude < minMagnitude)
            {
                minMagnitude = magnitude;
                i_nearest = i;
            }
        }
        return i_nearest;
    }

    [System.Serializable]
    public class ObjectEvent : UnityEvent<int, GameObject> { }

    public ObjectEvent OnSnapChanged;

    public void SetElement(int index)
    {
        // For example, with 4 elements, -1 becomes 0 and 9 becomes 3. The next Update then reports
        // the new element.
        index = Mathf.Clamp(index, 0, elementsCount - 1);

        container.anchoredPosition = positions[index];
    }

    #region IDragHandler implementation
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Dragging cancels any snap in progress.
        lerp = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        lerp = true;
        // Clears SmoothDamp's carried velocity so each snap starts from rest.
        lerpVelocity = Vector2.zero;
    }
    #endregion

    private List<Vector2> GetPositions(Transform tform)
    {
        List<Vector2> list = new List<Vector2>();
         
        for (int i = 0; i < tform.childCount; i++)
        {
            list.Add((Vector2)tform.GetChild(i).localPosition);
        }
        
        // Reversed, so index 0 holds the last child's position.
        list.Reverse();
        return list;
    }
}
