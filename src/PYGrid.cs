using UnityEngine;

/// <summary>
/// Lays its active children out gap apart in sibling order: a column going down from the first,
/// or a row going right when horizontal.
/// </summary>
public class PYGrid : MonoBehaviour
{
    public float gap = 100f;
    public bool horizontal;

    /// <summary>
    /// The step from one child to the next.
    /// </summary>
    public Vector3 Step
    {
        get { return horizontal ? new Vector3(gap, 0, 0) : new Vector3(0, -gap, 0); }
    }

    /// <summary>
    /// Children are always placed at once; immediate is accepted for callers that ask for it.
    /// </summary>
    public void Reposition(bool immediate = false)
    {
        var i = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = Step * i;
            i++;
        }
    }
}
