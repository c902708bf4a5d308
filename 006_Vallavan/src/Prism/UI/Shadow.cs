/*
 * Describes CSS shadow layers and lists of them, with blending, scaling and conversion of unit
 * lengths to pixels. Shadow blends or scales one layer. ShadowList.Parse builds a list from CSS
 * text; when any length is not in pixels it also keeps the four source Length values of each
 * layer. Resolve converts those lengths against a StyleResolveContext, and otherwise falls back to
 * Scaled. Scaled and Resolve each cache only their most recent result. Lerp pads the shorter list
 * with transparent copies of the other list's layers.
 */
using System;
using System.Collections.Generic;

namespace Prism.UI;

/// <summary>A single CSS shadow layer (<c>inset? ox oy blur spread color</c>).</summary>
public readonly record struct Shadow(
    float OffsetX,
    float OffsetY,
    float Blur,
    float Spread,
    UiColor Color,
    bool Inset)
{
    /// <summary>
    /// The four numbers blend linearly and the colour uses UiColor.Lerp; Inset cannot blend, so it
    /// switches to b's value once t reaches 0.5. For example, OffsetX 0 to 10 at t = 0.25 gives
    /// 2.5.
    /// </summary>
    public static Shadow Lerp(Shadow a, Shadow b, float t)
        => new(
            a.OffsetX + (b.OffsetX - a.OffsetX) * t,
            a.OffsetY + (b.OffsetY - a.OffsetY) * t,
            a.Blur + (b.Blur - a.Blur) * t,
            a.Spread + (b.Spread - a.Spread) * t,
            UiColor.Lerp(a.Color, b.Color, t),
            t < 0.5f ? a.Inset : b.Inset);

    /// <summary>
    /// Multiplies only the geometric values; Color and Inset are kept.
    /// </summary>
    public Shadow Scaled(float s)
        => this with
        {
            OffsetX = OffsetX * s,
            OffsetY = OffsetY * s,
            Blur = Blur * s,
            Spread = Spread * s
        };
}

/// <summary>An ordered list of <see cref="Shadow"/> layers.</summary>
public sealed class ShadowList
{
    /// <summary>
    /// Holds four entries per layer, in the order OffsetX, OffsetY, Blur, Spread. It is null when
    /// every parsed length was in pixels.
    /// </summary>
    private readonly Length[] _lengths;
    /// <summary>
    /// Holds only one entry, so asking for a different scale replaces it.
    /// </summary>
    private ScaledList _scaled;
    /// <summary>
    /// Caches the resolved list for one context, compared with the whole context value.
    /// </summary>
    private (StyleResolveContext Ctx, ShadowList List)? _resolved;

    public ShadowList(IReadOnlyList<Shadow> items)
    {
        Items = items;
    }

    private ShadowList(IReadOnlyList<Shadow> items, Length[] lengths) : this(items)
    {
        _lengths = lengths;
    }

    public IReadOnlyList<Shadow> Items { get; }

    public static readonly ShadowList None = new(Array.Empty<Shadow>());

    public ShadowList Scaled(float scale)
    {
        // A scale of 1, or an empty list, returns this same instance without allocating.
        if (scale == 1f || Items.Count == 0) return this;
        var cached = _scaled;
        if (cached is not null && cached.Scale == scale) return cached.List;

        var items = new Shadow[Items.Count];
        for (int i = 0; i < items.Length; i++)
            items[i] = Items[i].Scaled(scale);
        var list = new ShadowList(items);
        _scaled = new ScaledList(scale, list);
        return list;
    }

