using System.Buffers.Binary;
using System.Linq;
using System.Text;
using Prism.Desktop.Native;
using Prism.Host;
using Prism.UI;

namespace Prism.Desktop;

/// <summary>The desktop host's link between the native web library and
/// <see cref="DesktopWebView" />s. Every frame it sends the pages' layout down in one call and
/// reads back the property and event reports the library gathered since, one blob each.</summary>
internal sealed class WebHost
{
    public static WebHost? Current { get; set; }

    readonly Dictionary<uint, Page> _pages = new();
    uint _nextKey = 1;
    byte[] _buffer = new byte[65536];
    WebLayout[] _layouts = new WebLayout[8];
    static int[]? s_sourceKeys;

    /// <summary>
    /// Creates the engine page the first time any content call needs one and returns the existing
    /// key after that.
    /// </summary>
    uint Attach(DesktopWebView view)
    {
        if (view.Key != 0)
        {
            return view.Key;
        }
        var key = _nextKey++;
        view.Key = key;
        _pages[key] = new Page(view);
        var texture = PrismNative.WebCreate(key);
        // A negative texture handle means the library could not create the page. The key stays
        // registered, so later calls still go to it.
        if (texture >= 0)
        {
            view.ShowTexture(texture);
        }
        else
        {
            view.State = "unavailable";
        }
        // Pointer and text input carry no scancode, modifiers or repeat flag; those slots are sent
        // as zero.
        view.Input = (kind, x, y, data, text) =>
            PrismNative.WebInput(key, (int)kind, x, y, data, 0, 0, 0, text);
        // Audio settings made before the page existed only changed the view's fields, so they are
        // pushed now.
        PrismNative.WebSetAudio(key, view.Volume, view.Muted ? 1 : 0);
        return key;
    }

    static unsafe bool Result(DesktopWebView view, int status, byte* error)
    {
        // The error text is read only on failure and never past the 512-byte buffer, even without
        // a terminator.
        view.Error = status == 0 ? "" : Encoding.UTF8.GetString(new ReadOnlySpan<byte>(error, Strlen(error, 512)));
        return status == 0;
    }

    static unsafe int Strlen(byte* p, int max)
    {
        var n = 0;
        while (n < max && p[n] != 0)
        {
            ++n;
        }
        return n;
    }


    public unsafe bool Navigate(DesktopWebView view, string url)
    {
        var error = stackalloc byte[512];
        return Result(view, PrismNative.WebNavigate(Attach(view), url, error, 512), error);
    }

    public unsafe bool LoadHtml(DesktopWebView view, string html)
    {
        var error = stackalloc byte[512];
        return Result(view, PrismNative.WebLoadHtml(Attach(view), html, error, 512), error);
    }

    public unsafe bool RunJs(DesktopWebView view, string code)
    {
        var error = stackalloc byte[512];
        return Result(view, PrismNative.WebRunJs(Attach(view), code, error, 512), error);
    }

    public unsafe bool AddFunction(DesktopWebView view, string obj, string name)
    {
        var error = stackalloc byte[512];
        return Result(view, PrismNative.WebAddFunction(Attach(view), obj, name, error, 512), error);
    }

    public void Control(DesktopWebView view, int op)
    {
        if (view.Key != 0)
        {
            PrismNative.WebControl(view.Key, op);
        }
    }

    public void SetAudio(DesktopWebView view, float volume, bool muted)
    {
        if (view.Key != 0)
        {
            PrismNative.WebSetAudio(view.Key, volume, muted ? 1 : 0);
        }
    }

    /// <summary>One keystroke, sent as its source scancode with its modifiers and repeat flag.</summary>
    public void Key(DesktopWebView view, WebInputKind kind, KeyPanelEvent e)
    {
        if (view.Key == 0)
        {
            return;
        }
        var source = SourceKey(e.Key);
        if (source != 0)
        {
            PrismNative.WebInput(view.Key, (int)kind, 0, 0, 0, source, (int)e.Modifiers, e.Repeat ? 1 : 0, (string?)null);
        }
    }

    /// <summary>
    /// Builds a reverse table from UiKey to source scancode once, sized to the largest UiKey value;
    /// a key with no source code maps to 0 and is not sent.
    /// </summary>
    static int SourceKey(UiKey key)
    {
        if (s_sourceKeys is null)
        {
            s_sourceKeys = new int[(int)Enum.GetValues<UiKey>().Max(k => (ushort)k) + 1];
            // Walking from 127 down means that when two scancodes map to the same UiKey, the
            // lowest one is the one kept.
            for (var source = 127; source > 0; source--)
            {
                var mapped = SourceKeys.ToUiKey(source);
                if ((ushort)mapped > 0 && (ushort)mapped < s_sourceKeys.Length)
                {
                    s_sourceKeys[(ushort)mapped] = source;
                }
            }
        }
        return (ushort)key > 0 && (ushort)key < s_sourceKeys.Length ? s_sourceKeys[(ushort)key] : 0;
    }

    public unsafe void Frame(double time)
    {
        if (_pages.Count == 0)
        {
            return;
        }
        // pages that died with their element
        foreach (var key in _pages.Where(p => p.Value.View.IsDeleted).Select(p => p.Key).ToList())
        {
            PrismNative.WebDestroy(key);
            _pages.Remove(key);
        }
        if (_layouts.Length < _pages.Count)
        {
            // Grows with headroom: 9 pages give room for 18 layouts, so small later growth needs
            // no new array.
            _layouts = new WebLayout[_pages.Count * 2];
        }
        var count = 0;
        foreach (var (key, page) in _pages)
        {
            var paint = page.View.PaintedFrame;
            _layouts[count++] = new WebLayout
            {
                Key = key,
                Painted = paint != page.LastPainted ? 1 : 0,
                Width = (int)Math.Round(page.View.Box.Rect.Width),
                Height = (int)Math.Round(page.View.Box.Rect.Height),
            };
            page.LastPainted = paint;
        }
        int events, properties;
        fixed (WebLayout* layouts = _layouts)
        {
            PrismNative.WebSync(time, layouts, count, &events, &properties);
        }
        if (properties > 0)
        {
            // Properties are applied before events, so handlers raised for this frame already see
            // the values reported with it.
            ReadProperties(Read(1, properties));
        }
        if (events > 0)
        {
            ReadEvents(Read(0, events));
        }
    }

