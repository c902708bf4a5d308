namespace Prism.UI;

/// <summary>
/// Parsed <c>border-image-slice</c>: the four slice insets plus the optional
/// <c>fill</c> flag. The painter resolves percentages against the image.
/// </summary>
public sealed record BorderImageSlice(BorderImageEdges Insets, bool Fill)
{
    /// <summary>The default 100% slice with no fill.</summary>
    public static readonly BorderImageSlice Default =
        new(new BorderImageEdges(
            new BorderImageEdge(100, BorderImageEdgeKind.Percent),
            new BorderImageEdge(100, BorderImageEdgeKind.Percent),
            new BorderImageEdge(100, BorderImageEdgeKind.Percent),
            new BorderImageEdge(100, BorderImageEdgeKind.Percent)), false);

    /// <summary>Parses the slice values and <c>fill</c>; returns null on malformed input.</summary>
    public static BorderImageSlice? Parse(string value)
    {
        bool fill = false;
        var sizes = new List<string>(4);
        foreach (string tok in StyleParsing.SplitTopLevel(value.Trim(), ' '))
        {
            if (tok.Equals("fill", StringComparison.OrdinalIgnoreCase))
            {
                // A second fill keyword makes the whole value invalid.
                if (fill) return null;
                fill = true;
            }
            else
            {
                // A px suffix is dropped so the value reads as a bare image-pixel number.
                sizes.Add(tok.EndsWith("px", StringComparison.OrdinalIgnoreCase)
                    ? tok[..^2] : tok);
            }
        }
        // Everything but fill goes to the edge parser, which rejects a malformed or wrong-length
        // list.
        var insets = BorderImageEdges.Parse(string.Join(' ', sizes), false, true);
        return insets == null ? null : new BorderImageSlice(insets, fill);
    }
}
