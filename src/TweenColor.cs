using UnityEngine;

/// <summary>
/// Tweens the colour of every SpriteRenderer and Graphic under the object.
/// </summary>
public class TweenColor : UITweener
{
    Color from, to;

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        var tween = Prepare<TweenColor>(go);
        tween.from = tween.color;
        tween.to = color;
        tween.Play(duration);
        return tween;
    }

    protected override void Sample(float f)
    {
        color = new Color(Mathf.Lerp(from.r, to.r, f), Mathf.Lerp(from.g, to.g, f),
            Mathf.Lerp(from.b, to.b, f), Mathf.Lerp(from.a, to.a, f));
    }
}
