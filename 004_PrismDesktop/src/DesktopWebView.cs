using System.Globalization;
using System.Numerics;
using Prism.Desktop.Native;
using Prism.UI;

namespace Prism.Desktop;

/// <summary>A <see cref="WebView" /> the desktop host renders from an engine page's texture.
/// Content comes from <see cref="Navigate"/> or <see cref="LoadHtml"/>. The page reports its state
/// back through properties and events, and key presses on the view are forwarded to it.
/// Element name is "webview". Supported properties: Src (or Url), Html, Volume (0..1), Muted,
/// WebTextInput (a flag, then the caret's x y z) and WebCursor.</summary>
public sealed class DesktopWebView : WebView
{
    /// <summary>
    /// Pages are bound to a host key lazily; zero means no engine page has been created for this
    /// view yet.
    /// </summary>
    public DesktopWebView() => ElementName = "webview";
    internal uint Key { get; set; }
    bool _muted;
    /// <summary>
    /// Callbacks are keyed by "obj.name" so a page's jscall event can find them; adding the same
    /// pair again replaces the earlier callback.
    /// </summary>
    readonly Dictionary<string, Action<string>> _functions = new();
    float _volume = 1f;
    /// <summary>The page's current location URL.</summary>
    public string Url { get; internal set; } = "";
    /// <summary>The page's title, empty while it has none yet.</summary>
    public string Title { get; internal set; } = "";
    /// <summary>The page's lifecycle state: waiting, starting, live, crashed or unavailable.</summary>
    public string State { get; internal set; } = "waiting";
    /// <summary>Navigation is in progress.</summary>
    public bool IsLoading { get; internal set; }
    /// <summary>True while there is a history entry to go back to.</summary>
    public bool CanGoBack { get; internal set; }
    /// <summary>True while there is a history entry to go forward to.</summary>
    public bool CanGoForward { get; internal set; }
    /// <summary>True while the page is playing a sound.</summary>
    public bool PlayingSound { get; internal set; }
    /// <summary>The latest failure reported for the page, empty while there is none.</summary>
    public string Error { get; internal set; } = "";
    /// <summary>True while the page has a text field focused and wants typed text.</summary>
    public bool WantsTextInput { get; private set; }
    /// <summary>The page's text caret: x and y in page pixels, z its height.</summary>
    public Vector3 PageCaret { get; private set; }
    /// <summary>The CSS cursor the page shows under the pointer.</summary>
    public string PageCursor { get; private set; } = "";

    /// <summary>Navigation began.</summary>
    public event Action<string>? LoadStarted;
    /// <summary>The page finished loading an address. The number is the status.</summary>
    public event Action<string, int>? Loaded;
    /// <summary>Loading an address failed: (url, code, message).</summary>
    public event Action<string, int, string>? LoadFailed;
    /// <summary>The page navigated to a new address.</summary>
    public event Action<string>? Navigated;
    /// <summary>The page's title changed.</summary>
    public event Action<string>? TitleChanged;
    /// <summary>The page crashed.</summary>
    public event Action<string>? Crashed;
    /// <summary>A page's request was blocked: (url, kind).</summary>
    public event Action<string, string>? Blocked;

    /// <summary>Start loading an address. Returns false and reports through <see cref="Error"/>
    /// when the request was refused.</summary>
    public bool Navigate(string url) => WebHost.Current?.Navigate(this, url) ?? Fail("no web host");

    /// <summary>Load a document from HTML.</summary>
    public bool LoadHtml(string html) => WebHost.Current?.LoadHtml(this, html) ?? Fail("no web host");

    /// <summary>Back in the page's history.</summary>
    public void GoBack() => WebHost.Current?.Control(this, 1);

    /// <summary>Forward in the page's history.</summary>
    public void GoForward() => WebHost.Current?.Control(this, 2);

    /// <summary>Reload the page.</summary>
    public void Reload() => WebHost.Current?.Control(this, 3);

    /// <summary>Stop whatever the page is still loading.</summary>
    public void StopLoading() => WebHost.Current?.Control(this, 4);

    /// <summary>Evaluate javascript in the page. The result is not reported back.</summary>
    public bool RunJavascript(string code) => WebHost.Current?.RunJs(this, code) ?? Fail("no web host");

    /// <summary>Let the page call a host function named <paramref name="obj"/>.<paramref name="name"/>;
    /// <paramref name="callback"/> runs with the call's json-array argument string.</summary>
    public bool AddFunction(string obj, string name, Action<string> callback)
    {
        // The callback is stored before the host call, so it stays registered even when the host
        // refuses the function or there is no host.
        _functions[obj + "." + name] = callback;
        return WebHost.Current?.AddFunction(this, obj, name) ?? Fail("no web host");
    }

