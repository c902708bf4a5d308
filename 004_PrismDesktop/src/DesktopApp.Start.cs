using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Prism.Desktop.Graphics;
using Prism.Desktop.Native;
using Prism.Diagnostics;
using Prism.Host;
using Prism.Host.Native;
using Prism.UI;

namespace Prism.Desktop;

internal sealed unsafe partial class DesktopApp
{
    /// <summary>
    /// Starts the native library and builds the app's services: the desktop and its dialogs, then the
    /// app's own, handed to every component the renderer creates.
    /// </summary>
    public DesktopApp(Action<IServiceCollection>? services)
    {
        if (PrismNative.Init(PrismNative.Version) != 0)
            throw new InvalidOperationException("prism_native: " + PrismNative.LastError);
        s_current = this;
        SynchronizationContext.SetSynchronizationContext(_context);
        PrismNative.CrashLog(CacheDirectory());
        PrismNative.SetLiveResize(&OnLiveResize);
        // Arguments handed over by a second launch wake the loop, which may be asleep with nothing due.
        SingleInstance.OnArrival(PrismNative.Wake);

        // The clipboard is SDL's, in the same process as the native windows.
        UiClipboard.Get = () => SDL.SDL3.SDL_HasClipboardText() ? SDL.SDL3.SDL_GetClipboardText() : null;
        UiClipboard.Set = text => SDL.SDL3.SDL_SetClipboardText(text);

        _script = Automation.FromEnvironment(this);
        _ranges = new RootRange[4];
        _drawRanges = new DrawRange[4];
        _session = new Session(PrismNative.Api());
        _dialogs = new Dialogs(this);
        var collection = new ServiceCollection();
        collection.AddSingleton<IDesktop>(this);
        collection.AddSingleton<IDialogs>(_dialogs);
        services?.Invoke(collection);
        Services = collection.BuildServiceProvider();
        _razor = new UiRenderer(Services);
        // The desktop's own element: <webview> makes a DesktopWebView.
        PanelFactory.Register<DesktopWebView>("webview");
        _devTools = new DevTools(this, _session);
        _web = new WebHost();
        WebHost.Current = _web;
        _gpu = new Gpu();
        _viewports = new ViewportHost(_gpu, () => _clock.Elapsed.TotalSeconds, panel => WindowOf(panel)?.Id ?? 0);
        _access = new Accessibility();
    }

    /// <summary>The app's services, as the components get them.</summary>
    public IServiceProvider Services { get; }

    /// <summary>Reads every waiting native event into the frame's input; true when any arrived.</summary>
    private bool Pump()
    {
        bool had = false;
        while (true)
        {
            int count;
            fixed (NativeEvent* events = _events) count = PrismNative.Poll(events, _events.Length);
            for (int i = 0; i < count; i++)
            {
                // A quit or an unknown event changes no input, but a quit still ends the wait.
                had |= Translate(ref _events[i]) || _quit;
            }
            if (count < _events.Length) return had;
        }
    }

    /// <summary>
    /// The text properties a panel's subtree inherits, as inline declarations: a root declared in another
    /// tree (a popup's) starts from them instead of from the defaults.
    /// </summary>
    private static string InheritedText(Panel panel)
    {
        var style = panel.ComputedStyle;
        var css = new StringBuilder();
        if (style is null) return "";
        void Add(StyleProperty property, string value) =>
            css.Append(StylePropertyInfo.Get(property).Name).Append(": ").Append(value).Append("; ");
        if (style.GetColor(StyleProperty.FontColor) is { } color) Add(StyleProperty.FontColor, color.ToString());
        if (style.GetString(StyleProperty.FontFamily) is { Length: > 0 } family) Add(StyleProperty.FontFamily, $"\"{family}\"");
        foreach (var property in new[] { StyleProperty.FontSize, StyleProperty.LineHeight, StyleProperty.LetterSpacing })
            if (style.GetLength(property) is { Unit: not LengthUnit.Undefined and not LengthUnit.Auto } length)
                Add(property, length.ToString());
        if (style.GetNumber(StyleProperty.FontWeight) is { } weight)
            Add(StyleProperty.FontWeight, weight.ToString(System.Globalization.CultureInfo.InvariantCulture));
        return css.ToString();
    }
}
