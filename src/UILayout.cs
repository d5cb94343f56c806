using UnityEngine;

/// <summary>
/// Stacks its active children downwards in sibling order, spacing apart, the first at the top.
/// </summary>
public class UILayout : MonoBehaviour
{
    public float spacing = 100f;

    public void Reposition()
    {
        var y = 0f;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = new Vector3(0, y, 0);
            y -= spacing;
        }
    }
}
