namespace Prism.Desktop;

/// <summary>The first window's setup — handed to <see cref="PrismApp.Run"/> before anything renders.</summary>
public sealed class WindowOptions
{
    public string Title { get; init; } = "Prism";
    public int Width { get; init; } = 1024;
    public int Height { get; init; } = 720;
    public bool FixedSize { get; init; }
    public bool Borderless { get; init; }
    /// <summary>A native chrome theme for this window's own frame — null keeps the default.</summary>
    public WindowTheme? Theme { get; init; }
    /// <summary>A window border colour; null keeps the default.</summary>
    public uint? BorderColor { get; init; }
    /// <summary>Whether the native frame is drawn dark; null keeps the default.</summary>
    public bool? DarkFrame { get; init; }
    /// <summary>
    /// Opaque black, written as ARGB with alpha in the high byte.
    /// </summary>
    public uint ClearColor { get; init; } = 0xFF000000;
}
