/*
 * Holds a light's intensity and radius, and draws that radius as a wire sphere in the editor.
 */
using UnityEngine;

public class BR_LightSource : MonoBehaviour
{
    public BR_LightSource()
    {
    }

    public float intensity = 1f;

    public float radius = 100f;

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(base.transform.position, this.radius);
    }
}
