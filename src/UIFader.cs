using System;
using UnityEngine;

/// <summary>
/// Fades a UI object's graphics in or out with a TweenAlpha.
/// </summary>
public class UIFader
{
    GameObject target;

    public static UIFader Begin(RectTransform rect)
    {
        return new UIFader { target = rect.gameObject };
    }

    /// <summary>Fades to opaque; with setActive the object is switched on first.</summary>
    public void FadeIn(float duration, Action onFinished, bool setActive)
    {
        if (setActive) target.SetActive(true);
        Fade(1, duration, onFinished);
    }

    /// <summary>Makes it transparent at once.</summary>
    public void FadeOut()
    {
        Fade(0, 0, null);
    }

    void Fade(float alpha, float duration, Action onFinished)
    {
        var tween = TweenAlpha.Begin(target, duration, alpha);
        if (duration > 0) tween.SetOnFinished(onFinished);
        else if (onFinished != null) onFinished();
    }
}
