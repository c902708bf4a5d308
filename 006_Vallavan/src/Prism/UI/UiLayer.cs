namespace Prism.UI;

/// <summary>A filter chain plus an optional mask and a blend mode for an isolated render
/// group.</summary>
/// <param name="Filter">The layer's filter chain.</param>
/// <param name="Mask">The mask source, or null for none.</param>
/// <param name="MaskTexture">An optional mask texture.</param>
/// <param name="MaskRect">Location/size of the mask in panel space.</param>
/// <param name="MaskRepeat">How the mask fills <paramref name="MaskRect"/>.</param>
/// <param name="MaskMode">How the mask is interpreted.</param>
/// <param name="Blend">Blend the composited group is drawn with back into its parent surface.</param>
public sealed record UiLayer(
    FilterList Filter,
    object? Mask,
    UiTexture? MaskTexture,
    UiRect MaskRect,
    UiImageRepeat MaskRepeat,
    MaskMode MaskMode,
    BlendMode Blend)
{
    /// <summary>A plain group layer: no filter, no mask, default blend.</summary>
    public static readonly UiLayer Group = new(FilterList.None, null, null, default,
        UiImageRepeat.None, MaskMode.Alpha, BlendMode.Normal);

    /// <summary>True when <see cref="Mask"/> is set.</summary>
    public bool HasMask => Mask is not null;
}
