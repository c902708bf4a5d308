/*
 * Checks and resolves CSS grid style values, and hands track and placement grammar to GridParser.
 * Syntax checks resolve units with AnyUnit, which knows no magnitudes, while layout-time parsing
 * resolves them with a StyleResolveContext through Resolver. Both paths first rewrite plain px
 * lengths to upx, so px scales the same way as pt. grid-template-areas text is parsed into 1-based
 * line rectangles and cached per distinct string in a shared dictionary, and Placement uses that
 * table to turn named lines into numeric lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Prism.Layout;
using static Prism.Layout.GridParser;

namespace Prism.UI;

/// <summary>Grid stylesheet evaluation — the value parsing lives in Prism.Layout.GridParser.</summary>
internal static partial class GridStyle
{
    /// <summary>
    /// Keyed by the raw template-areas text with ordinal comparison. A value is null when the text
    /// failed to parse. Only touched inside the lock in AreasOf.
    /// </summary>
    private static readonly Dictionary<string, Dictionary<string, GridArea>> s_areaCache = new(StringComparer.Ordinal);

    /// <summary>Unit-agnostic syntax check; magnitudes are only resolved at layout.</summary>
    public static bool IsValid(StyleProperty p, string value)
    {
        value = value.Trim();
        switch (p)
        {
            case StyleProperty.GridTemplateColumns:
            case StyleProperty.GridTemplateRows:
                // The px to upx rewrite must come first, because AnyUnit has no "px" entry and a
                // plain px length would otherwise fail the check.
                return GridParser.TryParseTrackList(Scalable(value), out _, AnyUnit);
            case StyleProperty.GridAutoColumns:
            case StyleProperty.GridAutoRows:
                return GridParser.TryParseTrackSizes(Scalable(value), out _, AnyUnit);
            case StyleProperty.GridColumnStart:
            case StyleProperty.GridColumnEnd:
            case StyleProperty.GridRowStart:
            case StyleProperty.GridRowEnd:
                GridPlacement ignored = default;
                return GridParser.TryParsePlacement(value, ref ignored);
            case StyleProperty.GridTemplateAreas:
                // "none" passes in any letter case. Any other text is valid only if it forms a
                // rectangular table in which every area is a rectangle.
                return value.Equals("none", StringComparison.OrdinalIgnoreCase) || ParseAreas(value) != null;
        }
        // Properties not listed here are not grid values and are not checked.
        return true;
    }

    /// <summary>Trial resolver: any unit Prism understands is valid, magnitude unknown until layout.</summary>
    private static float? AnyUnit(float value, string unit) => unit.ToLowerInvariant() switch
    {
        "upx" or "rem" or "em" or "vw" or "vh" or "pt" or "vmin" or "vmax" => value,
        _ => null,
    };

    /// <summary>
    /// Rewrites every px number to upx, ignoring case. For example "10px 2.5PX" becomes "10upx
    /// 2.5upx". The trailing \b leaves text like "10pxa" untouched.
    /// </summary>
    private static string Scalable(string text) => PxRegex().Replace(text, "${n}upx");

    [GeneratedRegex(@"(?<n>-?\d*\.?\d+(?:e-?\d+)?)px\b", RegexOptions.IgnoreCase)]
    private static partial Regex PxRegex();

    /// <summary>px, rem, em, vw, vh, pt resolved against the resolution context.</summary>
    public static UnitResolver Resolver(StyleResolveContext ctx) => (value, unit) => unit.ToLowerInvariant() switch
    {
        "upx" or "pt" => value * ctx.Scale,
        "em" => value * ctx.FontSize,
        "rem" => value * ctx.RootFontSize,
        "vw" => value * ctx.ViewportWidth * 0.01F,
        "vh" => value * ctx.ViewportHeight * 0.01F,
        "vmin" => value * MathF.Min(ctx.ViewportWidth, ctx.ViewportHeight) * 0.01F,
        "vmax" => value * MathF.Max(ctx.ViewportWidth, ctx.ViewportHeight) * 0.01F,
        _ => null,
    };

    /// <summary>
    /// A null or unparsable text yields TrackList.None instead of throwing.
    /// </summary>
    public static TrackList ParseTrackList(string text, StyleResolveContext ctx) =>
        text != null && GridParser.TryParseTrackList(Scalable(text), out var list, Resolver(ctx)) ? list : TrackList.None;

    /// <summary>
    /// A null or unparsable text yields an empty array.
    /// </summary>
    public static TrackSizingFunction[] ParseTrackSizes(string text, StyleResolveContext ctx) =>
        text != null && GridParser.TryParseTrackSizes(Scalable(text), out var sizes, Resolver(ctx)) ? sizes : [];

    /// <summary>A single placement. With an areas table, a named line resolves to the matching edge of that area; otherwise the parsed placement is returned as is.</summary>
    public static GridPlacement Placement(string text, Dictionary<string, GridArea> areas, bool row, bool end)
    {
        GridPlacement p = default;
        if (text == null || !GridParser.TryParsePlacement(text, ref p))
        {
            // Text that is missing or not a valid placement falls back to auto placement.
            return GridPlacement.Auto;
        }
        // Only a bare named line with a count of 1 is looked up in the areas table. Spans and
        // counted names pass through unchanged.
        if (areas != null && p.Kind == GridPlacementKind.Named && p.Value == 1 && p.Name != null)
        {
            string name = p.Name;
            // "-start" is stripped only for a start edge and "-end" only for an end edge. So
            // "header-start" as a column start looks up "header", while a bare "header" also
            // matches and takes the edge chosen by row and end.
            if (name.EndsWith("-start", StringComparison.Ordinal) && !end)
            {
                name = name[..^6];
            }
            else if (name.EndsWith("-end", StringComparison.Ordinal) && end)
            {
                name = name[..^4];
            }
            if (areas.TryGetValue(name, out GridArea area))
            {
                return GridPlacement.Line(row ? end ? area.RowEnd : area.RowStart : end ? area.ColumnEnd : area.ColumnStart);
            }
        }
        // Names that are not in the table, or any placement when there is no table, are returned
        // exactly as parsed.
        return p;
    }

    /// <summary>grid-template-areas: all rows must have the same non-zero cell count, "." tokens are empty cells, and every named area must be a filled rectangle.</summary>
    public static Dictionary<string, GridArea> ParseAreas(string text)
    {
        List<string[]> rows = [];
        foreach (Match m in AreaRowRegex().Matches(text))
        {
            // Each quoted string is one row, split into cell tokens on spaces.
            rows.Add(m.Groups[1].Value.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
        }
        // All rows need the same cell count and at least one cell, otherwise the table is
        // rejected.
        if (rows.Count == 0 || rows.Any(r => r.Length != rows[0].Length || r.Length == 0))
        {
            return null;
        }
        Dictionary<string, GridArea> areas = new(StringComparer.Ordinal);
        for (int i = 0; i < rows.Count; i++)
        {
            string[] r = rows[i];
            for (int j = 0; j < r.Length; j++)
            {
                // Tokens made only of dots, such as "." or "...", are empty cells.
                if (r[j].Trim('.').Length == 0)
                {
                    continue; // null token: no area
                }
                // Grows the area's bounding box. Cell (i, j) covers lines i+1..i+2 and j+1..j+2,
                // so "a a" over "b b" gives a rows 1–2 and columns 1–3.
                areas[r[j]] = areas.TryGetValue(r[j], out GridArea ex)
                    ? new GridArea(Math.Min(ex.RowStart, i + 1), Math.Max(ex.RowEnd, i + 2), Math.Min(ex.ColumnStart, j + 1), Math.Max(ex.ColumnEnd, j + 2))
                    : new GridArea(i + 1, i + 2, j + 1, j + 2);
            }
        }
        // Every cell of an area must hold exactly that area.
        foreach ((string name, GridArea a) in areas)
        {
            // A bounding box check catches shapes that are not rectangles. For "a b" over "a a",
            // area a spans rows 1–3 and columns 1–3, but cell [0][1] holds b, so the whole table
            // is rejected.
            for (int i = a.RowStart - 1; i < a.RowEnd - 1; i++)
            {
                for (int j = a.ColumnStart - 1; j < a.ColumnEnd - 1; j++)
                {
                    if (rows[i][j] != name)
                    {
                        return null;
                    }
                }
            }
        }
        return areas;
    }

    /// <summary>
    /// Captures the contents of each single- or double-quoted string. A row cannot contain a quote
    /// character.
    /// </summary>
    [GeneratedRegex(@"[""']([^""']*)[""']")]
    private static partial Regex AreaRowRegex();

    /// <summary>The areas of an element, cached per distinct template-areas value — layout asks per cell.</summary>
    public static Dictionary<string, GridArea> AreasOf(Styles parent)
    {
        // A null parent gives null text, so there are no areas.
        string text = parent?.GetString(StyleProperty.GridTemplateAreas);
        if (string.IsNullOrEmpty(text) || text.Equals("none", StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }
        // The cache is static and shared across callers, so lookups and inserts are serialized.
        lock (s_areaCache)
        {
            if (!s_areaCache.TryGetValue(text, out Dictionary<string, GridArea> areas))
            {
                areas = ParseAreas(text);
                // There is no per-entry eviction. Once the cache holds more than 256 texts, the
                // whole cache is dropped.
                if (s_areaCache.Count > 256)
                {
                    s_areaCache.Clear();
                }
                // Null results are stored as well, so invalid text is parsed only once.
                s_areaCache[text] = areas;
            }
            return areas;
        }
    }

    /// <summary>Splits `a /b` into at most `max` trimmed, non-empty parts.</summary>
    public static bool SplitSlash(string value, int max, out string[] parts)
    {
        // Parts are trimmed but empty ones are kept, so "1 /" gives ["1", ""] and fails, while "1
        // / 3" with max 2 succeeds. parts is assigned even when the method returns false.
        parts = value.Split('/', StringSplitOptions.TrimEntries);
        return parts.Length >= 1 && parts.Length <= max && parts.All(p => p.Length > 0);
    }

    /// <summary>
    /// Invariant culture keeps '.' as the decimal separator whatever the locale.
    /// </summary>
    public static string Format(float v) => v.ToString(System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>A grid area as 1-based CSS lines.</summary>
    public readonly record struct GridArea(int RowStart, int RowEnd, int ColumnStart, int ColumnEnd);
}