    public ShadowList Resolve(in StyleResolveContext ctx)
    {
        // Pixel-only lists need no unit conversion, only scaling by the context's scale.
        if (_lengths is null) return Scaled(ctx.Scale);
        if (_resolved is { } cached && cached.Ctx == ctx) return cached.List;

        var items = new Shadow[Items.Count];
        var c = ctx;
        var lengths = _lengths;
        for (int i = 0; i < items.Length; i++)
        {
            // The layer's slot in _lengths; for example, layer 2 reads entries 8 to 11.
            int at = i * 4;
            float L(int k)
            {
                var l = lengths[at + k];
                return l.Resolve(in c).GetPixels(0);
            }

            // The with expression keeps the parsed Color and Inset and replaces only the four
            // lengths.
            items[i] = Items[i] with
            {
                OffsetX = L(0),
                OffsetY = L(1),
                Blur = L(2),
                Spread = L(3)
            };
        }

        var resolved = new ShadowList(items);
        _resolved = (ctx, resolved);
        return resolved;
    }

    public static ShadowList Lerp(ShadowList a, ShadowList b, float t)
    {
        // A null list is treated as having no layers.
        a ??= None;
        b ??= None;
        int n = Math.Max(a.Items.Count, b.Items.Count);
        var items = new Shadow[n];
        for (int i = 0; i < n; i++)
        {
            // When a has fewer layers, the missing start is b's layer made fully transparent, so
            // it fades in. The next line does the reverse, so a's extra layers fade out.
            var from = i < a.Items.Count ? a.Items[i] : b.Items[i] with { Color = b.Items[i].Color.WithAlpha(0) };
            var to = i < b.Items.Count ? b.Items[i] : a.Items[i] with { Color = a.Items[i].Color.WithAlpha(0) };
            items[i] = Shadow.Lerp(from, to, t);
        }

        // The result carries no lengths, so Resolve on it only scales.
        return new ShadowList(items);
    }

    /// <summary>Parses <c>none</c> or a comma separated list of CSS shadows. Returns <see langword="null"/> when invalid.</summary>
    public static ShadowList Parse(string value)
    {
        value = value.Trim();
        if (value.Equals("none", StringComparison.OrdinalIgnoreCase)) return None;

        var items = new List<Shadow>();
        var lengths = new List<Length>();
        bool allPixels = true;
        // One buffer serves every layer; Fill resets unused slots to zero, so omitted blur and
        // spread become 0.
        Span<Length> scratch = new Length[4];
        foreach (var raw in StyleParsing.SplitTopLevel(value, ','))
        {
            scratch.Fill(Length.Zero);
            int count = 0;
            // Half-transparent black is used when no colour token is given.
            var color = UiColor.Black.WithAlpha(0.5f);
            bool inset = false;
            foreach (var part in StyleParsing.SplitTopLevel(raw, ' '))
            {
                if (part.Equals("inset", StringComparison.OrdinalIgnoreCase))
                {
                    inset = true;
                    continue;
                }

                // At most four lengths are accepted. Auto, percentage, unitless and undefined
                // values, and any fifth length, fall through to colour parsing.
                if (count < 4 && Length.Parse(part) is { } length
                    && length.Unit is not (LengthUnit.Undefined or LengthUnit.Auto or LengthUnit.Percentage or LengthUnit.Number))
                {
                    scratch[count++] = length;
                    allPixels &= length.Unit == LengthUnit.Pixels;
                    continue;
                }

                // A token that is not inset, an accepted length or a colour rejects the whole
                // value. A later colour overrides an earlier one.
                if (UiColor.Parse(part) is { } c) color = c;
                else return null;
            }

            // Both offsets are required.
            if (count < 2) return null;

            // Value is stored raw, so lengths in other units stay unconverted until Resolve
            // replaces them.
            items.Add(new Shadow(scratch[0].Value, scratch[1].Value, scratch[2].Value, scratch[3].Value, color, inset));
            lengths.Add(scratch[0]);
            lengths.Add(scratch[1]);
            lengths.Add(scratch[2]);
            lengths.Add(scratch[3]);
        }

        return allPixels ? new ShadowList(items) : new ShadowList(items, lengths.ToArray());
    }

    private sealed record ScaledList(float Scale, ShadowList List);
}