    unsafe ReadOnlySpan<byte> Read(int which, int bytes)
    {
        if (_buffer.Length < bytes)
        {
            // Doubles the requested size so slightly larger blobs on later frames can reuse the
            // buffer.
            _buffer = new byte[bytes * 2];
        }
        fixed (byte* p = _buffer)
        {
            PrismNative.WebRead(which, p, _buffer.Length);
        }
        return _buffer.AsSpan(0, bytes);
    }

    // records are u32 key, then name and value, each a u32 length followed by that many utf-8 bytes
    void ReadProperties(ReadOnlySpan<byte> data)
    {
        var at = 0;
        // Reads records until fewer than 4 bytes remain; a record whose page is gone is still read
        // through so the next one lines up.
        while (at + 4 <= data.Length)
        {
            var key = U32(data, ref at);
            var name = Str(data, ref at);
            var value = Str(data, ref at);
            if (_pages.TryGetValue(key, out var page))
            {
                page.View.SetProperty(name, value);
            }
        }
    }

    // records are u32 key, u32 length of the fields that follow, then that many bytes of fields -
    // each a kind byte, a name length byte, the name and its value - so reading always resumes at
    // the record's end
    void ReadEvents(ReadOnlySpan<byte> data)
    {
        var at = 0;
        while (at + 8 <= data.Length)
        {
            var key = U32(data, ref at);
            var length = (int)U32(data, ref at);
            // The end is capped at the blob's length, so a record claiming more bytes than are
            // left stops at the blob's end.
            var end = Math.Min(data.Length, at + length);
            var fields = new Dictionary<string, object?>();
            while (at < end)
            {
                var kind = data[at++];
                var nameLength = data[at++];
                var name = Encoding.UTF8.GetString(data.Slice(at, nameLength));
                at += nameLength;
                fields[name] = kind switch
                {
                    1 => Num(data, ref at),
                    2 => Str(data, ref at),
                    _ => data[at++] != 0,
                };
            }
            at = end;
            if (_pages.TryGetValue(key, out var page) && fields.TryGetValue("type", out var type) && type is string t)
            {
                // the page's state is read back before the event is raised, so a handler sees
                // where the page stands
                Refresh(key, page.View);
                page.View.Raise(t, fields);
            }
        }
    }

    /// <summary>Copy the library's state of the page onto the view.</summary>
    static unsafe void Refresh(uint key, DesktopWebView view)
    {
        const int maxUrl = 2048, max = 512;
        var info = new WebInfo();
        var url = stackalloc byte[maxUrl];
        var title = stackalloc byte[max];
        var error = stackalloc byte[max];
        // A nonzero result leaves every view property as it was.
        if (PrismNative.WebInfo(key, &info, url, maxUrl, title, max, error, max) != 0)
        {
            return;
        }
        view.Url = Encoding.UTF8.GetString(new ReadOnlySpan<byte>(url, Strlen(url, maxUrl)));
        view.Title = Encoding.UTF8.GetString(new ReadOnlySpan<byte>(title, Strlen(title, max)));
        view.Error = Encoding.UTF8.GetString(new ReadOnlySpan<byte>(error, Strlen(error, max)));
        view.IsLoading = info.Loading != 0;
        view.CanGoBack = info.CanBack != 0;
        view.CanGoForward = info.CanForward != 0;
        view.PlayingSound = info.Sound != 0;
        view.State = info.State switch
        {
            1 => "starting",
            2 => "live",
            3 => "crashed",
            _ => "waiting",
        };
    }

    static uint U32(ReadOnlySpan<byte> data, ref int at)
    {
        var v = BinaryPrimitives.ReadUInt32LittleEndian(data.Slice(at));
        at += 4;
        return v;
    }

    static double Num(ReadOnlySpan<byte> data, ref int at)
    {
        // Reads the double in the machine's native byte order, while the lengths and keys are
        // little-endian.
        var v = BitConverter.ToDouble(data.Slice(at));
        at += 8;
        return v;
    }

    static string Str(ReadOnlySpan<byte> data, ref int at)
    {
        var length = (int)U32(data, ref at);
        var s = Encoding.UTF8.GetString(data.Slice(at, length));
        at += length;
        return s;
    }

    /// <summary>Tear down every page.</summary>
    public void Close()
    {
        // Every page is destroyed in the library before the table is cleared, but the views keep
        // their keys.
        foreach (var key in _pages.Keys)
        {
            PrismNative.WebDestroy(key);
        }
        _pages.Clear();
    }

    /// <summary>Source key numbers (the ones KeyMap gives native keys) as Prism.UI's keys, which are
    /// numbered the same; a number UiKey does not name maps to none.</summary>
    static class SourceKeys
    {
        public static UiKey ToUiKey(int source) => Enum.IsDefined(typeof(UiKey), (UiKey)source) ? (UiKey)source : default;
    }

    sealed class Page
    {
        public readonly DesktopWebView View;
        public int LastPainted;
        public Page(DesktopWebView view)
        {
            View = view;
            LastPainted = -1; // -1 rather than 0 so the first sync always reports a paint
        }
    }
}
