using UnityEngine;

/// <summary>
/// Fades the alpha of every SpriteRenderer and Graphic under the object.
/// </summary>
public class TweenAlpha : UITweener
{
    float from, to;

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        var tween = Prepare<TweenAlpha>(go);
        tween.from = tween.color.a;
        tween.to = alpha;
        tween.Play(duration);
        return tween;
    }

    protected override void Sample(float f)
    {
        var c = color;
        c.a = Mathf.Lerp(from, to, f);
        color = c;
    }
}
