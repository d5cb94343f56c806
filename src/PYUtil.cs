using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Parsing, rounding, child and random-pick helpers, callable as static or extension methods.
/// </summary>
public static class PYUtil
{
    /// <summary>
    /// Parses text as T (enums by name, ignoring case; numbers in invariant culture). Null, empty or
    /// unreadable text gives default(T); "12.6" read as an int gives 13.
    /// </summary>
    public static T Parse<T>(this string text)
    {
        var value = ParseAs(text, typeof(T));
        return value == null ? default(T) : (T)value;
    }

    /// <summary>
    /// Non-generic core of Parse, shared with the save code; null when the text can't be read.
    /// </summary>
    internal static object ParseAs(string text, Type type)
    {
        if (type == typeof(string)) return text;
        if (string.IsNullOrEmpty(text)) return null;
        try
        {
            if (type.IsEnum) return Enum.Parse(type, text.Trim(), true);
            return Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            double d;
            if (type.IsPrimitive && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return Convert.ChangeType(Math.Round(d), type, CultureInfo.InvariantCulture);
            return null;
        }
    }

    /// <summary>
    /// Rounds to the nearest multiple of step: 17.4 by 5 gives 15, by 1 gives 17.
    /// </summary>
    public static int RoundBy(this float value, int step)
    {
        if (step == 0) return Mathf.RoundToInt(value);
        return Mathf.RoundToInt(value / step) * step;
    }

    public static int RoundBy(this int value, int step)
    {
        return RoundBy((float)value, step);
    }

    /// <summary>
    /// The direct children, in sibling order.
    /// </summary>
    public static Transform[] GetChildren(this Transform t)
    {
        var children = new Transform[t.childCount];
        for (int i = 0; i < children.Length; i++)
            children[i] = t.GetChild(i);
        return children;
    }

    /// <summary>
    /// A uniformly random element; default when the list is null or empty.
    /// </summary>
    public static T GetRandom<T>(this IList<T> list)
    {
        if (list == null || list.Count == 0) return default(T);
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
