using System.Numerics;

namespace Prism.UI;

/// <summary>
/// Paints <c>border-image-source</c> as a 3×3 slice grid over the border box.
/// </summary>
internal static class BorderImagePainter
{
    /// <summary>
    /// Paints the border image. Returns <see langword="false"/> when no image is
    /// set or it can't be loaded, so the caller can draw the per-side border
    /// instead.
    /// </summary>
    public static bool Paint(UiDrawList dl, Styles s, UiRect rect, Edges border,
        in PaintContext ctx, Matrix3x2 transform, float opacity)
    {
        // Returning false lets the caller fall back to drawing the per-side border.
        if (s[StyleProperty.BorderImageSource].Object is not ImageSource source) return false;
        UiTexture? texture = ctx.Textures?.Load(source.Path);
        if (texture is null) return false;

        // A floor of 1 keeps the later divisions by image size finite for an empty texture.
        float imgW = MathF.Max(1f, texture.Width);
        float imgH = MathF.Max(1f, texture.Height);
        float pxScale = ctx.Scale;

        var slice = s.GetObject<BorderImageSlice>(StyleProperty.BorderImageSlice) ?? BorderImageSlice.Default;
        var width = s.GetObject<BorderImageEdges>(StyleProperty.BorderImageWidth) ?? BorderImageEdges.One;
        var outset = s.GetObject<BorderImageEdges>(StyleProperty.BorderImageOutset) ?? BorderImageEdges.Zero;
        // The packed value holds the horizontal mode in bits 0–1 and the vertical mode in bits
        // 2–3, so 6 gives Round (2) across and Space (1) down.
        int repeat = s.GetEnumValue(StyleProperty.BorderImageRepeat, 0);
        var repeatX = (BorderImageRepeat)(repeat & 3);
        var repeatY = (BorderImageRepeat)((repeat >> 2) & 3);
        var tint = s.GetColor(StyleProperty.FontColor, UiColor.White).WithAlphaMultiplied(opacity);

        // Source slice lines in image pixels, clamped to the image.
        float sT = MathF.Max(0, Math.Min(BorderImageEdges.Resolve(slice.Insets.Top, 1, imgH, 1, 0), imgH));
        // Slices resolve against the image in its own pixels, so the scale factor is 1.
        float sR = MathF.Max(0, Math.Min(BorderImageEdges.Resolve(slice.Insets.Right, 1, imgW, 1, 0), imgW));
        float sB = MathF.Max(0, Math.Min(BorderImageEdges.Resolve(slice.Insets.Bottom, 1, imgH, 1, 0), imgH));
        float sL = MathF.Max(0, Math.Min(BorderImageEdges.Resolve(slice.Insets.Left, 1, imgW, 1, 0), imgW));

        // Outsets grow the painted box beyond the border box.
        float outT = BorderImageEdges.Resolve(outset.Top, border.Top, 0, pxScale, 0);
        float outR = BorderImageEdges.Resolve(outset.Right, border.Right, 0, pxScale, 0);
        float outB = BorderImageEdges.Resolve(outset.Bottom, border.Bottom, 0, pxScale, 0);
        float outL = BorderImageEdges.Resolve(outset.Left, border.Left, 0, pxScale, 0);
        var dst = UiRect.FromEdges(
            rect.Left - outL, rect.Top - outT, rect.Right + outR, rect.Bottom + outB);
        // An empty destination still counts as painted so no plain border is drawn under it.
        if (dst.Width <= 0 || dst.Height <= 0) return true;

        // The default width for each side is its slice size in device pixels.
        float wT = BorderImageEdges.Resolve(width.Top, border.Top, dst.Height, pxScale, sT * pxScale);
        float wR = BorderImageEdges.Resolve(width.Right, border.Right, dst.Width, pxScale, sR * pxScale);
        float wB = BorderImageEdges.Resolve(width.Bottom, border.Bottom, dst.Height, pxScale, sB * pxScale);
        float wL = BorderImageEdges.Resolve(width.Left, border.Left, dst.Width, pxScale, sL * pxScale);

        // Border widths never exceed the destination; edges shrink to fit.
        float fit = MathF.Min(1, MathF.Min(
            dst.Width / MathF.Max(wL + wR, 1e-4f),
            dst.Height / MathF.Max(wT + wB, 1e-4f)));
        // For example, widths of 60 and 60 in a 100-wide box give a fit of 0.833 and 50 each.
        wT *= fit;
        wR *= fit;
        wB *= fit;
        wL *= fit;

        // The four grid lines on each axis: outer edge, inner edge, inner edge, outer edge.
        Span<float> dx = [dst.Left, dst.Left + wL, dst.Right - wR, dst.Right];
        Span<float> dy = [dst.Top, dst.Top + wT, dst.Bottom - wB, dst.Bottom];
        Span<float> ux = [0, sL, imgW - sR, imgW];
        Span<float> uy = [0, sT, imgH - sB, imgH];

        for (int r = 0; r < 3; r++)
            for (int c = 0; c < 3; c++)
            {
                // The middle cell is only painted with the fill keyword.
                if (r == 1 && c == 1 && !slice.Fill) continue;
                // Cells with no area, or with an empty slice, are skipped.
                var cell = UiRect.FromEdges(dx[c], dy[r], dx[c + 1], dy[r + 1]);
                float srcW = ux[c + 1] - ux[c], srcH = uy[r + 1] - uy[r];
                if (cell.Width <= 0 || cell.Height <= 0 || srcW <= 0 || srcH <= 0) continue;

                // Corners always stretch; only the middle row and column use the repeat modes.
                var modeX = c == 1 ? repeatX : BorderImageRepeat.Stretch;
                var modeY = r == 1 ? repeatY : BorderImageRepeat.Stretch;

                // Edges scale to their border width, the middle by the top and left
                // width ratios; without a border width the middle keeps the image's size.
                float tileW = c == 1
                    ? r == 1 ? wT > 0 ? srcW * wT / sT : srcW * pxScale
                                          : srcW * cell.Height / srcH
                    : cell.Width;
                // For example, a side slice 20 high at width 40 tiles a 30-wide source at 60
                // across.
                float tileH = r == 1
                    ? c == 1 ? wL > 0 ? srcH * wL / sL : srcH * pxScale
                                          : srcH * cell.Width / srcW
                    : cell.Height;

                // Bad input falls back to stretching across the cell rather than
                // stalling layout or spinning the tile loop.
                if (float.IsNaN(tileW) || float.IsInfinity(tileW) || tileW <= 0) tileW = cell.Width;
                if (float.IsNaN(tileH) || float.IsInfinity(tileH) || tileH <= 0) tileH = cell.Height;

                // UVs are normalised by the image size so they fall in 0–1.
                Tiles(dl, cell, modeX, tileW, modeY, tileH,
                    ux[c] / imgW, uy[r] / imgH, srcW / imgW, srcH / imgH,
                    rect, texture, tint, transform);
            }
        return true;
    }

