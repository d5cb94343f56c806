using UnityEngine;
using UnityEngine.UI;

public class ImageFix : MonoBehaviour {
    private void OnDrawGizmos()
    {
        // Includes inactive children; only images without a sprite get the white one.
        foreach(var x in this.GetComponentsInChildren<Image>(true))
        {
            if(x.sprite == null)
            {
                x.sprite = Resources.Load<Sprite>("_OTHER/WHITE");
            }
        }
    }
}
