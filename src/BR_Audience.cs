/*
 * In edit mode, on every gizmo draw, adds a BR_Fan to each transform returned by
 * PYUtil.GetChildren that lacks one.
 */
using UnityEngine;
using SYLELIX;

public class BR_Audience : MonoBehaviour
{

    void OnDrawGizmos() {
        if (!Application.isPlaying) {
            foreach (var t in PYUtil.GetChildren(transform)) {
                var f = t.GetComponent<BR_Fan>();
                if (f == null) { t.gameObject.AddComponent<BR_Fan>(); }
            }
        }
        
        
    }
	
}
