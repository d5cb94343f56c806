/*
 * Whenever gizmos draw, gives each child Image without a sprite the _OTHER/WHITE sprite from
 * Resources; inactive children are included.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageFix : MonoBehaviour {
    private void OnDrawGizmos()
    {
        foreach(var image in this.GetComponentsInChildren<Image>(true))
        {
            if(image.sprite == null)
            {
                image.sprite = Resources.Load<Sprite>("_OTHER/WHITE");
            }
        }
    }
}
