/*
 * Converts every UI Image under the target, inactive ones included, into a SpriteRenderer on the
 * same GameObject, keeping its sprite, tint and on-screen size. It then strips the Image and
 * CanvasRenderer components. The objects stay where they are in the hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;
using SYLELIX;
using UnityEngine.UI;

public class CanvasToWorldSpace : MonoBehaviour {
    public Transform target;
    public int pixelsPerUnit = 100;

    public void Operate()
    {
        if(target == null)
        {
            return;
        }

        Image[] images = target.GetComponentsInChildren<Image>(true);

        List<GameObject> delete = new List<GameObject>();

        int order = 1;
        foreach(var image in images)
        {
            delete.Add(image.gameObject);
            RectTransform uiRect = image.rectTransform;
            Sprite sprite = image.sprite;
            Color color = image.color;
            // sizeDelta is in pixels and sprite bounds are in world units, so the scale maps one
            // onto the other. For example, a 200-pixel-wide rect with a sprite 1 unit wide at 100
            // pixels per unit gives an x scale of 2.
            Vector3 newScale = new Vector3(uiRect.sizeDelta.x / sprite.bounds.size.x / this.pixelsPerUnit,
                                           uiRect.sizeDelta.y / sprite.bounds.size.y / this.pixelsPerUnit, 1);

            SpriteRenderer renderer = image.gameObject.AddComponent<SpriteRenderer>();
            renderer.color = color;
            renderer.sprite = sprite;
            renderer.transform.localScale = newScale;
            // Sorting order follows the order of GetComponentsInChildren, starting at 1, so images
            // found later draw on top.
            renderer.sortingOrder = order++;
        }

        // Components are removed only after every image has been read and converted.
        foreach(var obj in delete)
        {
            DestroyImmediate(obj.GetComponent<Image>());
            DestroyImmediate(obj.GetComponent<CanvasRenderer>());
        }
    }
}
