namespace Prism.UI;

/// <summary>
/// Where a <see cref="Popover"/> sits in relation to its anchor, as
/// <c>Side</c> and <c>Align</c> joined with a hyphen — <c>bottom-start</c>
/// is the default, underneath the anchor with its left edge flush.
/// </summary>
/// <remarks>
/// If the requested side can't hold the popover and the opposite side has
/// more room, the popover flips to it. It is always clamped into the window.
/// </remarks>
public readonly record struct Placement(Placement.Sides Side, Placement.Alignment Align)
{
    /// <summary>The side of the anchor.</summary>
    public enum Sides : byte { Bottom, Top, Right, Left }

    /// <summary>Where along that side.</summary>
    public enum Alignment : byte { Start, Center, End }

    public static readonly Placement Default = new(Sides.Bottom, Alignment.Start);

    /// <summary>Parses <c>bottom</c>, <c>bottom-start</c>, <c>top-end</c>, <c>right-center</c>…</summary>
    public static Placement Parse(string? text)
    {
        // Split with a limit of two, so "top-start-x" yields "start-x" as the align and falls back
        // to Start.
        var parts = (text ?? "").Trim().ToLowerInvariant().Split('-', 2);
        // Any unknown or empty side reads as Bottom, so Parse never throws and null gives
        // bottom-start.
        var side = parts[0] switch
        {
            "top" => Sides.Top,
            "right" => Sides.Right,
            "left" => Sides.Left,
            _ => Sides.Bottom
        };
        var align = parts.Length < 2 ? Alignment.Start : parts[1] switch
        {
            "center" or "centre" => Alignment.Center,
            "end" => Alignment.End,
            _ => Alignment.Start
        };
        return new Placement(side, align);
    }

    /// <summary>
    /// Writes the full "side-align" form even for input that gave only a side, so "top" comes back
    /// as "top-start".
    /// </summary>
    public override string ToString() => Side.ToString().ToLowerInvariant() + "-" + Align.ToString().ToLowerInvariant();
}
