using System.Numerics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using Prism.Host;
using Prism.Host.Native;
using Prism.UI;

namespace Prism.Desktop;

/// <summary>The in-process observatory's state, shared by every inspector window.</summary>
/// <remarks>
/// The dev tools open as an ordinary window of their own. The one thing a window cannot do is
/// reach into its own process and read the UI tree from there; this is that bridge, one step
/// removed. It is created only when the app is <see cref="Enabled">requested</see>.
/// </remarks>
internal sealed class DevTools(DesktopApp app, Session session)
{
    /// <summary>The query kind that re-points the app's highlight.</summary>
    public const int KeyF12 = 103;

    /// <summary>
    /// Whether the observatory may be opened at all. Dev only, by default: the tree is
    /// fetchable and rule sources are shown verbatim, so a shipped build keeps it off unless
    /// it says otherwise.
    /// </summary>
    public static bool Enabled { get; } = ReadEnabled();

    /// <summary>
    /// The live session. Process-wide on purpose: the client-handler type the runtime is
    /// handed is its window's.
    /// </summary>
    public static DevTools? Current { get; private set; }

    private static bool ReadEnabled()
    {
        var env = Environment.GetEnvironmentVariable("PRISM_DEVTOOLS");
        // Only the exact strings "1" and "true" turn it on, and only "0" and "false" turn it off.
        // Other values, including different casings, fall through to the assembly check.
        if (env == "1" || env == "true") { return true; }
        if (env == "0" || env == "false") { return false; }
        // Without an explicit environment value, the observatory is on only when the entry
        // assembly carries UiSourceRootAttribute. When there is no entry assembly at all, it is
        // off.
        return Assembly.GetEntryAssembly()?.IsDefined(typeof(UiSourceRootAttribute), false) == true;
    }

    /// <summary>The window, while it is open.</summary>
    public AppWindow? Window { get; private set; }

    /// <summary>
    /// Whether the next click on the inspected window selects its panel instead of doing
    /// whatever it would have done.
    /// </summary>
    public bool Picking { get; private set; }

    /// <summary>The selected panel, in the inspected window's own tree.</summary>
    public Panel? Selected { get; private set; }

    /// <summary>Raised when any of the above changes, or a re-read comes back different.</summary>
    public event Action? Changed;

    /// <summary>
    /// Opens the window if it is shut, closes it if it is open.
    /// </summary>
    public void Toggle()
    {
        // A window that exists but is no longer open counts as shut and is replaced by a new one.
        if (Window is { IsOpen: true } open) { open.Close(); return; }
        // Current is set before Open, because the window's handler reads it while starting up.
        Current = this;
        Window = app.Open(typeof(DevToolsWindow), new WindowOptions
        {
            Title = "Prism dev tools",
            Width = 980,
            Height = 720,
            ClearColor = 0xFF16181E,
            Theme = WindowTheme.None,
        });
        // The flag keeps this window, and windows parented to it, out of Inspected.
        Window.IsDevTools = true;
        Window.Closed += () =>
        {
            // Leaves nothing behind: the polling timer would keep raising changes for a
            // window that is gone.
            Live = false;
            // Dropping every subscriber means a reopened window starts with none of the old
            // window's handlers still attached.
            Changed = null;
            Window = null;
            Picking = false;
            // The inspected app's highlight is cleared too, so nothing stays lit after dev tools
            // closes.
            Highlight(null);
        };
        // Opens on a live tree.
        Live = true;
    }

    /// <summary>
    /// Whether the tree is re-read once a second.
    /// </summary>
    public bool Live
    {
        // Live has no field of its own. It is true exactly while a timer exists.
        get => _timer is not null;
        set
        {
            // Setting the current value again does nothing. This keeps the running timer's phase
            // and avoids a spurious Changed.
            if (value == Live) { return; }
            _timer?.Dispose();
            // A second is a compromise between the panel feeling alive and a tree the size of
            // the world being serialised per tick.
            _timer = value ? new Timer(_ => Changed?.Invoke(), null, 1000, 1000) : null;
            // Changed is raised on both transitions so the panel's toggle reflects the new state.
            Changed?.Invoke();
        }
    }
    private Timer? _timer;

    /// <summary>
    /// Every window this process has opened, bar dev tools' own, so the panel can offer them all.
    /// </summary>
    public IEnumerable<AppWindow> Inspected => app.AllWindows
        .Where(w => !w.IsDevTools && w.Parent is not { IsDevTools: true });

