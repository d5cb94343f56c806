using UnityEngine;

/// <summary>
/// A field prop (a banner) that a new run puts back: its start position, with every part shown
/// again.
/// </summary>
public class Respawnable : MonoBehaviour
{
    Vector3 m_start;

    void Start()
    {
        m_start = transform.localPosition;
    }

    public void Respawn()
    {
        transform.localPosition = m_start;
        foreach (Transform child in transform)
            child.gameObject.SetActive(true);
    }
}
