/*
 * Moves its own transform at a constant speed along the enabled axes and wraps each child tile to
 * the far end once it passes the screen edge, forming an endless strip. Reset returns to the start
 * position and lays the children back-to-back. In the editor, gizmo drawing re-collects the
 * children and lays them out again on every repaint.
 */
using UnityEngine;
using System.Collections.Generic;
using SYLELIX;

public class BR_ScrollingBG : MonoBehaviour {

    /// <summary>
    /// Screen area, centred on startPosition, that Bound uses to decide when a tile has left.
    /// </summary>
    public Vector2 screenSize = Constants.SCREEN_SIZE;
    /// <summary>
    /// Re-collected only by Calibrate in the editor; play mode uses the serialized list.
    /// </summary>
    [SerializeField] List<Transform> objects = new List<Transform>();

    public bool horizontal;
    public bool vertical;

    public float speed;
    /// <summary>
    /// Spacing between tiles, used for both layout and wrapping.
    /// </summary>
    public Vector2 size;
    
    public Vector3 startPosition;

    bool m_paused;

    #region Public -   Methods

    public void Pause(bool isPaused)
    {
        m_paused = isPaused;
    }

    public void Reset()
    {
        // In edit mode the transform stays put and only the children are laid out.
        if(Application.isPlaying)
        transform.position = startPosition;

        for (int i = 0; i < transform.childCount; i++)
        {
            // The last child goes at 0 and earlier children further along; e.g. three children
            // with size.x 10 get 20, 10 and 0.
            this.transform.GetChild(transform.childCount - i - 1).localPosition = new Vector3((horizontal ? i * size.x : 0), (vertical ? i * size.y : 0), 0);
        }
    }
    #endregion

    #region Private-   Methods

    void Calibrate()
    {
        objects = new List<Transform>(PYUtil.GetChildren(transform));
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            Calibrate();
            Reset();
            Gizmos.color = Color.green;
            DrawBox(screenSize);
        }
    }

    // Simple edit method to draw a box.
    private void DrawBox(Vector2 size, Vector2 center = new Vector2())
    {
        Vector2 a = center - size / 2;
        Vector2 b = center + size / 2;

        Gizmos.DrawLine(new Vector3(a.x, a.y, 0), new Vector3(a.x, b.y, 0));
        Gizmos.DrawLine(new Vector3(a.x, b.y, 0), new Vector3(b.x, b.y, 0));
        Gizmos.DrawLine(new Vector3(b.x, b.y, 0), new Vector3(b.x, a.y, 0));
        Gizmos.DrawLine(new Vector3(b.x, a.y, 0), new Vector3(a.x, a.y, 0));
    }

    #endregion
    #region Unity

    void Awake()
    {
        startPosition = transform.position;
        Reset();
    }

    void Update () {

        if (m_paused) return;

        float dmove = speed * Time.deltaTime;

        this.transform.position += new Vector3((horizontal ? 1 : 0), (vertical ? 1 : 0), 0) * dmove;

        foreach (Transform child in objects)
        {
            Bound(child);
        }
    }

    void Bound(Transform trans)
    {
        // Measured from the start position, not from the current transform.
        Vector3 rel = (trans.position - startPosition);

        if (vertical)
        {
            // Beyond half the screen plus half a tile; e.g. screen 20 and tile 10 wrap past 15.
            if (speed > 0 && rel.y > (screenSize.y + size.y) / 2)
            {
                // Moves one tile beyond the current last sibling and becomes last itself, so the
                // next wrapped tile chains behind it.
                trans.position = transform.GetChild(objects.Count - 1).position - new Vector3(0, size.y, 0);
                trans.SetAsLastSibling();
            }

            if (speed < 0 && rel.y < -((screenSize.y + size.y) / 2))
            {
                trans.position = transform.GetChild(0).position + new Vector3(0, size.y, 0);
                trans.SetAsFirstSibling();
            }

        }

        if (horizontal)
        {
            if (speed > 0 && rel.x > (screenSize.x + size.x) / 2)
            {
                trans.position = transform.GetChild(objects.Count - 1).position - new Vector3(size.x, 0, 0);
                trans.SetAsLastSibling();
            }

            if (speed < 0 && rel.x < -((screenSize.x + size.x) / 2))
            {
                trans.position = transform.GetChild(0).position + new Vector3(size.x, 0, 0);
                trans.SetAsFirstSibling();
            }
        }
    }

    #endregion
}
