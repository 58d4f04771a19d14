/*
 * Scales each child of a ScrollRect's content every frame, using an AnimationCurve of the child's
 * distance from the content's anchored position. Start takes the scroll rect's width as the
 * reference distance, and DistanceForScale multiplies it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScaleScrollRect : MonoBehaviour
{
    public AnimationCurve ScaleCurve;

    private RectTransform container;

    public List<Vector2> positions;

    private float _defaultDistance;

    public float DistanceForScale = 1f;

    void Start()
    {
        container = GetComponent<ScrollRect>().content;
        RectTransform scrollSize = GetComponent<ScrollRect>().GetComponent<RectTransform>();
        _defaultDistance = scrollSize.rect.width;
    }

    void Update()
    {
        positions = GetPositions(container);
        Vector2 commonPos = container.anchoredPosition;

        for (int i = 0; i < positions.Count; i++)
        {
            Vector2 normalVector = commonPos - positions[i];
            // The curve input is 1 at zero distance and falls to 0 at the reference distance. For
            // example, with a width of 400 and DistanceForScale of 1, a distance of 100 evaluates
            // the curve at 0.75.
            float scaleFactor = ScaleCurve.Evaluate(1f - normalVector.magnitude / (_defaultDistance * DistanceForScale));

            // Beyond the reference distance, the scale is the value of the curve's first key.
            float minScale = ScaleCurve.keys[0].value;
            if (normalVector.magnitude < _defaultDistance * DistanceForScale)
            {
                container.GetChild(i).localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
            }
            else
            {
                container.GetChild(i).localScale = new Vector3(minScale, minScale, minScale);
            }
        }
    }

    public List<Vector2> GetPositions(Transform tform)
    {
        List<Vector2> list = new List<Vector2>();
        // Walks from the last child to the first, so index 0 holds the last child's position.
        for (int i = tform.childCount - 1; i >= 0; i--)
        {
            list.Add((Vector2)tform.GetChild(i).localPosition);
        }
        return list;
    }
}
