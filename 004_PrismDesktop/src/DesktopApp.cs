using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Prism.Desktop.Graphics;
using Prism.Desktop.Input;
using Prism.Desktop.Native;
using Prism.Diagnostics;
using Prism.Host;
using Prism.Host.Native;
using Prism.UI;
using ScreenRect = Prism.Desktop.Native.ScreenRect;

namespace Prism.Desktop;

/// <summary>The native desktop application.</summary>
internal sealed unsafe partial class DesktopApp : IDesktop, IDisposable
{
    private const uint FirstRootId = 2147483649u;

    // The native callbacks are static, so a LiveResize handed out as an IntPtr would keep dispatching to a
    // window that was superseded; the one the callback holds is always the live one.
    private static DesktopApp s_current;

    private readonly Stopwatch _clock = Stopwatch.StartNew();
    private readonly List<AppWindow> _windows = [];        // main first
    private readonly List<InputRecord> _inputs = [];
    // Modifiers currently down, as US codes: losing the window drops the keyups, and a shift still held
    // would leave the next typed letter capital.
    private readonly HashSet<int> _heldModifiers = [];
    private readonly UiContext _context = new();
    private readonly Automation _script;
    private readonly List<FileSystemWatcher> _watchers = [];
    private readonly HashSet<Assembly> _watched = [];
    private readonly NativeEvent[] _events = new NativeEvent[256];
    private RootRange[] _ranges;                            // the quad range of each root
    private DrawRange[] _drawRanges;                        // the same ranges in the shape FrameCommit takes
    private readonly Session _session;
    private readonly UiRenderer _razor;
    private readonly Dialogs _dialogs;
    private readonly DevTools _devTools;
    private readonly WebHost _web;
    private readonly Gpu _gpu;
    private readonly ViewportHost _viewports;
    private readonly Accessibility _access;
    public FrameStats LastStats;
    public float LastManagedMs;

    internal const uint DarkPopupBorder = 0xFF44474Eu;
    private const int KeyEscape = 70;

    private uint _nextRootId = FirstRootId;
    private AppWindow _mouseWindow, _keyWindow;             // follow the platform's window focus
    // The in-flight composition; the native side has one Text Input Client, so windows do not compete.
    private string _composition = "";
    private int _compositionCaret;
    // Wheel notches arrive fractionally between reads; only whole ones dispatch, the rest carries over.
    private float _wheel;
    private int _lastNeeded = 64;
    private bool _quit, _active = true;
    // A key, a click or a scroll: drawn inside the SLO instead of waiting for the cursor floor, since
    // waiting there is what put a clicked edge into effect a full cursor period late.
    private bool _urgent;
    // When the last frame ran; the cursor floor is measured from it.
    private double _lastFrameAt;
    internal Automation Script => _script;

    private long _frames, _presented;
    public long Frames => _frames;
    public long Presented => _presented;

    private double CursorInterval => 1.0 / Math.Clamp(PrismNative.DisplayHz((_mouseWindow ?? MainWindow)?.Id ?? 0), 30, 1000);

    public event Action<string[]> Activated;

    public AppWindow MainWindow => _windows.Count > 0 ? _windows[0] : null;
    public IReadOnlyList<IAppWindow> Windows => _windows.Where(w => w.Popup is null && !w.IsDevTools).ToList();
    public IReadOnlyList<AppWindow> AllWindows => _windows;

