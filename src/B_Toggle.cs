using UnityEngine;

/// <summary>
/// An on/off switch: shows the on or the off object.
/// </summary>
public class B_Toggle : MonoBehaviour
{
    public GameObject on;
    public GameObject off;

    public void SetState(bool on)
    {
        this.on.SetActive(on);
        off.SetActive(!on);
    }
}
