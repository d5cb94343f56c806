using System;
using UnityEngine;
using UnityEngine.UI;
using SYLELIX;

/// <summary>
/// Base of the NGUI-style tweens: after delay, runs from the value at Begin to the target over
/// duration on scaled time, eased by method, then switches itself off and calls the finished
/// action. A duration of 0 sets the target at once.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public float delay;
    public Easings.Functions method;

    float duration;
    float time;
    Action onFinished;

    public void SetOnFinished(Action action)
    {
        onFinished = action;
    }

    /// <summary>Gets or adds the tween on go and resets it, ready for its values.</summary>
    protected static T Prepare<T>(GameObject go) where T : UITweener
    {
        var tween = go.GetOrAddComponent<T>();
        tween.delay = 0;
        tween.method = Easings.Functions.Linear;
        tween.onFinished = null;
        tween.time = 0;
        return tween;
    }

    /// <summary>Starts the tween, or applies its end at once when duration is 0.</summary>
    protected void Play(float duration)
    {
        this.duration = duration;
        enabled = duration > 0;
        if (duration <= 0) Sample(1);
    }

    /// <summary>Applies the value at eased progress f (0 = start, 1 = target).</summary>
    protected abstract void Sample(float f);

    void Update()
    {
        time += Time.deltaTime;
        if (time < delay) return;
        float p = Mathf.Clamp01((time - delay) / duration);
        Sample(p < 1 ? Easings.Interpolate(p, method) : 1);
        if (p < 1) return;
        enabled = false;
        var finished = onFinished;
        onFinished = null;
        if (finished != null) finished();
    }

    /// <summary>The colour of the first SpriteRenderer or Graphic under the object; setting it colours them all.</summary>
    protected Color color
    {
        get
        {
            var sprites = GetComponentsInChildren<SpriteRenderer>(true);
            if (sprites.Length > 0) return sprites[0].color;
            var graphics = GetComponentsInChildren<Graphic>(true);
            return graphics.Length > 0 ? graphics[0].color : Color.white;
        }
        set
        {
            foreach (var sprite in GetComponentsInChildren<SpriteRenderer>(true)) sprite.color = value;
            foreach (var graphic in GetComponentsInChildren<Graphic>(true)) graphic.color = value;
        }
    }
}
