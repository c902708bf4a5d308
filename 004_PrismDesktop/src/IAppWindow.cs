using System;

namespace Prism.Desktop;

/// <summary>One top-level window of a desktop application.</summary>
public interface IAppWindow
{
    string Title { get; set; }
    /// <summary>(width, height) in logical units.</summary>
    (float Width, float Height) Size { get; }
    bool IsOpen { get; }
    void Resize(int width, int height);
    void Activate();
    void Close();
    /// <summary>Raised once the window has closed.</summary>
    event Action? Closed;
    event Action<FileDropEventArgs>? FilesDropped;
}
