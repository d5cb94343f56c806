using UnityEngine;

/// <summary>
/// Turns its group of hands about z, speed degrees per second (the "Rotators" mechanic).
/// </summary>
public class RotateGroup : MonoBehaviour
{
    public float speed = 45f;

    void Update()
    {
        var angles = transform.localEulerAngles;
        angles.z += speed * Time.deltaTime;
        transform.localEulerAngles = angles;
    }
}