    /// <summary>
    /// Turns picking on or off.
    /// </summary>
    public void SetPicking(bool on)
    {
        // Turning picking on leaves the highlight where it is. The next hover moves it.
        Picking = on;
        // Forgetting the hover entirely would leave the last panel lit after the pick.
        if (!on) { Highlight(Selected); }
        Changed?.Invoke();
    }

    /// <summary>
    /// Selects a panel — from a pick, or from the tree.
    /// </summary>
    public void Select(Panel panel)
    {
        Selected = panel;
        Highlight(panel);
        Changed?.Invoke();
    }

    /// <summary>
    /// A pointer moved over the inspected window while picking.
    /// </summary>
    public void PickHover(AppWindow window, Vector2 point) =>
        Highlight(PanelAt(window, point));

    /// <summary>
    /// The press that ends a pick, and what it picks. A press over a gap keeps the current
    /// selection.
    /// </summary>
    public void PickPress(AppWindow window, Vector2 point)
    {
        // Picking is cleared before Select runs, so the Changed raised inside Select already
        // reports picking as off.
        Picking = false;
        Select(PanelAt(window, point) ?? Selected!);
        // Brings dev tools' own window back to the front.
        Window?.Activate();
    }

    /// <summary>
    /// The panel under a window-space point, or <c>null</c> over a gap.
    /// </summary>
    private static Panel? PanelAt(AppWindow window, Vector2 point)
    {
        // The hit test works in the window's own coordinate space, starting from its root.
        var hit = UiInspector.PanelAt(window.Root, point);
        // The root fills the window; a click that landed nowhere specific is a miss, not a
        // selection of the window itself.
        return hit is null || ReferenceEquals(hit, window.Root) ? null : hit;
    }

    /// <summary>
    /// Re-points the inspected app's own highlight at a panel, or at nothing. The window has no
    /// single root when several are open, so the root is found from the panel itself.
    /// </summary>
    public void Highlight(Panel? panel)
    {
        // Hover calls this on every pointer move. This check means a query is sent only when the
        // lit panel actually changes.
        if (ReferenceEquals(panel, _highlighted)) { return; }
        _highlighted = panel;

        // Handle 0 stands for "no panel", so a null panel clears the app's highlight. A panel that
        // can no longer be named does the same.
        var handle = panel is null ? 0u : HandleOf(panel);
        // Best-effort like Describe: the answer is not looked at.
        session.Query((QueryKind)KeyF12, handle, "");
    }

    /// <summary>The panel currently lit in the app, so the same one is not re-said every move.</summary>
    private Panel? _highlighted;

    /// <summary>
    /// Asks the inspected app who a panel is. Returns <c>null</c> if the panel is gone or the
    /// app gave no answer.
    /// </summary>
    public PanelDescription? Describe(Panel panel)
    {
        // A deleted panel is not asked about.
        var handle = panel.IsDeleted ? 0u : HandleOf(panel);
        // A panel that is deleted or cannot be named is never queried. Handle 0 is not sent as an
        // inspect request.
        if (handle == 0) { return null; }

        return session.Query(QueryKind.InspectPanel, handle, "") is { } body
            ? PanelDescription.Parse(body) : null;
    }

    /// <summary>
    /// Edits one rule's value for a property — or takes it away, when <paramref name="value"/>
    /// is <c>null</c>. Returns <c>null</c> on success, or what the app said was wrong.
    /// </summary>
    public string? SetStyle(Panel panel, uint rule, string property, string? value)
    {
        // A null value does not mean "set to empty". It sends the unset op, which removes the
        // property from that rule.
        string arg = value is null
            ? JsonSerializer.Serialize(new EditUnset("unset", rule, property), DevToolsJson.Default.EditUnset)
            : JsonSerializer.Serialize(new EditStyle("style", rule, property, value), DevToolsJson.Default.EditStyle);

        return Edit(panel, arg);
    }

    /// <summary>Turns a class on or off on one panel. Returns <c>null</c> on success.</summary>
    public string? SetClass(Panel panel, string name, bool on) =>
        Edit(panel, JsonSerializer.Serialize(new EditClass("class", name, on), DevToolsJson.Default.EditClass));

    private string? Edit(Panel panel, string arg)
    {
        var handle = HandleOf(panel);
        // The text that is returned is shown as the failure reason, because null would mean
        // success.
        if (handle == 0) { return "the panel is gone"; }

        // Changed is raised whatever the answer is, failures included.
        var answer = session.Query(QueryKind.EditPanel, handle, arg);
        // The app's sources have changed even when nothing re-read them, and the panel wants
        // to say what it wrote.
        Changed?.Invoke();
        // Answers in the form "error: bad value" come back as "bad value", because the
        // seven-character prefix is dropped. Anything else that is not "ok", including null, is
        // passed through unchanged.
        return answer switch
        {
            "ok" => null,
            _ when answer?.StartsWith("error: ", StringComparison.Ordinal) == true => answer[7..],
            _ => answer,
        };
    }

