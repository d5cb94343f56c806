using SYLELIX;
using UnityEngine;

/// <summary>
/// Legacy sorting: puts every renderer under the object (sprites and Spine meshes) on one
/// sorting layer and order.
/// </summary>
public class SortingOrder : MonoBehaviour
{
    public static SortingOrder Begin(GameObject go, SortingMode mode)
    {
        return go.GetOrAddComponent<SortingOrder>();
    }

    public void SetSortingOrder(int order, string sortingLayer)
    {
        foreach (var r in GetComponentsInChildren<Renderer>(true))
        {
            r.sortingLayerName = sortingLayer;
            r.sortingOrder = order;
        }
    }
}
