/*
 * Forces every listed view active during Awake so each one initialises, then on the first
 * LateUpdate restores their saved active states and turns itself off.
 */
using UnityEngine;
using SYLELIX;

public class UILoader : MonoBehaviour
{

    public UIView[] views;
    public bool[] states;

    bool m_loaded;

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            // In the editor, refills the list with all child views, inactive ones included.
            views = GetComponentsInChildren<UIView>(true);
        }
    }
    void Awake()
    {
        states = new bool[views.Length];
        for (int i = 0; i < views.Length; i++)
        {
            states[i] = views[i].gameObject.activeSelf;
            views[i].gameObject.SetActive(true);
        }
    }
    void LateUpdate()
    {
        if (m_loaded) { enabled = false; return; }
        for (int i = 0; i < views.Length; i++)
        {
            views[i].gameObject.SetActive(states[i]);
        }
        m_loaded = true;
    }
}