    /// <summary>
    /// Every panel this session has already named, in the inspected processes, under their own
    /// ids. Weakly held: a panel is the tree's, and once the tree no longer reaches one it
    /// should not be kept answerable on dev tools' account.
    /// </summary>
    private readonly ConditionalWeakTable<Panel, StrongBox<uint>> _handles = new();

    /// <summary>
    /// The id a panel goes by in the process the window is open in.
    /// </summary>
    /// <remarks>
    /// Learned by asking for the whole tree once and walking it in the same order the app
    /// walked it. Both sides number depth-first under a deterministic root, so the order is
    /// the whole of the agreement — there is no table to send.
    /// </remarks>
    private uint HandleOf(Panel panel)
    {
        // Answered locally once known. Without this a window that is left open costs a whole
        // snapshot to the UI thread every tick after the first, for every panel it shows.
        if (_handles.TryGetValue(panel, out var cached)) { return cached.Value; }

        // A panel detached from every open window has no matching root and gets 0 without any
        // query being made.
        var root = panel.FindRootPanel();
        var match = app.AllWindows.FirstOrDefault(w => ReferenceEquals(w.Root, root));
        if (root is null || match is null) { return 0; }

        var local = new List<UiPanelNode>();
        UiInspector.Snapshot(root, local);

        // The tree query names no panel, so its handle is 0.
        var body = session.Query(QueryKind.UiTree, 0, "");
        if (body is null) { return 0; }

        using var json = JsonDocument.Parse(body);
        // The walk starts at the node that names this window's root and takes its subtree,
        // stopping once as many nodes as the local snapshot holds have been matched.
        int inRoot = -1;
        foreach (var root_ in json.RootElement.GetProperty("nodes").EnumerateArray())
        {
            // The walk begins at the first node whose "root" field equals this window's RootId.
            // Until that node turns up, inRoot stays at -1 and every node is skipped, so nodes
            // belonging to other windows' trees are never paired with local panels.
            if (inRoot < 0 && root_.TryGetProperty("root", out var r) && r.GetUInt32() == match.RootId)
            { inRoot = 0; }
            if (inRoot < 0) { continue; }
            // Pairing is purely by position. The n-th node from the start node gets the n-th panel
            // of the local snapshot, so the walk stops after exactly local.Count nodes. If there
            // are fewer remote nodes, the later local panels stay unnamed and end up with 0.
            if (inRoot >= local.Count) { break; }
            var handle = root_.GetProperty("h").GetUInt32();
            // AddOrUpdate rather than Add, because a panel already named by an earlier walk is met
            // again here and its id is replaced instead of throwing.
            _handles.AddOrUpdate(local[inRoot].Panel, new StrongBox<uint>(handle));
            inRoot++;
        }
        // The whole window was named in one pass, so every other panel in it is now answered from
        // the cache. Any panel not reached gives 0, which callers read as gone.
        return _handles.TryGetValue(panel, out var mine) ? mine.Value : 0;
    }
}

/// <summary>Style: set one property on one rule.</summary>
/// <param name="op">Always <c>style</c>.</param>
/// <param name="rule">The rule's index.</param>
/// <param name="prop">The property to set.</param>
/// <param name="value">The value to set it to.</param>
internal sealed record EditStyle(
    [property: JsonPropertyName("op")] string op,
    [property: JsonPropertyName("pr")] uint rule,
    [property: JsonPropertyName("pt")] string prop,
    [property: JsonPropertyName("ev")] string value);

/// <summary>Style: remove a property from one rule.</summary>
/// <param name="op">Always <c>unset</c></param>
/// <param name="rule">The rule's index</param>
/// <param name="prop">The property to remove</param>
internal sealed record EditUnset(
    [property: JsonPropertyName("op")] string op,
    [property: JsonPropertyName("pr")] uint rule,
    [property: JsonPropertyName("pt")] string prop);

/// <summary>Style: turns a class on or off on one panel.</summary>
/// <param name="op">Always <c>class</c></param>
/// <param name="name">The class to toggle.</param>
/// <param name="on">Whether the class should be present after the edit.</param>
internal sealed record EditClass(
    [property: JsonPropertyName("op")] string op,
    [property: JsonPropertyName("nm")] string name,
    [property: JsonPropertyName("on")] bool on);
