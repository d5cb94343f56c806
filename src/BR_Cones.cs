/*
 * In edit mode, spreads the children evenly around a circle of the given radius.
 */
using UnityEngine;

public class BR_Cones : MonoBehaviour
{
    public float radius = 30;
    void OnDrawGizmos() {
        if (!Application.isPlaying) {
            var i = 0;
            foreach (Transform t in transform) {
                var size = t.GetComponent<RectTransform>().sizeDelta;
                float scale = size.y / size.x;
                // Angle 0 maps to (0, 1), the top, and the angles go clockwise. For example, four
                // children sit at the top, right, bottom and left.
                float angle = (360.0f / transform.childCount) * i * Mathf.Deg2Rad;
                // X is divided by each child's height/width ratio. A 20×40 child gets ratio 2, so
                // its x offset is halved. Every child needs a RectTransform and a non-zero width.
                t.localPosition = new Vector3(Mathf.Sin(angle) / scale, Mathf.Cos(angle), 0) * radius;

                i++;
            }
        }
    }
}
