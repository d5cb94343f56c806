// Stand-in for the outside Easings helper (not available here): easing curves on p in [0, 1].
using System;

public static class Easings
{
    public enum Functions
    {
        Linear,
        QuadraticEaseIn, QuadraticEaseOut,
        SineEaseInOut
    }

    const float HalfPi = MathF.PI / 2;

    public static float Interpolate(float p, Functions function)
    {
        switch (function)
        {
            case Functions.QuadraticEaseIn: return QuadraticEaseIn(p);
            case Functions.QuadraticEaseOut: return QuadraticEaseOut(p);
            case Functions.SineEaseInOut: return SineEaseInOut(p);
            default: return Linear(p);
        }
    }

    public static float Linear(float p) => p;

    public static float QuadraticEaseIn(float p) => p * p;
    public static float QuadraticEaseOut(float p) => p * (2 - p);
    public static float QuadraticEaseInOut(float p) => p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p);

    public static float SineEaseIn(float p) => 1 - MathF.Cos(p * HalfPi);
    public static float SineEaseOut(float p) => MathF.Sin(p * HalfPi);
    public static float SineEaseInOut(float p) => (1 - MathF.Cos(p * MathF.PI)) / 2;

    public static float ExponentialEaseIn(float p) => p <= 0 ? 0 : MathF.Pow(2, 10 * (p - 1));
    public static float ExponentialEaseInOut(float p)
    {
        if (p <= 0 || p >= 1)
            return Math.Clamp(p, 0, 1);
        return p < 0.5f ? MathF.Pow(2, 20 * p - 10) / 2 : 1 - MathF.Pow(2, 10 - 20 * p) / 2;
    }
}
