using Spine.Unity;
using SYLELIX;
using UnityEngine;

/// <summary>
/// A pooled one-shot Spine effect ("Collect", "Smoke"): Play runs its animation once, and after
/// duration seconds the object goes back to its pool.
/// </summary>
public class SpinePlay : MonoBehaviour
{
    public SkeletonAnimation spine;
    public string animationName = "animation";
    public float duration = 1f;

    float m_timer;

    public void Play()
    {
        spine.PlayAnimation(animationName, false, 0f);
        m_timer = duration;
    }

    void Update()
    {
        if (m_timer <= 0) return;
        m_timer -= Time.deltaTime;
        if (m_timer <= 0) gameObject.Despawn();
    }
}
