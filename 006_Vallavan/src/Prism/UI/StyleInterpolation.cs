/*
 * Decides which style properties can animate and blends two keyframe values of one property.
 * Numbers use per-property defaults when unset, and colours fade from a transparent copy of the
 * other side. Transform, filter and shadow lists are handed to their own Lerp methods. Other
 * kinds, and lengths with an unset side, switch at t = 0.5. LerpSet applies this to every property
 * index set on either side, then calls Touch on the target.
 */
using System;

namespace Prism.UI;

/// <summary>Interpolates style values between two keyframes for property animation.</summary>
public static class StyleInterpolation
{
    /// <summary>Returns whether the value kind for <paramref name="p"/> is interpolable.</summary>
    public static bool CanInterpolate(StyleProperty p, in StyleValue from, in StyleValue to)
    {
        // The result depends only on the property's kind and identity; from and to are not read.
        var kind = StylePropertyInfo.Get(p).Kind;

        return kind switch
        {
            StyleValueKind.Length
            or StyleValueKind.Color
            or StyleValueKind.Number => true,

            StyleValueKind.Object when
                p == StyleProperty.Transform
                || p == StyleProperty.BackdropFilter
                || p == StyleProperty.Filter
                || p == StyleProperty.BoxShadow
                || p == StyleProperty.TextShadow => true,

            _ => false
        };
    }

    /// <summary>Interpolates between two set values for property <paramref name="p"/>.</summary>
    public static StyleValue Lerp(StyleProperty p, in StyleValue a, in StyleValue b, float t)
    {
        // Returning the endpoints unchanged also clamps t values outside 0 to 1.
        if (t <= 0f) return a;
        if (t >= 1f) return b;

        var kind = StylePropertyInfo.Get(p).Kind;

        if (kind == StyleValueKind.Number)
        {
            // For example, Opacity unset in a and 0.5 in b at t = 0.5 gives 1 + (0.5 - 1) * 0.5 =
            // 0.75.
            float from = a.IsSet ? a.Number : DefaultNumber(p);
            float to = b.IsSet ? b.Number : DefaultNumber(p);
            return new StyleValue { IsSet = true, Number = from + (to - from) * t };
        }

        return kind switch
        {
            StyleValueKind.Length => !a.IsSet || !b.IsSet ? (t < 0.5f ? a : b) : StyleValue.FromLength(Length.Lerp(a.Length, b.Length, t)),
            StyleValueKind.Color => new StyleValue
            {
                IsSet = true,
                Color = UiColor.Lerp(
                a.IsSet ? a.Color : b.Color.WithAlpha(0f),
                b.IsSet ? b.Color : a.Color.WithAlpha(0f), t)
            },
            StyleValueKind.Object when p is StyleProperty.TransformOriginX or StyleProperty.TransformOriginY => t < 0.5f ? a : b,
            StyleValueKind.Object when p == StyleProperty.Transform => new StyleValue
            {
                IsSet = true,
                Object = TransformList.Lerp(a.Object as TransformList, b.Object as TransformList, t)
            },
            StyleValueKind.Object when p is StyleProperty.BackdropFilter or StyleProperty.Filter => new StyleValue
            {
                IsSet = true,
                Object = FilterList.Lerp(a.Object as FilterList, b.Object as FilterList, t)
            },
            StyleValueKind.Object when p is StyleProperty.BoxShadow or StyleProperty.TextShadow => new StyleValue
            {
                IsSet = true,
                Object = ShadowList.Lerp(a.Object as ShadowList, b.Object as ShadowList, t)
            },
            _ => t < 0.5f ? a : b
        };
    }

    /// <summary>
    /// Provides the value used when a keyframe leaves a numeric property unset: 1 for Opacity and
    /// FlexShrink, 400 for FontWeight, and 0 for the rest.
    /// </summary>
    private static float DefaultNumber(StyleProperty p)
    {
        if (p == StyleProperty.Opacity) return 1f;
        if (p == StyleProperty.FlexShrink) return 1f;
        if (p == StyleProperty.FontWeight) return 400f;
        return 0f;
    }

    /// <summary>Interpolates every set value of <paramref name="a"/> and <paramref name="b"/> into <paramref name="target"/>.</summary>
    public static void LerpSet(Styles target, Styles a, Styles b, float t)
    {
        var av = a.Values;
        var bv = b.Values;
        var tv = target.Values;
        // Each index is cast to StyleProperty. a and b must have at least as many values as
        // target.
        for (int i = 0; i < tv.Length; i++)
        {
            // Properties unset in both keyframes keep the target's existing value.
            if (av[i].IsSet || bv[i].IsSet)
                tv[i] = Lerp((StyleProperty)i, av[i], bv[i], t);
        }

        // Touch runs once, after all values have been written directly into the array.
        target.Touch();
    }
}