    /// <summary>The page's volume, 0 to 1.</summary>
    public float Volume
    {
        get => _volume;
        set
        {
            // The clamped value is what gets stored and sent, so a volume of 3 reads back as 1.
            _volume = Math.Clamp(value, 0, 1);
            WebHost.Current?.SetAudio(this, _volume, _muted);
        }
    }

    /// <summary>Whether the page is muted.</summary>
    public bool Muted
    {
        get => _muted;
        set
        {
            _muted = value;
            WebHost.Current?.SetAudio(this, _volume, _muted);
        }
    }

    /// <summary>
    /// Always returns false, which lets the "no web host" fallbacks report the failure and return
    /// in one expression.
    /// </summary>
    bool Fail(string why) { Error = why; return false; }

    public override void SetProperty(string name, object value)
    {
        var v = value?.ToString() ?? string.Empty;
        var cl = name.ToLowerInvariant();
        switch (cl)
        {
            case "src":
            case "url":
                // Skipping an address equal to the current Url keeps a rebinding of the same Src
                // from reloading the page.
                if (v.Length > 0 && v != Url)
                {
                    Navigate(v);
                }
                break;
            case "html":
                if (v.Length > 0)
                {
                    LoadHtml(v);
                }
                break;
            case "volume":
                // Text that doesn't parse resets the volume to 1 rather than leaving the previous
                // value.
                Volume = float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var vol) ? vol : 1f;
                break;
            case "muted":
                // An empty value also counts as muted, so a bare "muted" attribute with no value
                // turns muting on.
                Muted = value is true || v is "" or "true" or "1" or "muted";
                break;
            case "webtextinput":
                // Expects "flag x y z"; a missing or unparsable part reads as 0, and the caret
                // changes only when all three coordinates are present.
                var parts = v.Split(' ');
                int Part(int i) => i < parts.Length && int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;
                WantsTextInput = Part(0) != 0;
                if (parts.Length >= 4)
                {
                    PageCaret = new Vector3(Part(1), Part(2), Part(3));
                }
                break;
            case "webcursor":
                PageCursor = v;
                break;
            default:
                base.SetProperty(name, value);
                break;
        }
    }

    internal void ShowTexture(int handle)
    {
        // Goes through the base setter on purpose: this class's own "src" case would navigate the
        // page to the engine texture address instead.
        base.SetProperty("src", string.Create(CultureInfo.InvariantCulture, $"prism-engine://{handle}/1/1/p"));
        Style.Set("background-size", "100% 100%");
        Style.Set("background-position", "0px 0px");
        Style.Set("background-repeat", "no-repeat");
    }

    /// <summary>Called by the host for every event the page raised.</summary>
    internal void Raise(string type, IReadOnlyDictionary<string, object?> fields)
    {
        // A missing or non-string field reads as an empty string, so handlers never receive null.
        string S(string key) => fields.TryGetValue(key, out var v) ? v as string ?? string.Empty : string.Empty;
        // Numbers arrive as doubles from the event blob and are truncated to int; a missing or
        // non-numeric field reads as 0.
        int I(string key) => fields.TryGetValue(key, out var v) && v is double d ? (int)d : 0;
        switch (type)
        {
            case "loadstart": LoadStarted?.Invoke(S("url")); break;
            case "load": Loaded?.Invoke(S("url"), I("status")); break;
            case "loaderror": LoadFailed?.Invoke(S("url"), I("code"), S("message")); break;
            case "navigate": Navigated?.Invoke(S("url")); break;
            case "title": TitleChanged?.Invoke(S("title")); break;
            case "crashed": Crashed?.Invoke(S("reason")); break;
            case "blocked": Blocked?.Invoke(S("url"), S("kind")); break;
            case "jscall":
                if (_functions.TryGetValue(S("object") + "." + S("name"), out var cb))
                {
                    // An empty argument string is passed on as "[]", so callbacks always receive a
                    // json array.
                    cb(S("args") is { Length: > 0 } argv ? argv : "[]");
                }
                break;
        }
        // Every event type is also raised as a panel event, including ones this switch does not
        // know; "title" is the only type whose name changes.
        CreateEvent(new PanelEvent(type == "title" ? "ontitlechange" : "on" + type, this));
    }

    /// <summary>Forward key presses to the page.</summary>
    protected override void OnKeyDown(KeyPanelEvent e) =>
        WebHost.Current?.Key(this, WebInputKind.KeyDown, e);

    /// <summary>
    /// Key up goes the same way as key down; nothing is sent until the view has a page.
    /// </summary>
    protected override void OnKeyUp(KeyPanelEvent e) =>
        WebHost.Current?.Key(this, WebInputKind.KeyUp, e);
}
