using System;
using SYLELIX;
using UnityEngine;

/// <summary>
/// A snapping carousel over a PYGrid: the grid slides so item itemIndex sits at the view's centre.
/// A drag moves the grid and snaps to the nearest item on release.
/// </summary>
public class PYScrollView : MonoBehaviour
{
    public PYGrid grid;
    public int itemIndex;
    public float snapSpeed = 10f;
    public Action<int> onIndexChanged;

    bool m_snapping;
    bool m_dragging;
    Vector3 m_dragStart;
    Vector3 m_gridStart;

    int Count
    {
        get
        {
            var count = 0;
            foreach (Transform child in grid.transform)
                if (child.gameObject.activeSelf) count++;
            return count;
        }
    }

    Vector3 Target
    {
        get { return -grid.Step * itemIndex; }
    }

    /// <summary>
    /// Goes to the item (clamped to the items shown); onIndexChanged fires when the index changes.
    /// </summary>
    public void SetIndex(int index, bool immediate = false)
    {
        index = Mathf.Clamp(index, 0, Mathf.Max(0, Count - 1));
        var changed = index != itemIndex;
        itemIndex = index;
        m_snapping = !immediate;
        if (immediate) grid.transform.localPosition = Target;
        if (changed && onIndexChanged != null) onIndexChanged(index);
    }

    /// <summary>
    /// Lays the grid out again and goes back to the first item.
    /// </summary>
    public void ResetPosition(bool immediate)
    {
        grid.Reposition(true);
        SetIndex(0, immediate);
    }

    public void AddItem(GameObject item)
    {
        item.transform.ReparentAndReset(grid.transform);
        grid.Reposition(true);
    }

    /// <summary>
    /// Ends any drag or glide where the grid is.
    /// </summary>
    public void Stop()
    {
        m_snapping = false;
        m_dragging = false;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_dragging = true;
            m_snapping = false;
            m_dragStart = Input.mousePosition;
            m_gridStart = grid.transform.localPosition;
        }
        if (m_dragging)
        {
            // Only the drag along the grid's axis counts, in items.
            var step = grid.Step;
            var drag = Input.mousePosition - m_dragStart;
            var items = (drag.x * step.x + drag.y * step.y) / (grid.gap * grid.gap);
            grid.transform.localPosition = m_gridStart + step * items;
            if (!Input.GetMouseButton(0))
            {
                m_dragging = false;
                var pos = grid.transform.localPosition;
                SetIndex(Mathf.RoundToInt(-(pos.x * step.x + pos.y * step.y) / (grid.gap * grid.gap)));
            }
        }
        if (m_snapping)
        {
            var pos = grid.transform.localPosition;
            grid.transform.localPosition = Vector3.Lerp(pos, Target, Mathf.Min(1, snapSpeed * Time.deltaTime));
            if ((grid.transform.localPosition - Target).sqrMagnitude < 1)
            {
                grid.transform.localPosition = Target;
                m_snapping = false;
            }
        }
    }
}
