using Prism.UI;

namespace Prism.Desktop;

/// <summary>Files or text dropped onto a window, with where they landed and the panel under them.</summary>
public sealed class FileDropEventArgs : EventArgs
{
    public FileDropEventArgs(IReadOnlyList<string> paths, string? text, float x, float y, Panel? target)
    {
        Paths = paths;
        Text = text;
        X = x;
        Y = y;
        Target = target;
    }

    public IReadOnlyList<string> Paths { get; }
    public string? Text { get; }
    public float X { get; }
    public float Y { get; }
    public Panel? Target { get; }
}
