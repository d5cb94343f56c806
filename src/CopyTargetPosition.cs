/*
 * Each frame after other updates, moves this object onto the target's world position, working in
 * parent-local space for UI objects.
 */
using UnityEngine;

public class CopyTargetPosition : MonoBehaviour
{
    public Transform target;

    RectTransform rectTransform;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    void LateUpdate()
    {
        if (rectTransform != null)
        {
            // Converts the target's world point into the parent's local space before assigning it
            // as the anchored position.
            rectTransform.anchoredPosition = transform.parent.InverseTransformPoint(target.position);
        }
        else
        {
            transform.position = target.position;
        }
    }
}