    // Tiles one cell, clipping partial tiles to the cell.
    private static void Tiles(UiDrawList dl, UiRect dst,
        BorderImageRepeat rx, float tileW, BorderImageRepeat ry, float tileH,
        float u0, float v0, float du, float dv,
        UiRect box, UiTexture texture, UiColor tint, Matrix3x2 transform)
    {
        // Layout runs once per axis, so counts multiply; the 255 and 512 caps in Layout bound quad
        // output.
        Layout(rx, dst.Left, dst.Width, tileW, out float firstX, out float stepX, out int countX, out float sizeX);
        Layout(ry, dst.Top, dst.Height, tileH, out float firstY, out float stepY, out int countY, out float sizeY);
        for (int iy = 0; iy < countY; iy++)
            for (int ix = 0; ix < countX; ix++)
            {
                var tile = new UiRect(firstX + ix * stepX, firstY + iy * stepY, sizeX, sizeY);

                // Integer-snapped to the cell; the image offset is solved from the snapped bounds.
                var bounds = UiRect.FromEdges(
                    MathF.Round(MathF.Max(tile.Left, dst.Left)),
                    MathF.Round(MathF.Max(tile.Top, dst.Top)),
                    MathF.Round(MathF.Min(tile.Right, dst.Right)),
                    MathF.Round(MathF.Min(tile.Bottom, dst.Bottom)));
                // Rounding can collapse a sliver tile to nothing, and such tiles are dropped.
                if (bounds.Width <= 0.01f || bounds.Height <= 0.01f) continue;

                ref var q = ref dl.Add();
                q.Mode = UiQuadMode.Box;
                q.Rect = bounds;
                q.Resource = texture;

                // The image is placed relative to the unclipped tile, so a clipped
                // tile shows the matching part of the slice.
                float scaleU = tile.Width / du, scaleV = tile.Height / dv;
                q.ImageRect = new UiRect(
                    tile.Left - bounds.Left - u0 * scaleU, tile.Top - bounds.Top - v0 * scaleV,
                    scaleU, scaleV);
                q.ImageTint = tint;

                // Sampling is clamped to this slice's UV range.
                q.ImageUvClamp = new Vector4(u0, v0, u0 + du, v0 + dv);

                // A transparent fill colour means only the image shows in the quad.
                q.Color = UiColor.Transparent;
                q.Transform = transform;
            }
    }

    // Tile layout per repeat mode: first tile position, pitch, count and size.
    private static void Layout(BorderImageRepeat mode, float start, float length,
        float tile, out float first, out float step, out int count, out float size)
    {
        switch (mode)
        {
            case BorderImageRepeat.Repeat:
                // Tile centred, loose tiles cut at the edge.
                int half = Math.Min((int)MathF.Ceiling(MathF.Max(0, length * 0.5f - tile * 0.5f) / tile), 255);
                count = 2 * half + 1;
                first = start + length * 0.5f - tile * 0.5f - half * tile;
                step = size = tile;
                break;
            case BorderImageRepeat.Round:
                // Tiles fill the cell, resized to a whole number of them.
                count = Math.Clamp((int)MathF.Round(length / tile), 1, 512);
                step = size = length / count;
                first = start;
                break;
            case BorderImageRepeat.Space:
                // Whole tiles spread evenly, never cut, possibly fewer than one.
                count = Math.Clamp((int)MathF.Floor(length / tile), 0, 512);
                // With no whole tile fitting, count 0 draws nothing in the cell.
                if (count == 0) { first = start; step = size = 0; break; }
                // For example, length 100 and tile 30 give 3 tiles with gaps of 2.5.
                float gap = (length - count * tile) / (count + 1);
                first = start + gap;
                step = tile + gap;
                size = tile;
                break;
            // Stretch: one tile covers the whole cell.
            default:
                count = 1;
                first = start;
                step = size = length;
                break;
        }
    }
}
