/*
 * Moves an object from where it is at Begin to pos; each Sample blends the two by f and writes the
 * result through Set, which picks the same field that Get read.
 */
using UnityEngine;

/// <summary>
/// Moves the object: a RectTransform by its anchoredPosition, any other Transform by its
/// localPosition.
/// </summary>
public class TweenPosition : UITweener
{
    Vector3 from, to;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var tween = Prepare<TweenPosition>(go);
        // The start is read with Get, so it is in the same space that Set writes.
        tween.from = Get(go.transform);
        tween.to = pos;
        tween.Play(duration);
        return tween;
    }

    protected override void Sample(float f)
    {
        Set(transform, Vector3.Lerp(from, to, f));
    }

    internal static Vector3 Get(Transform t)
    {
        var rect = t as RectTransform;
        return rect != null ? (Vector3)rect.anchoredPosition : t.localPosition;
    }

    internal static void Set(Transform t, Vector3 position)
    {
        var rect = t as RectTransform;
        // A RectTransform keeps only x and y, so the z of the target is dropped.
        if (rect != null) rect.anchoredPosition = position;
        else t.localPosition = position;
    }
}
