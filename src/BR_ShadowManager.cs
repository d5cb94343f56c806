/*
 * Keeps one shadow sprite renderer per registered caster per light. LateUpdate tops up each
 * caster's list from the free stack or from new objects, and then has the caster fit shadow i to
 * light i. Unregister hides a caster's shadows and stacks them for reuse. The lights are read once
 * at Start.
 */
using System.Collections.Generic;
using SYLELIX;
using UnityEngine;

/// <summary>
/// Owns one shadow renderer per registered caster and light, and fits each shadow every frame.
/// Lights are the scene's BR_LightSources, found at Start.
/// </summary>
public class BR_ShadowManager : SingletonMono<BR_ShadowManager>
{
    public float alphaFactor = 0.5f;
    public float lengthFactor = 1f;
    public Sprite shadowSprite;

    /// <summary>
    /// This stays empty until Start, so an earlier LateUpdate adds and fits nothing.
    /// </summary>
    BR_LightSource[] m_lights = new BR_LightSource[0];
    readonly Dictionary<BR_ShadowCaster, List<SpriteRenderer>> m_shadows = new Dictionary<BR_ShadowCaster, List<SpriteRenderer>>();
    readonly Stack<SpriteRenderer> m_free = new Stack<SpriteRenderer>();

    public void Register(BR_ShadowCaster caster)
    {
        // A repeated registration is ignored and keeps the shadows already made.
        if (!m_shadows.ContainsKey(caster))
            m_shadows.Add(caster, new List<SpriteRenderer>());
    }

    /// <summary>
    /// The caster's shadows are hidden and kept for reuse.
    /// </summary>
    public void Unregister(BR_ShadowCaster caster)
    {
        List<SpriteRenderer> shadows;
        if (!m_shadows.TryGetValue(caster, out shadows))
            return;
        m_shadows.Remove(caster);
        foreach (var s in shadows)
        {
            // Destroyed renderers are left out of the free stack.
            if (s == null) continue;
            s.gameObject.SetActive(false);
            m_free.Push(s);
        }
    }

    void Start()
    {
        m_lights = FindObjectsOfType<BR_LightSource>();
    }

    void LateUpdate()
    {
        foreach (var pair in m_shadows)
        {
            var shadows = pair.Value;
            // Lists only grow, so if there are fewer lights than shadows the extra shadows are
            // left as they are.
            while (shadows.Count < m_lights.Length)
                shadows.Add(GetShadow());
            for (var i = 0; i < m_lights.Length; i++)
                pair.Key.CalibrateShadow(shadows[i], m_lights[i]);
        }
    }

    SpriteRenderer GetShadow()
    {
        if (m_free.Count > 0)
        {
            var free = m_free.Pop();
            free.gameObject.SetActive(true);
            return free;
        }
        // A new shadow is placed under the manager and coloured black.
        var go = new GameObject("Shadow");
        go.transform.SetParent(transform);
        var sr = go.AddComponent<SpriteRenderer>();
        sr.color = Color.black;
        return sr;
    }
}
