/*
 * Fills its transform with count copies of a prefab and lays them out in one of five arrangements.
 * In edit mode, OnDrawGizmos renames the group from the prefab and arrangement. It rebuilds the
 * children when count or key changes, runs the subclass hook OnEditorUpdate, and repositions every
 * child. Reset is the runtime path: it tops up missing children through pooling and repositions
 * them. Placement writes to children by index and skips indices past the child count.
 */
using UnityEngine;
using SYLELIX;

public class ItemGroup : MonoBehaviour 
{
    public enum Arrangement { Clump, Horizontal, Vertical, Diagonal, DiagonalReverse }

    [SerializeField] private Arrangement arrangement;
    [SerializeField, HideInInspector] public string key;
    [SerializeField, HideInInspector] public GameObject prefab;
    [SerializeField, HideInInspector] private Vector2 size;

    [SerializeField] public int spacing = 50;
    [SerializeField] public int count = 0;

    private Vector2 m_size = Vector2.zero;
    private int m_spacing = 0;
    /// <summary>
    /// These record the count and key last applied, so children are rebuilt only when those change.
    /// </summary>
    private int m_count = 0;
    private string m_key;

    private void OnDrawGizmos()
    {
        if(!Application.isPlaying)
        {
            if(prefab != null)
            {
                this.name = string.Format("OG_{0}_{1}", this.prefab.name, this.arrangement.ToString());

                if(m_count != count || m_key != key)
                {
                    m_key = key;
                    m_spacing = spacing;
                    m_count = count;
                    CalibrateItems();
                }
                
                OnEditorUpdate();
                // Positions are recomputed on every draw, so spacing or arrangement edits take
                // effect without a rebuild.
                CalibratePosition();
            }
        }
    }

    public void Reset()
    {
        if(prefab == null)
            return;

        if(count <= 0)
            return;

        Transform[] existing = PYUtil.GetChildren(this.transform);
        // Spawns only the shortfall between count and the existing children. Existing children
        // beyond count are left in place.
        for(int i = 0; i < count - existing.Length; i++)
        {
            var obj = PoolingUtils.Spawn(this.prefab);
            Util.ReparentAndReset(obj.transform, this.transform);
        }

        CalibratePosition();
    }

    public virtual void CalibrateItems()
    {
        var existing = PYUtil.GetChildren(this.transform);
        // Works only in edit mode: every child is destroyed, then count fresh copies are made with
        // "(Clone)" stripped from their names. DestroyImmediate is passed true, which also permits
        // destroying assets.
        if(!Application.isPlaying)
        {
            foreach(var i in existing)
                DestroyImmediate(i.gameObject, true);

            for(int i = 0; i < count; i++)
            {
                var obj = Instantiate(this.prefab);
                obj.name = obj.name.Replace("(Clone)", string.Empty);
                Util.ReparentAndReset(obj.transform, this.transform);
            }
        }
    }

    public virtual void OnCalibrateItem(GameObject obj)
    {

    }

    protected virtual void OnEditorUpdate()
    {
        
    }

    private void FIX_SIZE()
    {
        // A non-zero size from the prefab's ISizeable is moved into m_size, and the serialized
        // field is zeroed so it applies only once. Half the width (Clump or Horizontal) or half
        // the height is added to spacing. For example, size (100, 60) on Horizontal turns spacing
        // 50 into 100.
        size = prefab.GetComponent<ISizeable>().Size;

        if(size != Vector2.zero)
        {
            m_size = size;
            size = Vector2.zero;
            spacing += Mathf.RoundToInt(arrangement == Arrangement.Clump || arrangement == Arrangement.Horizontal ? m_size.x / 2 : m_size.y / 2);
        }
    }

    public void SetSpacing(int spacing)
    {
        if(this.spacing != spacing)
        {
            this.spacing = spacing;
            CalibratePosition();
        }
    }

    public virtual void CalibratePosition()
    {
        if(count <= 0)
        {
            return;
        }

        // A single item sits at the origin whatever the arrangement.
        if(count == 1)
        {
            AddObject(0, Vector3.zero);
            return;
        }

        switch(this.arrangement)
        {
            case Arrangement.Clump:
                ArrangeClump();
                break;

            case Arrangement.Horizontal:
                ArrangeHorizontal();
                break;

            case Arrangement.Vertical:
                ArrangeVertical();
                break;

            case Arrangement.Diagonal:
                ArrangeDiagonal(false);
                break;

            case Arrangement.DiagonalReverse:
                ArrangeDiagonal(true);
                break;
        }
    }

    private void AddObject(int index, Vector3 position)
    {
        // Indices with no matching child are ignored.
        if(index < this.transform.childCount)
        {
            this.transform.GetChild(index).localPosition = position;
        }
    }

    /// <summary>
    /// Uses the same centred offsets as the line layouts on both axes, so items step along a
    /// 45-degree line. Reverse mirrors x, giving the other diagonal.
    /// </summary>
    private void ArrangeDiagonal(bool reverse)
    {
        int index = 0;
        float t = 0.0f;
        while(t < 1.0f)
        {
            float value = t- 0.5f + 1.0f / (count * 2);
            this.AddObject(index, new Vector3(value * (reverse ? -1 : 1), value, 0) * spacing * 2 * count);
            index++;
            t += 1.0f / count;
        }
    }

    private void ArrangeVertical()
    {
        int index = 0;
        float t = 0.0f;

        while(t < 1.0f)
        {
            // Same as the horizontal layout, but along y.
            this.AddObject(index, new Vector3(0.0f, t - 0.5f + 1.0f / (count * 2), 0.0f) * spacing * 2 * count);
            index++;
            t += 1.0f / count;
        }
    }

    /// <summary>
    /// t steps by 1/count, and each offset is centred about zero, then scaled by 2 times spacing
    /// times count, so neighbours are 2 times spacing apart. For count 4 and spacing 50, the
    /// offsets −0.375, −0.125, 0.125 and 0.375 become x −150, −50, 50 and 150.
    /// </summary>
    private void ArrangeHorizontal()
    {
        int index = 0;
        float t = 0.0f;

        while(t < 1.0f)
        {
            this.AddObject(index, new Vector3(t - 0.5f + 1.0f / (count * 2), 0.0f, 0.0f) * spacing * 2 * count);
            index++;
            t += 1.0f / count;
        }
    }

    private void ArrangeClump()
    {
        // Items are spread evenly on a circle of radius spacing, starting at the top (sin 0, cos
        // 1). An even count is rotated half a step, so count 4 lands at 45, 135, 225 and 315
        // degrees.
        float offset = count % 2 == 0 ? 1.0f / (count * 2) : 0.0f;
        int index = 0;
        float t = 0.0f;

        while(t < 1.0f)
        {
            float arc = 360 * (t + offset) * Mathf.Deg2Rad;
            Vector3 pos = Vector3.zero;

            // Two items stay level on the x axis. Their angles of 90 and 270 give x of plus and
            // minus spacing.
            if(count == 2)
            {
                pos = new Vector3(Mathf.Sin(arc), 0.0f, 0.0f) * spacing;
            }
            else
            {
                pos = new Vector3(Mathf.Sin(arc), Mathf.Cos(arc), 0.0f) * spacing;
            }
            this.AddObject(index, pos);

            index++;
            t += 1.0f / (count);
        }
    }
}