    private static string CacheDirectory()
        => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            Path.GetFileNameWithoutExtension(Environment.ProcessPath) ?? "PrismApp", "cache");

    public IAppWindow OpenWindow<
        [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] TComponent>(
        WindowOptions options, IReadOnlyDictionary<string, object> parameters = null)
        where TComponent : IComponent
        => Open(typeof(TComponent), options, parameters);

    /// <summary>The native window's theming: a border colour and a dark or light title frame. Dark popups
    /// get a faint border by default.</summary>
    private static void ApplyChrome(uint id, uint? border, bool? dark, WindowTheme theme, bool popup)
    {
        border ??= popup && theme == WindowTheme.Dark ? DarkPopupBorder : null;
        // A border whose top byte is zero is treated as mode 1, any other alpha as mode 2; no
        // border at all is mode 0. Only the low 24 bits of the colour are passed on, so the alpha
        // decides the mode and nothing else.
        int mode = border is { } color ? (color >> 24) == 0 ? 1 : 2 : 0;
        bool? dark0 = dark ?? (theme == WindowTheme.Dark ? true : null);
        // With neither a border nor a dark or light preference there is nothing to apply, so the
        // native call is skipped and the platform default stays.
        if (mode == 0 && dark0 is null) return;
        PrismNative.WindowChrome(id, mode, border.GetValueOrDefault() & 0xFFFFFF, dark0 is null ? -1 : dark0.Value ? 1 : 0);
    }

    public unsafe AppWindow Open([DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] Type component,
        WindowOptions options, IReadOnlyDictionary<string, object> parameters = null)
    {
        uint flags = (uint)((options.Borderless ? 1 : 0) | (options.FixedSize ? 2 : 0));
        uint id = PrismNative.WindowCreate(options.Title, options.Width, options.Height, flags);
        if (id == 0) throw new InvalidOperationException("prism_native: " + PrismNative.LastError);
        WindowInfo info;
        PrismNative.WindowInfo(id, &info);
        uint rootId = _nextRootId++;
        var root = _session.AddRoot(rootId, info.Scale);
        var window = new AppWindow(this, id, rootId, root, options, info.Scale)
        {
            PixelWidth = info.Width,
            PixelHeight = info.Height
        };
        _session.SetRootSize(root, new Vector2(info.Width, info.Height));
        // A window without its own theme takes the main window's, so windows opened later match.
        window.Theme = options.Theme ?? MainWindow?.Theme ?? WindowTheme.None;
        ApplyTheme(root, window.Theme, false);
        ApplyChrome(id, options.BorderColor, options.DarkFrame, window.Theme, false);
        _windows.Add(window);
        // The first window opened becomes the key window until focus events say otherwise.
        _keyWindow ??= window;
        if (_windows.Count == 1) Log.Msg($"prism_native: drawing with {PrismNative.Backend}\n");
        RenderFragment content = b =>
        {
            b.OpenComponent(0, component);
            int index = 1;
            if (parameters is not null)
                foreach (var (name, value) in parameters) b.AddComponentParameter(index++, name, value);
            b.CloseComponent();
        };
        window.Component = AddComponent<CascadingValue<IAppWindow>>(root, new Dictionary<string, object>
        {
            [nameof(CascadingValue<IAppWindow>.Value)] = window,
            [nameof(CascadingValue<IAppWindow>.IsFixed)] = true,
            [nameof(CascadingValue<IAppWindow>.ChildContent)] = content
        });
        WatchStyleSources(component.Assembly);
        _active = true;
        return window;
    }

    /// <summary>Adds a tree component with its event callbacks wired, which only happens on known types.</summary>
    private T AddComponent<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)] T>(Panel host,
        IDictionary<string, object> parameters) where T : IComponent
        => (T)_razor.AddComponent(typeof(T), host, parameters);

    /// <summary>The shared style sheet whose menu colours follow the theme class rather than being fixed
    /// per theme: the same sheet then serves a popup opened under either theme.</summary>
    private static StyleSheet s_theme;

    private static void ApplyTheme(RootPanel root, WindowTheme theme, bool popup)
    {
        if (s_theme is null)
        {
            // Until a theme is first asked for, no sheet is loaded and nothing is applied.
            if (theme == WindowTheme.None) return;
            var assembly = typeof(DesktopApp).Assembly;
            string name = assembly.GetManifestResourceNames()
                .FirstOrDefault(n => n.Replace('\\', '/').EndsWith("Theme/PrismTheme.scss",
                    StringComparison.Ordinal));
            s_theme = (name is not null ? ComponentStyleSheets.Load(assembly, name) : null)
                ?? StyleSheet.Parse("", "none");
        }
        // The theme is per window and changes at runtime, so its sheet is toggled rather than left inert.
        bool dark = theme != WindowTheme.None;
        if (dark && !root.StyleSheets.Contains(s_theme)) root.AddStyleSheet(s_theme);
        else if (!dark) root.RemoveStyleSheet(s_theme);
        root.SetClass("prism-theme", dark);
        root.SetClass("light", theme == WindowTheme.Light);
        root.SetClass("popup", dark && popup);
    }

    public WindowTheme Theme
    {
        get => MainWindow?.Theme ?? WindowTheme.None;
        set
        {
            foreach (var w in _windows)
            {
                // The DevTools window is a single instance that outlives the window it inspects, so
                // it keeps the tooling's own look instead of wearing whatever the app toggles to.
                if (w.IsDevTools || w.Parent is { IsDevTools: true }) continue;
                w.Theme = value;
                ApplyTheme(w.Root, value, w.Popup is not null);
            }
        }
    }

    public void CloseWindow(AppWindow window)
    {
        if (!window.IsOpen) return;
        // Closing the main window quits the whole app instead of closing it alone.
        if (window == MainWindow) { Quit(); return; }
        // Child windows close first, over a copy, since closing edits the window list.
        foreach (var child in _windows.Where(w => w.Parent == window).ToArray()) CloseWindow(child);
        if (window.Popup is { } popup) popup.Window = null;
        window.IsOpen = false;
        if (window.Component is not null) _razor.RemoveComponent(window.Component);
        _session.RemoveRoot(window.Root);
        PrismNative.WindowDestroy(window.Id);
        _windows.Remove(window);
        if (_mouseWindow == window) _mouseWindow = null;
        // Key focus passes to the closed window's parent, or to the main window for a top-level
        // window.
        if (_keyWindow == window) _keyWindow = window.Parent ?? MainWindow;
        if (_focusedWindow == window) _focusedWindow = window.Parent;
        window.RaiseClosed();
        _active = true;
    }

    public void Quit() => _quit = true;

    private AppWindow Find(uint id)
    {
        foreach (var w in _windows) if (w.Id == id) return w;
        return null;
    }

    public int Run()
    {
        while (!_quit)
        {
            // A frame's work has nowhere to go after this one without new input: the loop then sleeps until
            // the cursor floor or a native wakeup, instead of polling sixty times a second for nothing.
            if (!_active) PrismNative.Wait(SleepMs());
            bool had = Pump();
            // A quiet period ends at the cursor floor even when only the cursor moved: hover tracking then
            // tracks the pointer without producing one frame per device sample. An urgent event is a key, a
            // click or a scroll; waiting the cursor floor out for those is what put a clicked edge into effect
            // late, and a fast wheel is no smoother for the pause.
            double sinceFrame = _clock.Elapsed.TotalSeconds - _lastFrameAt;
            // Only a frame that had cursor-only input while otherwise idle waits out the rest of
            // the cursor period, then pumps again so events that came during the wait join the
            // same frame.
            if (had && !_urgent && !_active && sinceFrame < CursorInterval)
            {
                PrismNative.DelayMicroseconds((int)((CursorInterval - sinceFrame) * 1_000_000));
                had |= Pump();
            }
            AfterPump();
            // Scripted input shares the exact queue runtime input does.
            if (_script is not null && _windows.Count > 0)
            {
                // A script target past the end of the window list falls back to the last window
                // rather than failing.
                var target = _windows[Math.Min(_script.Target, _windows.Count - 1)];
                int recorded = _inputs.Count;
                bool moved = false;
                _scriptWindow = target;
                _script.Step(_clock.Elapsed.TotalSeconds, target.Scale, ScriptInput, target.Id, ref moved, ref _quit);
                // Any recorded input makes the script's target the mouse and key window, so
                // scripted events go to the root the script meant.
                if (_inputs.Count != recorded)
                {
                    had = true;
                    _mouseWindow = _keyWindow = target;
                }
                target.Redraw |= moved;
                // Drag deltas are state rather than input, for the same reason as runtime relative motion.
                foreach (var delta in _script.Deltas) _viewports.Delta(delta);
                if (_script.Deltas.Count > 0) had = true;
                _script.Deltas.Clear();
                if (_script.Blur)
                {
                    _script.Blur = false;
                    _viewports.FocusLost();
                    had = true;
                }
                if (_script.ListWindows)
                {
                    _script.ListWindows = false;
                    LogWindows();
                }
                if (_script.Drop is var (scriptPath, scriptX, scriptY))
                {
                    _script.Drop = null;
                    DropFiles(target, new[] { scriptPath }, null, scriptX, scriptY);
                    had = true;
                }
            }
            if (_quit) break;
            // Posted continuations run before pending render work, so state they change is drawn
            // in this frame.
            bool fired = _context.RunPending();
            foreach (var handoff in SingleInstance.Take())
            {
                Log.Msg($"prism: activated by another launch with [{string.Join(", ", handoff)}]\n");
                MainWindow?.Activate();
                Activated?.Invoke(handoff);
                fired = true;
            }
            if (_access.ApplyActions()) had = fired = true;
            _razor.ProcessPendingWork();
            if (ComponentStyleSheets.ProcessHotReload())
                foreach (var w in _windows) w.Root.InvalidateSheets();
            SyncPopups();
            // The loop stays active while the frame changed something, input arrived, or popups
            // wait to be opened.
            _active = Frame() | had || _showing.Count > 0;
            // After the frame, so a client-initiated move the handler applied is visible to the diff.
            _access.Update(_windows, fired || _urgent, had, _clock.Elapsed.TotalSeconds);
            // The cursor floor is measured from the end of this frame.
            _lastFrameAt = _clock.Elapsed.TotalSeconds;
            _urgent = false;
            _script?.AfterFrame();
            Bench.Tick(this);
        }
        // On quit every remaining window is told it closed; a copy is iterated so a handler that
        // changes the list cannot break the loop.
        foreach (var w in _windows.ToArray()) w.RaiseClosed();
        return 0;
    }

    /// <summary>How long the loop may sleep: until the earliest animation or continuous frame is due, a
    /// media frame is up, or an image finishes decoding.</summary>
    private int SleepMs()
    {
        double due = double.PositiveInfinity;
        foreach (var w in _windows) due = Math.Min(due, FrameSchedule.NextFrameAt(w.Root));
        if (_script is not null) due = Math.Min(due, _script.DueAt);
        due = Math.Min(due, _access.NextWalkAt);
        // While media plays the loop wakes at least once a second, and while images are decoding
        // every 50 ms.
        if (PrismNative.MediaActive() != 0) due = Math.Min(due, _clock.Elapsed.TotalSeconds + 1);
        if (_session.Images.PendingJobs > 0) due = Math.Min(due, _clock.Elapsed.TotalSeconds + 0.05);
        // Returning -1 tells the native wait to sleep until woken, since nothing is scheduled.
        if (double.IsPositiveInfinity(due)) return -1;
        double now = _clock.Elapsed.TotalSeconds;
        // Soft and not for tests: a late media frame would fail their next-frame expectation.
        return (int)Math.Clamp(Math.Ceiling((due - now) * 1000), _script is not null && _script.DueAt <= now ? 0 : 8, int.MaxValue);
    }

    private void WatchStyleSources(Assembly assembly)
    {
        // Each assembly is watched only once, however many windows its components open.
        if (!_watched.Add(assembly)) return;
        foreach (UiSourceRootAttribute root in assembly.GetCustomAttributes(typeof(UiSourceRootAttribute), false))
        {
            if (!Directory.Exists(root.Path)) continue;
            // An editor's save is several events; each wakes the loop a moment later.
            void Wake(object sender, FileSystemEventArgs e) => Task.Delay(50).ContinueWith(_ => PrismNative.Wake());
            var watcher = new FileSystemWatcher(root.Path)
            {
                IncludeSubdirectories = true,
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite
            };
            watcher.Filters.Add("*.scss");
            watcher.Filters.Add("*.css");
            watcher.Changed += Wake;
            watcher.Created += Wake;
            watcher.Renamed += Wake;
            watcher.EnableRaisingEvents = true;
            _watchers.Add(watcher);
        }
    }

    private void LogWindows()
    {
        for (int i = 0; i < _windows.Count; i++)
        {
            var w = _windows[i];
            ScreenRect r;
            if (PrismNative.WindowClient(w.Id, &r) != 0) continue;
            Log.Msg($"script: window {i}{(w.Popup is not null ? " (popup)" : "")}: {r.X},{r.Y} {r.Width}x{r.Height}\n");
        }
    }

    private bool Translate(ref NativeEvent e)
    {
        var window = Find(e.Window);
        switch (e.Type)
        {
            case NativeEventType.Quit:
                if (window is null) _quit = true; else CloseWindow(window);
                return false;
            case NativeEventType.Resized:
                if (window is not null) { Bench.Resizing(); window.Redraw = true; }
                return true;
            case NativeEventType.Exposed:
                if (window is not null) window.Redraw = true;
                return true;
            case NativeEventType.Scale:
                if (window is not null)
                {
                    window.Scale = e.X;
                    Session.SetRootScale(window.Root, e.X);
                    window.Redraw = true;
                }
                return true;
            case NativeEventType.MouseEnter:
                _mouseWindow = window;              // a position records only after the enter, which it should
                return true;
            case NativeEventType.MouseMove:
                MouseIn(window);
                Add(InputKind.MouseMove, 0, (int)MathF.Round(e.X), (int)MathF.Round(e.Y));
                if (_devTools.Picking && window is not null && !window.IsDevTools)
                    _devTools.PickHover(window, new Vector2(e.X, e.Y));
                return true;
            case NativeEventType.MouseDelta:
                _viewports.Delta(new Vector2(e.X, e.Y));
                return true;
            case NativeEventType.MouseLeave:
                if (window is not null && window == _mouseWindow) Add(InputKind.MouseMove, 0, -1, -1);
                return true;
            case NativeEventType.MouseButton:
                if (Picked(window, e.B != 0, new Vector2(e.X, e.Y))) return true;
                if (e.B != 0) PressAt(window, new Vector2(e.X, e.Y));
                MouseIn(window);
                Add(InputKind.MouseMove, 0, (int)MathF.Round(e.X), (int)MathF.Round(e.Y));
                Add(InputKind.MouseButton, (ushort)e.A, e.B, 0);
                return true;
            case NativeEventType.Wheel:
                MouseIn(window);
                _wheel += e.Y;
                // The cast truncates toward zero, so a negative fraction carries over just like a
                // positive one: 1.7 dispatches one notch and keeps 0.7, and -1.3 dispatches minus
                // one and keeps -0.3.
                int notches = (int)_wheel;
                _wheel -= notches;
                if (notches != 0) Add(InputKind.Wheel, 0, notches, 0);
                return true;
            case NativeEventType.Key:
                int source = KeyMap.ToSource(e.A, e.D);
                if (source == 0) return false;
                if (Array.IndexOf(KeyMap.Modifiers, source) >= 0)
                {
                    if (e.B != 0) _heldModifiers.Add(source); else _heldModifiers.Remove(source);
                }
                // Escape first releases grabbed input.
                if (source == KeyEscape && e.B != 0 && e.C == 0 && _viewports.Locked is not null)
                {
                    _viewports.Unlock();
                    return true;
                }
                // Escape, before the app sees it, dismisses the topmost light-dismiss popup.
                if (source == KeyEscape && e.B != 0 && e.C == 0 && EscapePressed()) return true;
                // Code 103 is the dev tools key; both its press and its release are consumed so
                // the app never sees half of the pair.
                if (source == 103 && DevTools.Enabled)
                {
                    if (e.B != 0 && e.C == 0) _devTools.Toggle();
                    return true;      // the dev tools key never reaches the app
                }
                Add(InputKind.Key, (ushort)source, e.B, e.C);
                return true;
            case NativeEventType.Text:
                foreach (var rune in e.TextString().EnumerateRunes()) Add(InputKind.Text, 0, rune.Value, 0);
                return true;
            case NativeEventType.Editing:
                {
                    string text = e.TextString();
                    // A caret given in scalars is converted here, once, into the UTF-16 index the editor uses.
                    int caretUtf16 = text.Length;
                    if (e.A >= 0)
                    {
                        caretUtf16 = 0;
                        int scalar = 0;
                        foreach (var rune in text.EnumerateRunes())
                        {
                            // The loop stops once it reaches the rune at scalar index A, leaving
                            // caretUtf16 at that rune's start; an index past the end leaves it at
                            // the full length.
                            if (scalar++ == e.A) break;
                            caretUtf16 += rune.Utf16SequenceLength;
                        }
                    }
                    _composition = text;
                    _compositionCaret = caretUtf16;
                    return true;
                }
            case NativeEventType.Dialog:
                _dialogs.Answered(e.A);
                return true;
            case NativeEventType.Drop:
                if (window is not null) Drop(window, ref e);
                return true;
            case NativeEventType.Focus:
                FocusChanged(window, e.A != 0);
                if (e.A != 0)
                {
                    if (window is not null) _keyWindow = window;
                }
                else
                {
                    // A drag missing its release would keep rotating; the native capture is lost here too.
                    _viewports.FocusLost();
                    // Releases are sent for every modifier still held when focus goes, because
                    // their keyups will go to another window.
                    foreach (var held in _heldModifiers)
                        Add(InputKind.Key, (ushort)held, 0, 0);
                    _heldModifiers.Clear();
                    // Focus loss also drops any in-flight composition, so an unfinished
                    // composition is not shown in a window that has lost focus.
                    _composition = "";
                }
                return true;
        }
        return false;
    }

    private void Drop(AppWindow window, ref NativeEvent e)
    {
        switch (e.A)
        {
            case 1:     // begin
                window.Dropping.Clear();
                window.DroppingText = null;
                break;
            case 2:     // item
                // A nonzero C continues the previous item, so one path that arrives in several
                // pieces is joined into the last entry instead of becoming a new one.
                if (e.C != 0 && window.Dropping.Count > 0)
                {
                    window.Dropping[^1] += e.TextString();
                    break;
                }
                window.Dropping.Add(e.TextString());
                break;
            case 3:     // text
                (window.DroppingText ??= new()).Append(e.TextString());
                break;
            case 4:     // complete
                // The collected paths are copied before the lists are cleared, because the drop
                // handler receives the copy.
                var paths = window.Dropping.ToList();
                string text = window.DroppingText?.ToString();
                window.Dropping.Clear();
                window.DroppingText = null;
                DropFiles(window, paths, text, e.X, e.Y);
                break;
        }
    }

    private static void DropFiles(AppWindow window, IReadOnlyList<string> paths, string text, float x, float y)
    {
        // A point in DIPs, the window's own space, and the element under it.
        window.RaiseFilesDropped(new FileDropEventArgs(paths, text, x / window.Scale, y / window.Scale,
            window.Root.HitTest(new Vector2(x, y))));
    }

    private void MouseIn(AppWindow window)
    {
        if (window is null || window == _mouseWindow) return;
        // The window the pointer leaves still needs to know it is gone.
        if (_mouseWindow is not null) Add(InputKind.MouseMove, 0, -1, -1);
        _mouseWindow = window;
    }

    // A picker click is consumed rather than reaching the app; the release it expects follows the press.
    private bool _pickRelease;
    // Scripted input has no host window id; the loop records which window it targeted.
    private AppWindow _scriptWindow;
    private Vector2 _scriptCursor;

    /// <summary>Records a scripted input with the same picker behaviour the runtime path has: a pick click
    /// selects instead of reaching the app, and its release is consumed to match.</summary>
    private void ScriptInput(InputKind kind, ushort code, int a, int b)
    {
        if (kind == InputKind.MouseMove)
        {
            _scriptCursor = new Vector2(a, b);
            // The picker follows the cursor without a button held.
            if (_devTools.Picking)
            {
                var w = _scriptWindow;
                if (w is not null && !w.IsDevTools) _devTools.PickHover(w, _scriptCursor);
            }
        }
        else if (kind == InputKind.MouseButton && Picked(_scriptWindow, a != 0, _scriptCursor)) return;
        else if (kind == InputKind.MouseButton && a != 0) PressAt(_scriptWindow, _scriptCursor);
        // The same pre-app keys the host raises use, so a scripted run exercises what a user presses.
        else if (kind == InputKind.Key && code == KeyEscape && a != 0 && _viewports.Locked is not null)
        {
            _viewports.Unlock();
            return;
        }
        else if (kind == InputKind.Key && code == KeyEscape && a != 0 && EscapePressed()) return;
        else if (kind == InputKind.Key && code == 103 && DevTools.Enabled)
        {
            if (a != 0) _devTools.Toggle();
            return;
        }
        Add(kind, code, a, b);
    }

    private bool Picked(AppWindow window, bool down, Vector2 point)
    {
        // The release matching a picker press is eaten whatever the current picking state, so a
        // pick that ended between press and release cannot hand the app a lone button-up.
        if (!down && _pickRelease) { _pickRelease = false; return true; }
        if (!down || !_devTools.Picking || window is null || window.IsDevTools) return false;
        _devTools.PickPress(window, point);
        _pickRelease = true;
        return true;
    }

    private void Add(InputKind kind, ushort code, int a, int b)
    {
        _inputs.Add(new InputRecord { Kind = (ushort)kind, Code = code, A = a, B = b });
        // Every input except a plain move counts as urgent and is drawn without waiting for the
        // cursor floor.
        _urgent |= kind != InputKind.MouseMove;
    }

    /// <summary>Drains one frame through the shared renderer, then commits it to the driver window by window.</summary>
    private bool Frame()
    {
        if (_windows.Count == 0) return false;
        foreach (var w in _windows)
        {
            WindowInfo info;
            if (w.Popup is not null || PrismNative.WindowInfo(w.Id, &info) != 0) continue;
            if (info.Width != w.PixelWidth || info.Height != w.PixelHeight)
            {
                w.PixelWidth = info.Width;
                w.PixelHeight = info.Height;
                _session.SetRootSize(w.Root, new Vector2(Math.Max(1, info.Width), Math.Max(1, info.Height)));
                w.Redraw = true;
            }
        }
        // The range array grows to twice the window count plus four whenever fewer than count plus
        // four slots remain, so it is not reallocated on every window added.
        if (_ranges.Length < _windows.Count + 4) _ranges = new RootRange[_windows.Count * 2 + 4];
        QuadInstance* dest;
        int destCount;
        // A negative capacity means the quad buffer could not hold last frame's need; the frame
        // still runs with zero quad capacity so the real need is measured, and the caller retries.
        int capacity = PrismNative.FrameBegin(_lastNeeded, &dest, &destCount);
        long cpuStart = Stopwatch.GetTimestamp();
        var inputs = CollectionsMarshal.AsSpan(_inputs);
        FrameArgs args = default;
        var main = _windows[0];
        fixed (InputRecord* inputPtr = &inputs.GetPinnableReference())
        fixed (char* composition = _composition)
        fixed (RootRange* rangePtr = _ranges)
        {
        args.Size = (uint)sizeof(FrameArgs);
        args.ScreenWidth = Math.Max(1, main.PixelWidth);
        args.ScreenHeight = Math.Max(1, main.PixelHeight);
        args.Time = _clock.Elapsed.TotalSeconds;
        args.Inputs = inputPtr;
        args.InputCount = inputs.Length;
        args.InputFlags = InputFlags.All;
        args.Quads = dest;
        // With a negative capacity no quads are written, but the frame still records how many it
        // needed.
        args.QuadCapacity = capacity < 0 ? 0 : destCount;
        args.Composition = (ushort*)composition;
        args.CompositionLength = _composition.Length;
        args.CompositionCaret = _compositionCaret;
        // Explicit roots rather than a scan, so the queue never has to know which root stopped hovering.
        args.MouseRoot = _mouseWindow?.RootId ?? 0;
        args.KeyRoot = _keyWindow?.RootId ?? 0;
        args.Ranges = rangePtr;
        args.RangeCapacity = _ranges.Length;
        try
        {
            _session.Frame(ref args);
        }
        finally
        {
            // Inputs are cleared even if the frame throws, so the same events are never delivered
            // twice.
            _inputs.Clear();
        }
        }
        _web.Frame(_clock.Elapsed.TotalSeconds);
        bool dragging = _viewports.Frame();
        LastManagedMs = (float)Stopwatch.GetElapsedTime(cpuStart).TotalMilliseconds;
        _frames++;
        // The next frame asks for at least 64 quads.
        _lastNeeded = Math.Max(args.QuadsNeeded, 64);
        PlacePopups();
        UpdateTextInput(in args);
        PrismNative.SetCursor(args.Cursor);

        // A quad buffer too small for the frame retries with the required size.
        if (capacity < 0) return true;

        // Each window presents only when its roots changed. Animation alone costs no GPU work.
        if (_drawRanges.Length < _windows.Count) _drawRanges = new DrawRange[_windows.Count * 2];
        int generated = Math.Min(args.QuadCount, destCount);
        for (int i = 0; i < _windows.Count; i++)
        {
            _drawRanges[i] = default;
            // A window whose root has no range this frame keeps an empty range and draws nothing
            // new.
            for (int r = 0; r < Math.Min(args.RangeCount, _ranges.Length); r++)
                if (_ranges[r].Id == _windows[i].RootId)
                    _drawRanges[i] = new DrawRange { First = _ranges[r].First, Count = _ranges[r].Count };
        }
        fixed (DrawRange* ranges = _drawRanges)
            PrismNative.FrameCommit(capacity, generated, ranges, _windows.Count);

        bool complete = args.QuadsNeeded <= destCount;
        bool presented = false;
        bool keepGoing = false;
        bool held = false;
        for (int i = 0; i < _windows.Count; i++)
        {
            var w = _windows[i];
            var range = _drawRanges[i];
            // A held window draws nothing this frame but keeps the loop running; a closing one is
            // simply skipped.
            if (w.Hold || w.ClosePending)
            {
                held |= w.Hold;
                w.Hold = false;
                continue;
            }
            // A new decoded video frame is a new image under the same quads, which the content check
            // cannot see.
            ulong mediaFrames = PrismNative.MediaFrames(dest + range.First, range.Count);
            bool montaged = mediaFrames != w.MovieFrames;
            w.MovieFrames = mediaFrames;
            var bytes = new ReadOnlySpan<byte>(dest + range.First, range.Count * sizeof(QuadInstance));
            // A window counts as unchanged only when nothing forced a redraw, all quads were
            // written, and its bytes match the last shown ones. Media frames can still force a
            // draw of unchanged quads.
            bool unchanged = !w.Redraw && complete && range.Count == w.ShownCount
                && bytes.SequenceEqual(w.Shown.AsSpan(0, bytes.Length));
            if (unchanged && !montaged) continue;
            presented |= !unchanged;
            if (!unchanged) w.Changes++;
            // The copy buffer grows to one and a half times the needed size to avoid reallocating
            // on small growth.
            if (w.Shown.Length < bytes.Length) w.Shown = new byte[bytes.Length * 3 / 2];
            bytes.CopyTo(w.Shown);
            w.ShownCount = range.Count;
            w.Redraw = false;
            FrameStats stats;
            if (PrismNative.FrameDraw(w.Id, capacity, i, w.Options.ClearColor, &stats) != 0)
                Log.Warning($"prism: drawing a window failed: {PrismNative.LastError}\n");
            LastStats = stats;
            _presented++;
            keepGoing = true;
            Bench.Presented(this);
        }
        PrismNative.FrameRelease(capacity);
        if (keepGoing) PrismNative.VSync(); else Bench.Unchanged(this);
        // The loop keeps running after a visible change, a held popup, or an active drag.
        return presented || held || dragging;
    }

    private void UpdateTextInput(in FrameArgs frame)
    {
        // Only the key window takes text input.
        bool editing = frame.CaretHeight > 0;
        foreach (var w in _windows)
        {
            // Text input is turned off in any window that had it but is no longer the editing key
            // window, and is set only in the one that is.
            bool active = editing && w == _keyWindow;
            if (active || w.TextInput) PrismNative.TextInput(w.Id, active ? 1 : 0, frame.CaretX,
                frame.CaretY, frame.CaretHeight);
            w.TextInput = active;
        }
    }

    /// <summary>Redraws one window inside the platform's live-resize pass. A native thread: nothing but the
    /// drawn flag and the immediate frame may run here.</summary>
    [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
    private static unsafe void OnLiveResize(uint window)
    {
        var app = s_current;
        try
        {
            // Exceptions are caught here because they cannot cross back into the native caller.
            if (app?.Find(window) is { } w) { Bench.Resizing(); w.Redraw = true; app.Frame(); }
        }
        catch (Exception e) { Log.Warning($"prism: {e}\n"); }
    }

    public unsafe void Dispose()
    {
        Bench.Finished(this);
        // The static pointer and the live-resize callback are cleared first, so no native callback
        // reaches an app that is being torn down.
        s_current = null;
        PrismNative.SetLiveResize(null);
        // The dev-tools window is in the list, so the window teardown below closes it too.
        foreach (var watcher in _watchers) watcher.Dispose();
        _web.Close();
        WebHost.Current = null;
        _razor.Dispose();
        foreach (var w in _windows)
        {
            w.IsOpen = false;
            PrismNative.WindowDestroy(w.Id);
        }
        _windows.Clear();
        PrismNative.Shutdown();
    }

    // ------------------------------------------------------------------
    // Popups: native windows of the tree's popup roots, under whichever root holds the anchor.
    // ------------------------------------------------------------------

    private IEnumerable<AppWindow> Popups => _windows.Where(w => w.Popup is not null);
    private readonly List<DesktopPopup> _showing = [];

    /// <summary>Called by the element when its Show goes true or false: the set of showing popups is a
    /// property of the tree, so reconciliation is a queued check rather than a render callback.</summary>
    public void ShowPopup(DesktopPopup owner)
    {
        // A popup shown twice is queued once.
        if (!_showing.Contains(owner)) _showing.Add(owner);
        _active = true;
    }

    public void HidePopup(DesktopPopup owner)
    {
        _showing.Remove(owner);
        // Hiding only marks the window; it closes on the next sync, outside any render in
        // progress.
        if (owner.Window is { } w) w.ClosePending = true;
        _active = true;
    }

    public void Dismiss(AppWindow popup)
    {
        // A popup already closing, or not a popup, is not dismissed again, so the binding receives
        // false once.
        if (popup.ClosePending || popup.Popup is null) return;
        popup.ClosePending = true;
        popup.Popup.Dismissed();       // two-way binding writes false back
        _active = true;
    }

    /// <summary>Opens, closes and re-anchors popup windows to match the tree's showing popups.</summary>
    private void SyncPopups()
    {
        // Dead or closing windows go first.
        foreach (var w in Popups.ToArray())
        {
            // A popup closes when it was marked, when its element was deleted, or when the element
            // left every tree.
            if (w.ClosePending || w.Popup.IsDeleted || w.Popup.FindRootPanel() is null) CloseWindow(w);
        }
        if (_showing.Count == 0) return;
        // Several popups may open in one pass (a tooltip under a just-opened menu): the targets are copied and
        // the list cleared before the creation calls.
        var targets = _showing.ToArray();
        _showing.Clear();
        // A popup that already has a window, or whose element was deleted, is not opened again.
        foreach (var popup in targets) if (popup.Window is null && !popup.IsDeleted) OpenPopup(popup);
    }

    private AppWindow WindowOf(Panel panel)
    {
        var root = panel.FindRootPanel();
        foreach (var w in _windows) if (w.Root == root) return w;
        return null;
    }

    private void OpenPopup(DesktopPopup owner)
    {
        var parent = WindowOf(owner);
        // A popup whose element is in no open window is dropped; it is not queued again.
        if (parent is null || !parent.IsOpen) return;
        uint shadow = (uint)(owner.Rounded ? 1 : 0);
        // The popup starts at 1 by 1 and is sized and moved once its content has a layout.
        uint id = PrismNative.PopupCreate(parent.Id, owner.Kind == PopupKind.Tooltip ? 1 : 0, shadow, 0, 0, 1, 1);
        if (id == 0) { Log.Warning($"prism: a popup failed: {PrismNative.LastError}\n"); return; }
        uint rootId = _nextRootId++;
        var root = _session.AddRoot(rootId, parent.Scale);
        ScreenRect monitor;
        PrismNative.WindowClient(parent.Id, &monitor);
        ScreenRect work;
        PrismNative.WorkArea(monitor.X + monitor.Width / 2, monitor.Y + monitor.Height / 2, &work);
        // The popup's root is as large as the work area, so content lays out at its natural size
        // before the window is fitted to it.
        _session.SetRootSize(root, new Vector2(Math.Max(1, work.Width), Math.Max(1, work.Height)));
        // The popup's element is a sibling of the popups it can open, not an ancestor, so its inherited text
        // comes from wherever it is declared.
        root.Style.SetInline(InheritedText(owner.Parent ?? owner));
        ApplyTheme(root, parent.Theme, true);
        var outermost = parent;
        while (outermost.Parent is { } up) outermost = up;
        // The border and frame fall back to the outermost window's.
        ApplyChrome(id, owner.BorderColor ?? outermost.Options.BorderColor, outermost.Options.DarkFrame, parent.Theme, true);
        // Under a light theme the dark default clear turns white.
        uint clear = parent.Theme == WindowTheme.Light && owner.ClearColor == 0xFF1E2129u ? 0xFFFFFFFFu : owner.ClearColor;
        var window = new AppWindow(this, id, rootId, root,
            new WindowOptions { Title = "", ClearColor = clear }, parent.Scale)
        {
            Parent = parent,
            Popup = owner,
            Theme = parent.Theme,
            OpenedFocused = _focusedWindow is not null
        };
        _windows.Add(window);
        owner.Window = window;
        IAppWindow chain = parent;
        while (chain is AppWindow aw && aw.Parent is { } p) chain = p;
        window.Host = AddComponent<PopupHost>(root, new Dictionary<string, object>
        {
            [nameof(PopupHost.Owner)] = owner,
            [nameof(PopupHost.OwnerWindow)] = chain
        });
        window.Component = window.Host;
        _active = true;
    }

    /// <summary>Re-measures and re-anchors each open popup; dismisses the ones whose anchor went away.</summary>
    private void PlacePopups()
    {
        foreach (var window in _windows.ToArray())
        {
            var owner = window.Popup;
            if (owner is null || window.Host is not { } host || window.ClosePending) continue;
            // A window whose content has not yet produced a style cannot be sized.
            if (!host.StyleComputedOnce)
            {
                // Holding keeps the window out of the present until its content has a size.
                window.Hold = true;
                continue;
            }
            var parent = window.Parent;
            var anchor = owner.ResolveAnchor();
            UiRect target;
            if (owner.AnchorPoint is { } point) target = new UiRect(point.X, point.Y, 0, 0);
            else if (anchor is null || anchor.IsDeleted || anchor.FindRootPanel() != parent.Root)
            {
                Dismiss(window);
                continue;
            }
            else target = anchor.ScreenBounds();
            // A changed minimum width needs another layout first, so the popup is held for a frame
            // rather than placed at a stale size.
            if (owner.MatchAnchorWidth && host.SetMinWidth(target.Width / parent.Scale))
            {
                window.Hold = true;
                continue;
            }
            int pixelWidth = Math.Max(1, (int)MathF.Ceiling(host.Box.Rect.Right));
            int pixelHeight = Math.Max(1, (int)MathF.Ceiling(host.Box.Rect.Bottom));
            // The anchor's window may have been resized since it was placed; its physical rectangle is what
            // collision flipping and containment are measured against.
            ScreenRect clientRect;
            if (PrismNative.WindowClient(parent.Id, &clientRect) != 0) continue;
            var anchorRect = new UiRect(clientRect.X + target.Left, clientRect.Y + target.Top, target.Width, target.Height);
            ScreenRect work;
            PrismNative.WorkArea((int)(anchorRect.Left + anchorRect.Width / 2),
                (int)(anchorRect.Top + anchorRect.Height / 2), &work);
            var placed = Place(anchorRect, pixelWidth, pixelHeight, Placement.Parse(owner.Placement),
                owner.Offset * parent.Scale, work);
            int x = (int)placed.X - clientRect.X, y = (int)placed.Y - clientRect.Y;
            // The native move happens only when position or size changed, and then the window is
            // redrawn at its new size.
            if (x != window.Placed.X || y != window.Placed.Y || pixelWidth != window.Placed.Width || pixelHeight != window.Placed.Height)
            {
                PrismNative.PopupPlace(window.Id, x, y, pixelWidth, pixelHeight);
                window.Placed = (x, y, pixelWidth, pixelHeight);
                window.PixelWidth = pixelWidth;
                window.PixelHeight = pixelHeight;
                window.Redraw = true;
            }
        }
    }

    /// <summary>One placement of a popup relative to its anchor. The anchor and the work area are in
    /// physical pixels; the result is a window origin in physical pixels of the virtual desktop.</summary>
    private static Vector2 Place(UiRect target, float w, float h, Placement placement, float gap, ScreenRect work)
    {
        float Along(float start, float end, float size) => placement.Align switch
        {
            Placement.Alignment.Center => (start + end - size) / 2,
            Placement.Alignment.End => end - size,
            _ => start
        };

        var side = placement.Side;
        bool vertical = side is Placement.Sides.Bottom or Placement.Sides.Top;
        // Room on each side is measured between the anchor, less the gap, and the work area edge.
        // For example a work area at Y 0 with height 1000, an anchor bottom at 900 and a gap of 4
        // leaves 96 pixels below.
        float roomBefore = vertical ? target.Top - gap - work.Y : target.Left - gap - work.X;
        float roomAfter = vertical ? work.Y + work.Height - target.Bottom - gap : work.X + work.Width - target.Right - gap;
        float alongSize = vertical ? h : w;

        // Flip toward the side with more room when the asked one cannot hold the whole popup.
        if ((side is Placement.Sides.Bottom or Placement.Sides.Right)
            ? (alongSize > roomAfter && roomBefore > roomAfter)
            : (alongSize > roomBefore && roomAfter > roomBefore))
            side = side switch
            {
                Placement.Sides.Bottom => Placement.Sides.Top,
                Placement.Sides.Top => Placement.Sides.Bottom,
                Placement.Sides.Right => Placement.Sides.Left,
                _ => Placement.Sides.Right
            };

        Vector2 o = side switch
        {
            Placement.Sides.Top => new(Along(target.Left, target.Right, w), target.Top - gap - h),
            Placement.Sides.Right => new(target.Right + gap, Along(target.Top, target.Bottom, h)),
            Placement.Sides.Left => new(target.Left - gap - w, Along(target.Top, target.Bottom, h)),
            _ => new(Along(target.Left, target.Right, w), target.Bottom + gap)
        };

        // The popup is clamped into the work area after any flip, so an oversized popup ends
        // pinned to the work area's left or top edge rather than leaving it on the far side.
        o.X = MathF.Max(work.X, MathF.Min(o.X, work.X + work.Width - w));
        o.Y = MathF.Max(work.Y, MathF.Min(o.Y, work.Y + work.Height - h));
        // Rounding gives a whole-pixel window origin, since the native placement takes integers.
        return new Vector2(MathF.Round(o.X), MathF.Round(o.Y));
    }

    // ------------------------------------------------------------------

    /// <summary>Dismisses open light-dismiss popups a press happens outside of. The press still reaches
    /// its target: closing a menu does not swallow the click, which then begins a text selection as usual.</summary>
    private void PressAt(AppWindow window, Vector2 at)
    {
        Panel hit = null;
        bool hitTested = false;
        // Topmost popups are checked first, over a copy, because dismissing changes what the list
        // yields.
        foreach (var popup in Popups.Reverse().ToArray())
        {
            if (!popup.Popup.LightDismiss || popup.ClosePending) continue;
            bool popupBranch = false;
            // A press inside a popup or any of its child popups leaves that popup open.
            for (var w = window; w is not null; w = w.Parent) popupBranch |= w == popup;
            if (popupBranch) continue;
            if (window == popup.Parent && popup.Popup.ResolveAnchor() is { } anchor)
            {
                // The parent window is hit-tested once, however many popups share it.
                if (!hitTested) { hit = window.Root.HitTest(at); hitTested = true; }
                // A click on the anchor's subtree is left to the anchor's own handler.
                if (hit is not null && hit.IsAncestor(anchor)) continue;
            }
            Dismiss(popup);
        }
    }

    /// <summary>Escape dismisses the topmost open light-dismiss popup; consumed so the app sees nothing.</summary>
    private bool EscapePressed()
    {
        var top = Popups.LastOrDefault(p => p.Popup.LightDismiss && !p.ClosePending);
        if (top is null) return false;
        Dismiss(top);
        return true;
    }

    /// <summary>Dismisses light-dismiss popups a window lost focus to.</summary>
    private void FocusChanged(AppWindow window, bool gained)
    {
        if (gained) { _focusedWindow = window; return; }
        // Within one program the new owner is activated before the old one is told, so it is resolved once
        // every event of the pass has been read.
        if (window == _focusedWindow || window is null) { _focusedWindow = null; _focusLost = true; }
    }

    private bool _focusLost;
    private AppWindow _focusedWindow;

    private void AfterPump()
    {
        // Focus-driven dismissal waits for the whole pump, so focus passing to another window of
        // this program does not dismiss anything.
        if (_focusLost && _focusedWindow is null)
            foreach (var popup in Popups.ToArray())
                if (popup.Popup.LightDismiss && popup.OpenedFocused) Dismiss(popup);
        _focusLost = false;
    }

    /// <summary>Runs continuations posted from other threads on the loop's own thread.</summary>
    private sealed class UiContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state)
        {
            _queue.Enqueue((d, state));
            // Waking the native wait makes a posted continuation run without waiting for the next
            // input or timeout.
            PrismNative.Wake();
        }

        public bool RunPending()
        {
            bool ran = false;
            // Items posted while the queue drains also run in this same pass.
            while (_queue.TryDequeue(out var item))
            {
                item.Callback(item.State);
                ran = true;
            }
            return ran;
        }

        private readonly ConcurrentQueue<(SendOrPostCallback Callback, object State)> _queue = new();
    }
}
