using System.Text;
using Microsoft.AspNetCore.Components;
using Prism.Desktop.Native;
using Prism.UI;

namespace Prism.Desktop;

/// <summary>
/// One native window of the desktop app and the root panel drawn into it: a top-level window, a popup
/// surface (<see cref="Popup"/>) or the dev tools. The app's loop reads and writes its frame state.
/// </summary>
internal sealed class AppWindow : IAppWindow
{
    private readonly DesktopApp _app;
    private string _title;

    public AppWindow(DesktopApp app, uint id, uint rootId, RootPanel root, WindowOptions options, float scale)
    {
        _app = app;
        Id = id;
        RootId = rootId;
        Root = root;
        Options = options;
        Scale = scale;
        _title = options.Title;
    }

    /// <summary>The native window's id.</summary>
    public uint Id { get; }

    /// <summary>The session's id of the window's root.</summary>
    public uint RootId { get; }

    public RootPanel Root { get; }
    public WindowOptions Options { get; }

    /// <summary>Physical pixels per logical unit.</summary>
    public float Scale { get; set; }

    public int PixelWidth { get; set; }
    public int PixelHeight { get; set; }
    public WindowTheme Theme { get; set; }

    /// <summary>The component the window's root hosts.</summary>
    public IComponent? Component { get; set; }

    /// <summary>A popup's host panel.</summary>
    public PopupHost? Host { get; set; }

    /// <summary>The window a popup or child window belongs to.</summary>
    public AppWindow? Parent { get; set; }

    /// <summary>The element a popup surface shows; null for an ordinary window.</summary>
    public DesktopPopup? Popup { get; set; }

    /// <summary>A popup opened while one of the app's windows had focus, so losing it dismisses the popup.</summary>
    public bool OpenedFocused { get; set; }

    public bool IsOpen { get; set; } = true;
    public bool IsDevTools { get; set; }

    /// <summary>Draw on the next frame even if the quads did not change.</summary>
    public bool Redraw { get; set; } = true;

    /// <summary>Draw nothing this frame: the content has no size yet.</summary>
    public bool Hold { get; set; }

    /// <summary>Close on the next popup sync.</summary>
    public bool ClosePending { get; set; }

    /// <summary>Text input is on for this window.</summary>
    public bool TextInput { get; set; }

    /// <summary>Where a popup was last placed, relative to its parent's client area, in pixels.</summary>
    public (int X, int Y, int Width, int Height) Placed { get; set; } = (int.MinValue, int.MinValue, 0, 0);

    /// <summary>The bytes of the quads last drawn, to skip a present that would show the same.</summary>
    public byte[] Shown { get; set; } = [];
    public int ShownCount { get; set; }

    /// <summary>How many frames changed what the window shows.</summary>
    public long Changes { get; set; }

    /// <summary>The media frame count last drawn.</summary>
    public ulong MovieFrames { get; set; }

    /// <summary>A drop in progress: its paths and text.</summary>
    public List<string> Dropping { get; } = [];
    public StringBuilder? DroppingText { get; set; }

    public string Title
    {
        get => _title;
        set
        {
            _title = value ?? "";
            if (IsOpen) PrismNative.WindowSetTitle(Id, _title);
        }
    }

    public (float Width, float Height) Size => (PixelWidth / Scale, PixelHeight / Scale);

    public event Action? Closed;
    public event Action<FileDropEventArgs>? FilesDropped;

    public void Resize(int width, int height)
    {
        if (IsOpen) PrismNative.WindowSetSize(Id, width, height);
    }

    public void Activate()
    {
        if (IsOpen) PrismNative.WindowRaise(Id);
    }

    public void Close() => _app.CloseWindow(this);

    /// <summary>Asks for this popup to be dismissed, as a light dismiss would.</summary>
    public void RequestDismiss() => _app.Dismiss(this);

    public void RaiseClosed() => Closed?.Invoke();

    public void RaiseFilesDropped(FileDropEventArgs e) => FilesDropped?.Invoke(e);
}
