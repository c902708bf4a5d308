namespace Prism.UI;

/// <summary>A single color stop in a gradient.</summary>
public record struct GradientStop(UiColor Color, float Position);

/// <summary>Base class for a CSS <c>background-image</c> value.</summary>
public abstract class BackgroundImageSource
{
    /// <summary>
    /// Protected, so only subclasses can create instances.
    /// </summary>
    protected BackgroundImageSource()
    { }
}

/// <summary>A <c>url(...)</c> image source.</summary>
public sealed class ImageSource : BackgroundImageSource
{
    public ImageSource(string path)
    {
        Path = path;
    }

    public string Path { get; }

    /// <summary>
    /// CSS url() form, with Path inserted as is and unquoted.
    /// </summary>
    public override string ToString() => "url(" + Path + ")";
}
