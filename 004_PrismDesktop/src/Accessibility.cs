/*
 * Builds a screen-reader tree for each attached window and carries assistive requests back into
 * the UI. Update decides per window whether to walk, using the native access state, the window's
 * change counter, the focused panel and recent input. The walk (Visit) gives each meaningful panel
 * a stable id and works out its role, name, state and allowed actions. Emit then appends only
 * nodes whose content hash changed, or all nodes on a full resend, into flat node, child-id and
 * UTF-8 string buffers. Text entries become text-run nodes with per-character byte lengths, word
 * starts and, when layout matches, positions and direction. ApplyActions drains native requests
 * into deferred panel events or text selections, resolved through each tree's panel and run maps.
 */
using Prism.Desktop.Native;
using Prism.UI;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace Prism.Desktop;

/// <summary>
/// Walks the semantic tree after the frame is painted and plays the changed nodes into a native delta buffer.
/// </summary>
internal sealed partial class Accessibility
{
    /// <summary>
    /// Reserved id for the root. Panel and run ids come from s_nextId, which starts at 2, so they
    /// never collide with it.
    /// </summary>
    const ulong RootId = 1;

    // Layout can currently expose a final scroll offset one frame before the child elements reach it.
    // Keep catching that up for a short settling period after real user input, and walk immediately when visible
    // tree changes are flagged. That avoids polling an idle app while still announcing the settled scroll bounds.
    const double StaleDelay = 0.25;
    /// <summary>
    /// Upper bound on clusters per text run and on each cluster's recorded UTF-8 length, so both
    /// fit in a byte. Cut splits longer stretches; for example, 600 clusters become runs of 255,
    /// 255 and 90.
    /// </summary>
    const int MaxRun = 255;

    /// <summary>
    /// One Tree per window id. It is created the first time Update sees the window and dropped once
    /// the window is no longer passed in.
    /// </summary>
    readonly Dictionary<uint, Tree> _trees = new();
    /// <summary>
    /// Nodes emitted during the current walk; only the first _count entries are valid. Emit doubles
    /// the array when it is full.
    /// </summary>
    AccessNode[] _nodes = new AccessNode[256];
    /// <summary>
    /// Flat list of child ids for all emitted nodes. Each AccessNode points into it with FirstChild
    /// and ChildCount.
    /// </summary>
    readonly List<ulong> _children = new();
    /// <summary>
    /// NUL-terminated UTF-8 strings for all emitted nodes. String returns each one's byte offset
    /// into this list.
    /// </summary>
    readonly List<byte> _strings = new();
    /// <summary>
    /// Pool of child-id lists reused through Rent and Return. Every described panel needs one for
    /// the duration of its Visit.
    /// </summary>
    readonly Stack<List<ulong>> _lists = new();
    /// <summary>
    /// Receive buffer for AccessPoll, which asks for at most 32 requests per ApplyActions call.
    /// </summary>
    readonly AccessAction[] _actions = new AccessAction[32];
    int _count;
    /// <summary>
    /// When set, Emit ignores the Sent hashes and writes every visited node.
    /// </summary>
    bool _full;
    /// <summary>
    /// Tree of the window currently being walked; Visit, Emit and TextRuns read and fill it.
    /// </summary>
    Tree _tree;
    (int Position, int Count) _pendingSet;

    /// <summary>
    /// Stable id per panel for as long as the panel lives. The weak table lets dead panels drop
    /// their entries.
    /// </summary>
    static readonly ConditionalWeakTable<Panel, StrongBox<ulong>> s_ids = new();
    /// <summary>
    /// Shared counter for both panel ids and text-run ids, so the two draw from one sequence.
    /// </summary>
    static ulong s_nextId = 2;
    static readonly bool s_log = System.Environment.GetEnvironmentVariable("PRISM_ACCESS_LOG") == "1";

    /// <summary>
    /// Empty child list given to text runs. Emit only reads it, and it must stay empty.
    /// </summary>
    static readonly List<ulong> s_none = new();

    /// <summary>
    /// Per-window walk state: the hashes last sent, the panel and run maps that actions resolve
    /// against, and the inputs Update compares to decide whether a new walk is needed.
    /// </summary>
    sealed class Tree
    {
        /// <summary>
        /// Fixed when the tree is created, from whether the native access state was non-negative.
        /// Update never rechecks it, so a window that was detached then stays skipped for as long
        /// as its tree exists.
        /// </summary>
        public bool Attached;
        /// <summary>
        /// Last content hash emitted per node id. Emit skips a node whose new hash matches, unless
        /// the walk is full.
        /// </summary>
        public readonly Dictionary<ulong, int> Sent = new();
        /// <summary>
        /// Panels maps node ids to panels for ApplyActions. Visit records into Building during a
        /// walk instead.
        /// </summary>
        public Dictionary<ulong, Panel> Panels = new();
        public Dictionary<ulong, Panel> Building = new();
        /// <summary>
        /// Runs is read by SelectText to resolve text-run ids, while TextRuns records into
        /// BuildingRuns during a walk.
        /// </summary>
        public Dictionary<ulong, Run> Runs = new();
        public Dictionary<ulong, Run> BuildingRuns = new();
        public ulong Focus;
        /// <summary>
        /// Window change counter seen at the last walk; it holds -1 until the first walk records
        /// one.
        /// </summary>
        public long Changes = -1;
        public Panel? Focused;
        public double WalkedAt;
        /// <summary>
        /// Set by input and cleared on every walk, or when the native side reports the window
        /// inactive. NextWalkAt uses it together with WalkedAt to schedule catch-up walks.
        /// </summary>
        public bool Stale;
    }

    // A contiguous piece of a visual line.
    sealed record Run(TextEntry Entry, int[] Starts, int Start, int End);
    /// <summary>
    /// Text-run ids per text entry, indexed by the run's position in the entry's text. The nth run
    /// keeps the same id across walks, so Sent can compare its hash.
    /// </summary>
    static readonly ConditionalWeakTable<Panel, List<ulong>> s_runIds = new();

    /// <summary>
    /// The native state's low bit marks the window active, and the value-2 bit asks for a full
    /// resend. A walk is skipped only when no full resend or work is pending, the change counter
    /// and focused panel match the last walk, and either no input is outstanding or the last walk
    /// is less than StaleDelay old. For example, after a walk at 9.9 s and input at 10.0 s, the
    /// next walk happens at or after 10.15 s.
    /// </summary>
    public void Update(IReadOnlyList<AppWindow> windows, bool work, bool input, double now)
    {
        foreach (var window in windows)
        {
            // On first sight of a window, its attachment is probed once here.
            if (!_trees.TryGetValue(window.Id, out var tree))
            {
                tree = new Tree { Attached = PrismNative.AccessState(window.Id) >= 0 };
                _trees[window.Id] = tree;
            }

            if (!tree.Attached) continue;
            int state = PrismNative.AccessState(window.Id);
            if ((state & 1) == 0)
            {
                tree.Stale = false;
                continue;
            }

            bool full = (state & 2) != 0;
            // Input marks the tree stale even when this call skips the walk, so a later call still
            // catches up once the delay has passed.
            tree.Stale |= input;
            if (!full && !work && tree.Changes == window.Changes && tree.Focused == window.Root.FocusedPanel
                && (!tree.Stale || now - tree.WalkedAt < StaleDelay)) continue;
            // Record what this walk covers before sending, so the next call compares against it.
            tree.Changes = window.Changes;
            tree.Focused = window.Root.FocusedPanel;
            tree.WalkedAt = now;
            tree.Stale = false;
            Send(window, tree, full);
        }

        // Every passed window now has a tree, so stale entries can exist only when the tree count
        // exceeds the window count.
        if (_trees.Count > windows.Count)
        {
            // ToList copies the ids first, because the dictionary cannot be modified while its
            // keys are being enumerated.
            foreach (uint id in _trees.Keys.Where(id => !windows.Any(w => w.Id == id)).ToList()) _trees.Remove(id);
        }
    }

    /// <summary>
    /// Earliest time a stale attached tree becomes due for its catch-up walk (WalkedAt plus
    /// StaleDelay), or positive infinity when no tree is stale.
    /// </summary>
    public double NextWalkAt
    {
        get
        {
            double next = double.PositiveInfinity;
            foreach (var tree in _trees.Values) if (tree.Attached && tree.Stale) next = Math.Min(next, tree.WalkedAt + StaleDelay);
            return next;
        }
    }

    /// <summary>Queues assistive events as ordinary panel events for the next application cycle.</summary>
    public unsafe bool ApplyActions()
    {
        bool changed = false;
        int count;
        fixed (AccessAction* actions = _actions)
        {
            // The array is pinned only for the call. AccessPoll writes at most _actions.Length
            // entries and returns how many it wrote.
            count = PrismNative.AccessPoll(actions, _actions.Length);
        }
        for (int i = 0; i < count; i++)
        {
            ref var item = ref _actions[i];
            string? text = null;
            // Native text is copied into a managed string, then the native buffer is freed and the
            // pointer cleared, so the slot never holds a freed pointer.
            if (item.Text != null)
            {
                text = Marshal.PtrToStringUTF8((IntPtr)item.Text);
                PrismNative.AccessFree(item.Text);
                item.Text = null;
            }
            // Selection requests address text-run ids rather than panels, so they go to SelectText
            // against the tree's run map.
            if (item.Action == Act.SetTextSelection && _trees.TryGetValue(item.Window, out var window))
            {
                SelectText(window, item);
                changed = true;
                continue;
            }
            // Requests for unknown windows, unknown ids or deleted panels are dropped, but they
            // still count as a change below.
            if (_trees.TryGetValue(item.Window, out window) && window.Panels.TryGetValue(item.Node, out var panel) && !panel.IsDeleted)
            {
                // Some actions can immediately open a popup and invalidate the semantic tree before the native queue is
                // drained. Queue their replacement events, including tree-highlight updates, and apply them at the next
                // application cycle instead of mutating state here.
                DeferredEvents.Begin();
                // HasNumber tells a supplied number apart from none; without one, Apply may parse
                // the text instead.
                try { Apply(panel, item.Action, item.HasNumber != 0 ? item.Number : null, text); }
                finally { DeferredEvents.End(); }
            }
            changed = true;
        }
        // True when at least one request was polled, whether or not it was applied.
        return changed;
    }

    /// <summary>
    /// Combinations that match no case, such as Increment on a non-slider, do nothing. Expand and
    /// Collapse raise a click only when the current open state differs from the requested one. That
    /// state is read from IsOpen for Select and from the open class for DesktopSelect, so expanding
    /// an already open list does not close it.
    /// </summary>
    static void Apply(Panel p, uint action, double? number, string? text)
    {
        switch (action)
        {
            case Act.Click: DeferredEvents.Raise(p, new MousePanelEvent("onclick", p) { Button = MouseButton.None }); break;
            case Act.Focus: p.Focus(); break;
            case Act.Collapse or Act.Expand when p is Select or DesktopSelect && ((p as Select)?.IsOpen ?? p.HasClass("open")) != (action == Act.Expand):
                DeferredEvents.Raise(p, new MousePanelEvent("onclick", p) { Button = MouseButton.None }); break;
            // A slider without a positive Step moves by a twentieth of its range; for example, Min
            // 0 and Max 100 give a step of 5.
            case Act.Decrement or Act.Increment when p is Slider s:
                var step = s.Step > 0 ? s.Step : Math.Abs(s.Max - s.Min) / 20; SetSlider(s, s.Value + (action == Act.Increment ? step : -step)); break;
            // A numeric payload wins. Otherwise the text is parsed with the invariant culture, and
            // unparsable text falls through to no action.
            case Act.SetValue when p is Slider s && (number is { } requested || double.TryParse(text, CultureInfo.InvariantCulture, out requested)):
                SetSlider(s, (float)requested); break;
            // Setting the value directly raises onchange and then oninput, both carrying the new
            // text.
            case Act.SetValue when p is TextEntry t && text != null:
                t.Value = text;
                DeferredEvents.Raise(t, new PanelEvent("onchange", t) { Value = text });
                DeferredEvents.Raise(t, new PanelEvent("oninput", t) { Value = text });
                break;
            case Act.ReplaceSelectedText when p is TextEntry t && text != null: t.Commit(text); break;
            case Act.ScrollIntoView: p.ScrollIntoView(); break;
        }
    }

    /// <summary>
    /// Raises onchange only if the slider's value reads back different after the assignment. A
    /// request that leaves the value unchanged produces no event.
    /// </summary>
    static void SetSlider(Slider slider, float value)
    {
        float original = slider.Value;
        slider.Value = value;
        if (slider.Value != original) DeferredEvents.Raise(slider, new PanelEvent("onchange", slider) { Value = (double)slider.Value });
    }

    /// <summary>
    /// Depth-first walk that adds one id to siblings for each described panel. Panels with role 0
    /// produce no node; their children are visited into the same siblings list, so they attach to
    /// the nearest described ancestor. Children are emitted before their parent, and the parent's
    /// Emit then lists their ids. Leaf roles stop the descent, so a button's inner labels supply
    /// its name instead of becoming nodes.
    /// </summary>
    void Visit(Panel p, List<ulong> siblings)
    {
        // Invisible panels, and panels whose aria-hidden is empty or "true", are skipped together
        // with their whole subtree.
        if (!p.IsVisible || IsTrue(p.GetAttribute("aria-hidden"))) return;
        uint role = RoleOf(p, out bool leaf);
        // Set data for list semantics: a VirtualList reports its item count, and each item
        // directly under one reports a one-based position. For example, VirtualIndex 4 gives
        // position 5.
        var set = p is VirtualList list ? (0, list.Count) : p.VirtualIndex >= 0 && p.Parent is VirtualList ? (p.VirtualIndex + 1, 0) : (0, 0);
        if (role == 0)
        {
            // An item wrapper without a role hands its position down to the first described
            // descendant, which consumes it below.
            if (set.Item1 > 0) _pendingSet = set;
            foreach (var child in p.Children) Visit(child, siblings);
            if (set.Item1 > 0) _pendingSet = default;
            return;
        }
        // A panel without set data of its own takes any pending position. Clearing it afterwards
        // keeps it from reaching later descendants.
        if (set == (0, 0)) set = _pendingSet;
        _pendingSet = default;
        ulong id = IdOf(p);
        siblings.Add(id);
        // Record the panel under its id in the map being built for this walk.
        _tree.Building[id] = p;
        // Rented list for the child ids. It is cleared and pooled again once Emit has copied them.
        var children = Rent();
        if (!leaf) foreach (var child in p.Children) Visit(child, children);

        string? label = null, value = null, description = null, placeholder = null;
        uint flags = 0, actions = 0;
        int level = 0;
        var numeric = default((double Value, double Min, double Max, double Step));
        var textData = default(TextData);

        // An authored aria-label wins, then aria-labelledby or a label whose for attribute names
        // this panel. Each type case below falls back to nearby or own text only when these give
        // nothing.
        label = p.GetAttribute("aria-label") ?? LabelledBy(p);
        description = p.GetAttribute("aria-description") ?? p.GetAttribute("title");

        switch (p)
        {
            case Slider s:
                // Sliders take a preceding label on the same row first, then any preceding label.
                if (label == null) label = NearbyLabel(p, after: false, sameRow: true) ?? NearbyLabel(p, after: false);
                flags |= Flag.Range;
                // Min and Max are ordered, so a slider with inverted bounds still reports Min no
                // larger than Max.
                numeric = (s.Value, Math.Min(s.Min, s.Max), Math.Max(s.Min, s.Max), s.Step);
                actions |= Bit(Act.Increment) | Bit(Act.Decrement) | Bit(Act.SetValue);
                break;
            case Checkbox c:
                // A checkbox is named by its own text, or else by the text of the sibling that
                // follows it.
                if (label == null) label = NonEmpty(TextOf(p)) ?? NearbyLabel(p, after: true);
                flags |= Flag.Checkable | (c.Checked ? Flag.Checked : 0);
                actions |= Bit(Act.Click); break;
            case TextEntry t:
                // The placeholder names an entry only when no same-row label precedes it, but it
                // ranks ahead of a label from another row.
                if (label == null) label = NearbyLabel(p, after: false, sameRow: true) ?? NonEmpty(t.Placeholder) ?? NearbyLabel(p, after: false);
                value = t.Value; placeholder = t.Placeholder;
                actions |= Bit(Act.SetValue) | Bit(Act.SetTextSelection) | Bit(Act.ReplaceSelectedText);
                // Emits the entry's text runs first and appends their ids to children. The
                // returned data carries only the selection endpoints.
                textData = TextRuns(t, children);
                break;
            case Select sel:
                if (label == null) label = NearbyLabel(p, after: false, sameRow: true) ?? NearbyLabel(p, after: false);
                value = sel.SelectedText;
                flags |= Flag.Expandable | (sel.IsOpen ? Flag.Expanded : 0);
                actions |= Bit(Act.Click) | Bit(Act.Expand) | Bit(Act.Collapse);
                break;
            case SelectOption option:
                if (label == null) label = option.Text;
                // Marked selected when the owning ListBox highlights this option's index.
                flags |= Flag.Selectable | (option.Parent is ListBox box && box.Highlighted == option.Index ? Flag.Selected : 0);
                actions |= Bit(Act.Click);
                break;
            case DesktopSelect select:
                if (label == null) label = NearbyLabel(p, after: false, sameRow: true) ?? NearbyLabel(p, after: false);
                value = TextOf(p);
                flags |= Flag.Expandable | (p.HasClass("open") ? Flag.Expanded : 0);
                actions |= Bit(Act.Click) | Bit(Act.Expand) | Bit(Act.Collapse);
                break;
            case DesktopWebView view:
                if (label == null) label = NonEmpty(view.Title) ?? "Web page";
                break;
            case Prism.UI.Window window:
                if (label == null) label = NonEmpty(window.Title);
                break;
            case Prism.UI.Image:
                if (label == null) label = p.GetAttribute("alt");
                break;
            case Prism.UI.Label l when role == Role.Label:
                // A text run exposes its words directly so a screen reader can move through it without the announcement
                // repeating a wrapping block's description.
                value = l.Text;
                break;
            default:
                // Other leaf panels are named by their visible text and can be clicked.
                if (leaf)
                {
                    if (label == null) label = NonEmpty(TextOf(p));
                    actions |= Bit(Act.Click);
                }
                break;
        }

        // Headings default to level 2 when aria-level is absent or not an integer.
        if (role == Role.Heading) level = int.TryParse(p.GetAttribute("aria-level"), out var authored) ? authored : 2;

        // Alert and status roles, and aria-live values assertive and polite, set the same two live
        // flags. Both can end up set, for example with role status and aria-live assertive.
        if (role == Role.Alert) flags |= Flag.Alert;
        else if (role == Role.Status) flags |= Flag.Status;
        var live = p.GetAttribute("aria-live");
        if (live == "polite") flags |= Flag.Status;
        else if (live == "assertive") flags |= Flag.Alert;
        // Authored aria states only add flags; they never clear flags that the type cases set.
        if (p.HasPseudoClass(PseudoClass.Disabled) || IsTrue(p.GetAttribute("aria-disabled"))) flags |= Flag.Disabled;
        var selected = p.GetAttribute("aria-selected");
        if (selected != null) flags |= Flag.Selectable | (IsTrue(selected) ? Flag.Selected : 0);
        var expanded = p.GetAttribute("aria-expanded");
        if (expanded != null) flags |= Flag.Expandable | (IsTrue(expanded) ? Flag.Expanded : 0);
        // The older switch/toggle classes remain supported as stable styling hooks, but role="switch" wins when an
        // author has explicitly provided assistive semantics.
        var checkedState = p.GetAttribute("aria-checked");
        // aria-checked "mixed", in any letter case, sets Mixed instead of Checked; other values
        // leave only Checkable.
        if (checkedState != null) flags |= Flag.Checkable | (IsTrue(checkedState) ? Flag.Checked : string.Equals(checkedState, "mixed", StringComparison.OrdinalIgnoreCase) ? Flag.Mixed : 0);
        if (p.AcceptsFocus) actions |= Bit(Act.Focus);
        if (p.ClipsChildren) flags |= Flag.Clip;
        // Every described node offers ScrollIntoView.
        actions |= Bit(Act.ScrollIntoView);

        // Children were emitted already, so this node's child list holds their final ids.
        Emit(id, role, label, value, description, placeholder,
            flags, actions, p.Box.Rect, numeric, level, children, set, textData);
        Return(children);
    }

    /// <summary>
    /// Action numbers double as bit positions in the actions mask, so they must stay below 32. For
    /// example, SetValue (20) gives 1 &lt;&lt; 20.
    /// </summary>
    static uint Bit(uint action) => 1u << (int)action;

    /// <summary>
    /// The hash covers everything written to the node, including its child ids, so adding, removing
    /// or reordering a child resends the parent. A skipped node adds nothing to any buffer.
    /// FirstChild is read before the AddRange, so it indexes this node's own block of child ids.
    /// </summary>
    void Emit(ulong id, uint role, string? name, string? value, string? description, string? placeholder,
        uint flags, uint actions, UiRect rect, (double Value, double Min, double Max, double Step) numeric, int level, List<ulong> children, (int Position, int Count) set, in TextData text = default)
    {
        var hash = new HashCode();
        hash.Add(role); hash.Add(name); hash.Add(value); hash.Add(description); hash.Add(placeholder);
        hash.Add(flags); hash.Add(actions);
        hash.Add(rect.X); hash.Add(rect.Y); hash.Add(rect.Width); hash.Add(rect.Height);
        hash.Add(numeric); hash.Add(level); hash.Add(set); hash.Add(text.Hash);
        hash.Add(text.Previous); hash.Add(text.RightToLeft); hash.Add(text.Next);
        hash.Add(text.AnchorNode); hash.Add(text.AnchorIndex); hash.Add(text.FocusNode); hash.Add(text.FocusIndex);
        foreach (var child in children) hash.Add(child);
        int code = hash.ToHashCode();
        // A full walk writes every node whatever its recorded hash, and the new hash is recorded
        // in either case.
        if (!_full && _tree.Sent.TryGetValue(id, out int previous) && previous == code) return;
        _tree.Sent[id] = code;

        if (_count == _nodes.Length) Array.Resize(ref _nodes, _count * 2);
        _nodes[_count++] = new AccessNode
        {
            Id = id, Role = role, Flags = flags, Actions = actions, Level = level,
            X0 = rect.Left, Y0 = rect.Top, X1 = rect.Right, Y1 = rect.Bottom,
            Number = numeric.Value, Min = numeric.Min, Max = numeric.Max, Step = numeric.Step,
            Label = String(name), Value = String(value), Description = String(description), Placeholder = String(placeholder),
            FirstChild = _children.Count, ChildCount = children.Count,
            SetPosition = set.Position, SetSize = set.Count,
            LengthFirst = text.LengthFirst, LengthCount = text.LengthCount,
            WordFirst = text.WordFirst, WordCount = text.WordCount, PositionFirst = text.PositionFirst,
            RightToLeft = text.RightToLeft == true ? 1 : 0,
            PreviousOnLine = text.Previous, NextOnLine = text.Next,
            AnchorNode = text.AnchorNode, AnchorIndex = text.AnchorIndex,
            FocusNode = text.FocusNode, FocusIndex = text.FocusIndex
        };
        _children.AddRange(children);
    }

    /// <summary>
    /// Appends s as UTF-8 plus a terminating zero and returns its starting offset, or -1 for null.
    /// For example, "OK" written into an empty buffer returns 0 and fills bytes 0 to 2, so the next
    /// string starts at 3.
    /// </summary>
    int String(string? s)
    {
        if (s == null) return -1;
        int start = _strings.Count;
        _strings.AddRange(Encoding.UTF8.GetBytes(s)); _strings.Add(0);
        return start;
    }

    /// <summary>
    /// Rent and Return reuse child lists across panels and walks. Return clears each list before
    /// pooling it.
    /// </summary>
    List<ulong> Rent() => _lists.Count > 0 ? _lists.Pop() : new();
    void Return(List<ulong> list) { list.Clear(); _lists.Push(list); }

    /// <summary>
    /// The factory runs only the first time a panel is seen, so its id stays fixed for the panel's
    /// lifetime.
    /// </summary>
    static ulong IdOf(Panel p) => s_ids.GetValue(p, _ => new StrongBox<ulong>(s_nextId++)).Value;

    /// <summary>
    /// An explicit role attribute overrides the type, including unknown values, which give 0 and
    /// make the panel transparent. Otherwise the type decides, in case order. Images count only
    /// with a non-empty alt, labels only with visible text and not as pseudo-elements. Any other
    /// panel becomes a group only when it carries aria-label.
    /// </summary>
    static uint RoleOf(Panel p, out bool leaf)
    {
        leaf = false;
        if (p.GetAttribute("role") is { } role) return RoleNamed(role, out leaf);
        switch (p)
        {
            case Slider: leaf = true; return Role.Slider;
            // Checkboxes with the switch or toggle class report as switches.
            case Checkbox: leaf = true; return p.HasClass("switch") || p.HasClass("toggle") ? Role.Switch : Role.CheckBox;
            case TextEntry t: leaf = true; return t.Multiline ? Role.MultilineTextInput : Role.TextInput;
            case Select or DesktopSelect: leaf = true; return Role.ComboBox;
            case SelectOption: leaf = true; return Role.Option;
            case ListBox: return Role.ListBox;
            case MenuOption: leaf = true; return Role.MenuItem;
            case VirtualList: return Role.List;
            case Menu: return Role.Menu;
            case PrismButton: leaf = true; return Role.Button;
            case Tooltip: leaf = true; return Role.Tooltip;
            case DesktopWebView: leaf = true; return Role.WebView;
            case Prism.UI.Window: return Role.Dialog;
            case Prism.UI.Image when p.GetAttribute("alt") is { Length: > 0 }: leaf = true; return Role.Image;
            case Prism.UI.Label l when p is not PseudoElement && !string.IsNullOrWhiteSpace(l.Text): leaf = true; return Role.Label;
            default: return p.GetAttribute("aria-label") != null ? Role.Group : 0;
        }
    }

    /// <summary>
    /// Role names are matched case-sensitively, and unknown names give 0. Leaf roles are those
    /// whose children are not walked; containers such as radiogroup, list and tablist, and the
    /// label and text names, are not leaves.
    /// </summary>
    static uint RoleNamed(string role, out bool leaf)
    {
        leaf = role is "button" or "switch" or "slider" or "option" or "checkbox" or "combobox"
            or "menuitem" or "radio" or "image" or "textbox" or "heading" or "link" or "img" or "tab" or "progressbar";
        return role switch
        {
            "button" => Role.Button,
            "checkbox" => Role.CheckBox,
            "switch" => Role.Switch,
            "radio" => Role.Radio,
            "radiogroup" => Role.RadioGroup,
            "slider" => Role.Slider,
            "textbox" => Role.TextInput,
            "combobox" => Role.ComboBox,
            "listbox" => Role.ListBox,
            "option" => Role.Option,
            "menu" => Role.Menu,
            "menuitem" => Role.MenuItem,
            "link" => Role.Link,
            "image" or "img" => Role.Image,
            "list" => Role.List,
            "listitem" => Role.ListItem,
            "tab" => Role.Tab,
            "tablist" => Role.TabList,
            "tabpanel" => Role.TabPanel,
            "heading" => Role.Heading,
            "dialog" => Role.Dialog,
            "alert" => Role.Alert,
            "status" => Role.Status,
            "progressbar" => Role.Progress,
            "group" => Role.Group,
            "region" => Role.Region,
            "navigation" => Role.Navigation,
            "main" => Role.Main,
            "toolbar" => Role.Toolbar,
            "tooltip" => Role.Tooltip,
            "scrollview" => Role.ScrollView,
            "label" or "text" => Role.Label,
            _ => 0
        };
    }

    /// <summary>
    /// An attribute present with an empty value counts as true, as does "true" in any case. Null
    /// and all other values are false.
    /// </summary>
    static bool IsTrue(string? s) => s != null && (s.Length == 0 || s.Equals("true", StringComparison.OrdinalIgnoreCase));
    /// <summary>
    /// Returns the trimmed text, or null for null, empty or whitespace-only input.
    /// </summary>
    static string? NonEmpty(string? s) => string.IsNullOrWhiteSpace(s) ? null : s.Trim();

    /// <summary>
    /// Joins the trimmed text of every visible, non-hidden label in the subtree, depth first, with
    /// single spaces. Pseudo-elements and text entries add no text of their own, but their children
    /// are still searched. Returns an empty string, not null, when nothing is found.
    /// </summary>
    static string? TextOf(Panel p)
    {
        var text = new StringBuilder();
        Collect(p, text);
        return text.ToString().Trim();
        static void Collect(Panel p, StringBuilder sb)
        {
            if (!p.IsVisible || IsTrue(p.GetAttribute("aria-hidden"))) return;
            if (p is Label l && p is not PseudoElement && p is not TextEntry && !string.IsNullOrWhiteSpace(l.Text))
            {
                if (sb.Length > 0) sb.Append(' ');
                sb.Append(l.Text.Trim());
            }
            foreach (var child in p.Children) Collect(child, sb);
        }
    }

    /// <summary>
    /// Searches the whole tree from the panel's topmost ancestor. With aria-labelledby, it uses the
    /// first panel whose Id equals the attribute's whole value. Without it, it uses the first Label
    /// whose for attribute equals this panel's Id. The name is that source's visible text.
    /// </summary>
    static string? LabelledBy(Panel p)
    {
        var space = p.GetAttribute("aria-labelledby"); var id = p.Id;
        if (space == null && id == null) return null;
        var root = p; while (root.Parent != null) root = root.Parent;
        var source = space != null ? Find(root, space) : FindForId(root, id!);
        return source == null ? null : NonEmpty(TextOf(source));
    }

    /// <summary>
    /// Natural label association for sighted user interfaces, so authors need not duplicate an adjacent static text
    /// with aria-label or aria-labelledby.
    /// </summary>
    static string? NearbyLabel(Panel p, bool after, bool sameRow = false)
    {
        // With after set, the next sibling's text is tried first. Then the previous siblings of
        // the control, its parent and its grandparent are scanned, nearest first. sameRow requires
        // the label's box to overlap the control vertically: a control spanning 100 to 120 accepts
        // a label spanning 105 to 118 but not one spanning 80 to 98.
        var rect = p.Box.Rect;
        if (after)
        {
            var next = p.NextSibling;
            if (next != null && NonEmpty(TextOf(next)) is { } text) return text;
        }
        Panel? ancestor = p;
        // Labels may be wrapped together with their control in a container. Look at previous siblings of the control
        // and of its nearest few ancestors.
        for (int level = 0; level < 3 && ancestor?.Parent != null; ancestor = ancestor.Parent, level++)
        {
            // A sibling with any role other than 0 or Label ends the scan at that level. One that
            // holds no usable label, or fails the row test, does not stop the search of earlier
            // siblings.
            for (var sibling = ancestor.PreviousSibling; sibling != null; sibling = sibling.PreviousSibling)
            {
                uint role = RoleOf(sibling, out bool siblingLeaf);
                // Only visual labels may name a control. Do not inspect descendants of buttons/panels, otherwise a close
                // button's label could make the panel look named.
                if (role is not (0 or Role.Label)) break;
                if (FindVisualLabel(sibling) is { } label && (!sameRow || (label.Box.Rect.Bottom > rect.Top && label.Box.Rect.Top < rect.Bottom)))
                    return NonEmpty(label.Text);
            }
        }
        return null;
    }

    /// <summary>
    /// Pre-order search; the first panel with exactly this Id wins.
    /// </summary>
    static Panel? Find(Panel p, string id)
    {
        if (p.Id == id) return p;
        foreach (var child in p.Children) if (Find(child, id) is { } found) return found;
        return null;
    }
    /// <summary>
    /// Pre-order search; the first Label whose for attribute equals id wins.
    /// </summary>
    static Panel? FindForId(Panel p, string id)
    {
        if (p is Label && p.GetAttribute("for") == id) return p;
        foreach (var child in p.Children) if (FindForId(child, id) is { } found) return found;
        return null;
    }
    /// <summary>
    /// Returns the first visible label with non-blank text in pre-order, skipping text entries and
    /// pseudo-elements. Unlike TextOf, it does not check aria-hidden.
    /// </summary>
    static Label? FindVisualLabel(Panel p)
    {
        if (!p.IsVisible) return null;
        if (p is Label label && p is not TextEntry && p is not PseudoElement && NonEmpty(label.Text) != null) return label;
        foreach (var child in p.Children) if (FindVisualLabel(child) is { } found) return found;
        return null;
    }

    /// <summary>Maps the editable character text onto the layout's visual lines and wrapped character positions.</summary>
    TextData TextRuns(TextEntry entry, List<ulong> children)
    {
        // Line pieces come from the paint layout when it matches the buffer exactly, and otherwise
        // from hard line breaks. Each piece is cut into runs by direction and by MaxRun. Every run
        // records per-cluster UTF-8 lengths and word starts, plus per-cluster positions when caret
        // geometry lets layout coordinates be placed on screen.
        var buffer = entry.Buffer;
        string text = buffer.Text;
        var characters = CharactersOf(entry, text);
        var layout = entry.GetPaintLayout();
        // The layout is used only if it shows the same text, no composition is in progress, and
        // its lines cover the text without gaps.
        bool exact = layout.Text == text && !entry.IsComposing && Contiguous(layout, text.Length);
        // Screen geometry needs a caret with positive height and an untransformed entry, because
        // the caret's screen position anchors layout coordinates to the screen.
        bool caret = exact && entry.CaretScreenPosition.Z > 0 && !entry.HasTransform;
        var inner = entry.Box.RectInner;
        var delta = inner.Position;
        if (caret)
        {
            var selected = layout.CaretPosition(buffer.Caret);
            float lineTop = selected.Line < layout.LineCount ? layout.Lines[selected.Line].Top : 0;
            // Layout-to-screen offset: the caret's screen position minus its layout position, with
            // the caret line's top as the vertical reference.
            delta = new(entry.CaretScreenPosition.X - selected.X, entry.CaretScreenPosition.Y - lineTop);
        }
        // Fallback run height: the caret height when known, or else the inner box height.
        float height = entry.CaretScreenPosition.Z > 0 ? entry.CaretScreenPosition.Z : inner.Height;

        var pieces = new List<(int Start, int End, int Line)>();
        if (exact && layout.LineCount > 0)
        {
            for (int i = 0; i < layout.LineCount; i++)
                pieces.Add((layout.Lines[i].FirstChar, layout.Lines[i].FirstChar + layout.Lines[i].CharCount, i));
        }
        else
        {
            // Fallback split at hard newlines. Each piece includes its newline and has no layout
            // line (-1); for example, "ab\ncd" gives pieces (0,3) and (3,5).
            int lineStart = 0;
            for (int i = 0; i < text.Length; i++)
                if (text[i] == '\n') { pieces.Add((lineStart, i + 1, -1)); lineStart = i + 1; }
            if (lineStart < text.Length) pieces.Add((lineStart, text.Length, -1));
        }
        // An empty trailing piece gives empty text, or text ending in a newline, a run after the
        // last break. For example, "ab\n" adds the piece (3,3).
        if (pieces.Count == 0 || text.EndsWith('\n')) pieces.Add((text.Length, text.Length, -1));

        // Run ids are reused by position across walks; next is the index of the first id for the
        // current line.
        var ids = s_runIds.GetOrCreateValue(entry);
        int next = 0;
        var lines = new List<(ulong, Run)>();
        var cut = new List<(int Start, int End, bool Rtl)>();
        foreach (var (lineStart, lineEnd, line) in pieces)
        {
            // Converts the piece's UTF-16 range into cluster indices; lastCharacter is the first
            // cluster starting at or after the line end.
            int firstCharacter = FirstAtOrAfter(characters.Starts, lineStart);
            int lastCharacter = FirstAtOrAfter(characters.Starts, lineEnd);
            bool usePhysical = caret && line >= 0;
            cut.Clear();
            if (usePhysical) { CharacterBoxes(layout, line, text, characters.Starts, firstCharacter, lastCharacter); Directions(text, characters.Starts, firstCharacter, lastCharacter, cut); }
            else Cut(firstCharacter, lastCharacter, false, cut);
            while (ids.Count < next + cut.Count) ids.Add(s_nextId++);
            // Each run in this line takes the next id from the entry's list, which the line above
            // grows as needed.
            for (int piece = 0; piece < cut.Count; piece++)
            {
                var (pieceFirst, pieceLast, rtl) = cut[piece];
                // A run that reaches the line's last cluster ends at lineEnd. An empty run takes
                // lineStart, so it sits at the line position.
                int pieceStart = pieceFirst < lastCharacter ? characters.Starts[pieceFirst] : lineStart;
                int pieceEnd = pieceLast < lastCharacter ? characters.Starts[pieceLast] : lineEnd;
                ulong id = ids[next + piece];
                var run = new Run(entry, characters.Starts[pieceFirst..pieceLast], pieceStart, pieceEnd);
                var hash = new HashCode();
                // Per-cluster data goes into shared side buffers, and the node records where its
                // slice starts. PositionFirst stays -1 when no positions are written.
                var textData = new TextData { LengthFirst = _lengths.Count, LengthCount = pieceLast - pieceFirst, WordFirst = _words.Count, PositionFirst = -1, RightToLeft = rtl };
                for (int character = pieceFirst; character < pieceLast; character++)
                {
                    _lengths.Add(characters.Lengths[character]);
                    // Word starts are stored as offsets within the run, which fit a byte because a
                    // run holds at most MaxRun clusters. They are hashed, so a change in word
                    // breaks resends the run.
                    if (characters.WordStart[character]) { _words.Add((byte)(character - pieceFirst)); hash.Add(character - pieceFirst); }
                }
                textData.WordCount = _words.Count - textData.WordFirst;
                UiRect rect;
                if (usePhysical)
                {
                    // Accessibility coordinates are the rectangle of each grapheme, while the character indices remain
                    // independently addressable. Screen readers need the former so magnification, text-to-speech and
                    // visual navigation agree on the character's visible position.
                    float left = pieceFirst < pieceLast ? float.MaxValue : 0, right = pieceFirst < pieceLast ? float.MinValue : 0;
                    for (int character = pieceFirst; character < pieceLast; character++)
                    { left = Math.Min(left, _x[character - firstCharacter]); right = Math.Max(right, _x[character - firstCharacter] + _w[character - firstCharacter]); }
                    // Positions are measured from the run's left edge in left-to-right text and
                    // from its right edge in right-to-left text. For example, in a run spanning 10
                    // to 40, a cluster at x 30 with width 10 stores 20 when left-to-right and 0
                    // when right-to-left.
                    textData.PositionFirst = _positions.Count;
                    for (int character = pieceFirst; character < pieceLast; character++)
                    {
                        float x = _x[character - firstCharacter], width = _w[character - firstCharacter];
                        _positions.Add(rtl ? right - (x + width) : x - left); _widths.Add(width);
                        hash.Add(x); hash.Add(width);
                    }
                    var visual = layout.Lines[line];
                    // The run's box is its cluster extent moved to screen coordinates, at least 1
                    // wide, using the line's own height unless that is zero.
                    rect = new(delta.X + left, delta.Y + visual.Top, Math.Max(1, right - left), visual.Height > 0 ? visual.Height : height);
                }
                else
                {
                    // Without positions, a run spans the entry's inner width. It sits at its
                    // layout line when the layout is exact, and at the inner top otherwise.
                    rect = new(inner.X, line >= 0 && exact ? delta.Y + layout.Lines[line].Top : inner.Y,
                        inner.Width, height);
                }
                textData.Hash = hash.ToHashCode();
                // Previous and Next link runs within the same line only; a line's first and last
                // runs get 0.
                textData.Previous = piece > 0 ? ids[next + piece - 1] : 0;
                textData.Next = piece + 1 < cut.Count ? ids[next + piece + 1] : 0;
                // Runs have no name, children or actions; their value is their UTF-16 slice of the
                // text.
                Emit(id, Role.TextRun, null, text[pieceStart..pieceEnd], null, null, 0, 0, rect, default, 0, s_none, default, textData);
                children.Add(id);
                _tree.BuildingRuns[id] = run;
                lines.Add((id, run));
            }
            next += cut.Count;
        }
        (ulong AnchorNode, int AnchorIndex) = Locate(lines, buffer.Anchor);
        (ulong FocusNode, int FocusIndex) = Locate(lines, buffer.Caret);
        // The entry's own TextData carries only the selection endpoints, as run id and cluster
        // index pairs. The anchor comes from the buffer's Anchor and the focus from its Caret.
        return new TextData { AnchorNode = AnchorNode, AnchorIndex = AnchorIndex, FocusNode = FocusNode, FocusIndex = FocusIndex };
    }

    static Characters CharactersOf(TextEntry entry, string text)
    {
        // Cluster data is kept per entry in a weak table, so it lives only as long as the entry.
        var cached = s_characters.GetOrCreateValue(entry);
        // The cache is correct exactly when the exposed text itself is unchanged.
        if (ReferenceEquals(cached.Text, text) || cached.Text == text) return cached;
        var starts = new List<int>();
        // Cluster starts follow text-element boundaries, and Max(1, ...) ensures progress. A
        // sentinel equal to the text length is appended after the real starts, so Starts[i + 1]
        // always ends cluster i.
        for (int i = 0; i < text.Length; i += Math.Max(1, StringInfo.GetNextTextElementLength(text, i))) starts.Add(i);
        int count = starts.Count;
        starts.Add(text.Length);
        cached.Starts = starts.ToArray();
        cached.Lengths = new byte[count];
        cached.WordStart = new bool[count];
        for (int i = 0; i < count; i++)
        {
            int start = cached.Starts[i];
            // UTF-8 byte length of each cluster, capped at MaxRun so it fits a byte.
            cached.Lengths[i] = (byte)Math.Min(MaxRun, Encoding.UTF8.GetByteCount(text.AsSpan(start, cached.Starts[i + 1] - start)));
            var kind = KindOf(text[start]);
            // A cluster starts a word at the start of the text, or when it is not a space and the
            // preceding UTF-16 unit is a space or of a different kind. For example, in "hi, yo"
            // the word starts are h, the comma and y.
            cached.WordStart[i] = start == 0 || kind != Kind.Space && KindOf(text[start - 1]) is var before && (before == Kind.Space || before != kind);
        }
        cached.Text = text;
        return cached;
    }

    /// <summary>
    /// Classifies one UTF-16 unit. Surrogate halves and combining marks count as word characters,
    /// so they do not split a word from the letters around them.
    /// </summary>
    static Kind KindOf(char c)
    {
        if (char.IsWhiteSpace(c)) return Kind.Space;
        if (char.IsLetterOrDigit(c) || c == '_' || char.IsSurrogate(c)) return Kind.Word;
        var category = char.GetUnicodeCategory(c);
        return category is UnicodeCategory.NonSpacingMark or UnicodeCategory.SpacingCombiningMark ? Kind.Word : Kind.Punctuation;
    }

    /// <summary>
    /// Returns the index of the first cluster whose start is at or after index, searching only real
    /// starts. Past the last start it returns the cluster count. For example, with starts [0, 1, 3]
    /// and sentinel 4, index 2 gives 2 and index 4 gives 3.
    /// </summary>
    static int FirstAtOrAfter(int[] starts, int index) { int i = Array.BinarySearch(starts, 0, starts.Length - 1, index); return i < 0 ? ~i : i; }

    /// <summary>
    /// Measures each semantic character cluster separately, even if shaping combines it with neighbours into a single
    /// ligature. Control characters have no geometry in this coordinate space and are positioned between a visible pair.
    /// </summary>
    float[] _x = new float[64], _w = new float[64];
    /// <summary>
    /// Fills _x and _w, indexed from first, with each cluster's left edge and width in layout
    /// coordinates for one line. Each glyph is credited to the cluster that contains its character
    /// index, and several glyphs of one cluster merge into their union. Clusters that no glyph
    /// touched are filled in afterwards.
    /// </summary>
    void CharacterBoxes(TextLayout layout, int line, string text, int[] starts, int first, int last)
    {
        int count = last - first;
        // The buffers grow to twice the needed size and are reused across calls; only the first
        // count entries are meaningful.
        if (_x.Length < count) { _x = new float[count * 2]; _w = new float[count * 2]; }
        Array.Fill(_x, float.NaN, 0, count); Array.Fill(_w, 0f, 0, count);
        var laid = layout.Lines[line];
        for (int i = laid.FirstGlyph; i < laid.FirstGlyph + laid.GlyphCount; i++)
        {
            var glyph = layout.Glyphs[i];
            // A glyph whose index falls inside a cluster maps to that cluster's start; for
            // example, index 2 with starts [0, 1, 3] goes to cluster 1.
            int exact = Array.BinarySearch(starts, 0, starts.Length - 1, glyph.CharIndex), visible = (exact >= 0 ? exact : ~exact - 1) - first;
            if (visible < 0 || visible >= count) continue;
            // Negative advances count as zero width.
            float left = glyph.X, right = glyph.X + Math.Max(0, glyph.Advance);
            if (float.IsNaN(_x[visible])) { _x[visible] = left; _w[visible] = right - left; }
            else { float high = Math.Max(_x[visible] + _w[visible], right); _x[visible] = Math.Min(_x[visible], left); _w[visible] = high - _x[visible]; }
        }
        // Leading clusters without a glyph sit at the first glyph's x with zero width.
        float anchor = laid.GlyphCount > 0 ? layout.Glyphs[laid.FirstGlyph].X : 0;
        for (int i = 0; i < count; i++)
        {
            if (!float.IsNaN(_x[i])) continue;
            int run = i; while (run < count && float.IsNaN(_x[run])) run++;
            int known = i - 1;
            if (known < 0) for (int fill = i; fill < run; fill++) _x[fill] = anchor;
            else
            {
                // Distribute a previously-unmapped control character across its logical interval rather than stranding
                // the separator at the paragraph origin. In right-to-left text the interval extends backwards from the
                // preceding logical character; zero-width controls do not consume a logical position.
                float start = _x[known], width = _w[known];
                bool rtl = StrongRtl(text, starts[first + known]);
                // The known cluster and each following unmapped non-control cluster share its box
                // equally. For example, a known box at 10 with width 12 followed by two such
                // clusters gives slices of 4 at 10, 14 and 18 in left-to-right text.
                int logicalCharacters = 1;
                for (int fill = i; fill < run; fill++)
                    if (!char.IsControl(text[starts[first + fill]])) logicalCharacters++;
                float slice = width / logicalCharacters;
                int logicalOffset = 0;
                for (int fill = known; fill < run; fill++)
                {
                    // Control clusters after it get zero width at the box's trailing edge: its
                    // right edge in left-to-right text, its left edge in right-to-left text.
                    if (fill > known && char.IsControl(text[starts[first + fill]])) { _x[fill] = rtl ? start : start + width; _w[fill] = 0; continue; }
                    _x[fill] = rtl ? start + width - (logicalOffset + 1) * slice : start + logicalOffset * slice;
                    _w[fill] = slice;
                    logicalOffset++;
                }
            }
            // Resume after the filled stretch.
            i = run - 1;
        }
    }
    /// <summary>
    /// Splits the line's clusters into runs of consistent visual direction, using the boxes from
    /// CharacterBoxes. A neighbour pair advances when the second cluster's left edge meets the
    /// first's right edge within 0.75, and rewinds when the second's right edge meets the first's
    /// left edge. A pair that does both is ignored. A pair that does neither, or that votes against
    /// the run's direction, ends the run before the second cluster.
    /// </summary>
    void Directions(string text, int[] starts, int first, int last, List<(int Start, int End, bool Rtl)> pieces)
    {
        int start = first, direction = 0;
        for (int i = first + 1; i < last; i++)
        {
            int a = i - 1 - first, b = i - first;
            float leftOfB = _x[b], rightOfB = _x[b] + _w[b], leftOfA = _x[a], rightOfA = _x[a] + _w[a];
            bool leftAdvances = MathF.Abs(leftOfB - rightOfA) <= .75f;
            bool leftRewinds = MathF.Abs(rightOfB - leftOfA) <= .75f;
            if (leftAdvances && leftRewinds) continue;
            int vote = leftAdvances ? 1 : leftRewinds ? -1 : 0;
            // A run that never got a vote is right-to-left only when its first character tests as
            // strongly right-to-left.
            if (vote == 0 || direction != 0 && direction != vote) { Cut(start, i, direction < 0 || direction == 0 && StrongRtl(text, starts[start]), pieces); start = i; direction = 0; continue; }
            direction = vote;
        }
        // The remainder always yields at least one run through Cut, even for an empty line.
        Cut(start, last, direction < 0 || direction == 0 && start < last && StrongRtl(text, starts[start]), pieces);
    }

    /// <summary>
    /// Splits [a, b) into runs of at most MaxRun clusters and always adds at least one, so an empty
    /// range still yields an empty run. For example, 0 to 600 gives 0-255, 255-510 and 510-600.
    /// </summary>
    static void Cut(int a, int b, bool rtl, List<(int, int, bool)> pieces)
    {
        // Atomic leaves are capped at MaxRun characters.
        int start = a;
        do
        {
            int end = Math.Min(b, start + MaxRun);
            pieces.Add((start, end, rtl));
            start = end;
        } while (start < b);
    }

    /// <summary>
    /// Reads the code point at index, combining a surrogate pair when its second half is present,
    /// and tests it against fixed right-to-left code point ranges.
    /// </summary>
    static bool StrongRtl(string text, int index)
    {
        int scalar = char.IsHighSurrogate(text[index]) && index + 1 < text.Length ? char.ConvertToUtf32(text[index], text[index + 1]) : text[index];
        return scalar is >= 0x0590 and <= 0x08FF || scalar is >= 0xFB1D and <= 0xFDFF || scalar is >= 0xFE70 and <= 0xFEFF ||
            scalar is >= 0x10800 and <= 0x10FFF || scalar is >= 0x1E800 and <= 0x1EFFF;
    }

    /// <summary>Whether the layout's lines cover the whole text in order, without gaps.</summary>
    static bool Contiguous(TextLayout layout, int length)
    {
        // Lines covering 0-4 and then 4-9 match a length of 9; a line starting at 5 after one
        // ending at 4 fails.
        int expected = 0;
        for (int i = 0; i < layout.LineCount; i++)
        {
            if (layout.Lines[i].FirstChar != expected) return false;
            expected += layout.Lines[i].CharCount;
        }
        return expected == length;
    }

    /// <summary>
    /// Finds the run whose [Start, End) range holds a UTF-16 index and converts the index to a
    /// cluster index within that run. An index inside a cluster rounds up to the next cluster. An
    /// index in no run, such as the text length, maps to the end of the last run; the list is never
    /// empty, because every entry yields at least one run.
    /// </summary>
    static (ulong Node, int Index) Locate(List<(ulong Node, Run Run)> runs, int index)
    {
        foreach (var (id, run) in runs)
            if (index >= run.Start && index < run.End) { int local = Array.BinarySearch(run.Starts, index); return (id, local >= 0 ? local : ~local); }
        var (last, finalRun) = runs[^1];
        return (last, finalRun.Starts.Length);
    }

    static void SelectText(Tree tree, in AccessAction a)
    {
        // Coordinates may be logical or visual, but each endpoint belongs to its own source run. Cross-entry ranges
        // are unrepresentable in a native plain-text control, so ignore such an impossible selection rather than
        // forcibly collapsing or guessing.
        if (!tree.Runs.TryGetValue(a.AnchorNode, out var anchor) || !tree.Runs.TryGetValue(a.FocusNode, out var focus)
            || anchor.Entry != focus.Entry || anchor.Entry.IsDeleted) return;
        // Converts a run-local cluster index to a UTF-16 offset. Any index outside the run's
        // clusters, including one equal to their count, means the run's end.
        int IndexOf(Run r, int k) => k < 0 || k >= r.Starts.Length ? r.End : r.Starts[k];
        anchor.Entry.Buffer.Select(IndexOf(anchor, a.AnchorIndex), IndexOf(focus, a.FocusIndex));
    }

    /// <summary>
    /// Role numbers written to AccessNode.Role. Visit treats 0 as meaning the panel produces no
    /// node.
    /// </summary>
    static class Role
    {
        public const uint TextRun = 1, Label = 3, Image = 4, Link = 5, ListItem = 7, Option = 10, MenuItem = 11, CheckBox = 15, Radio = 16,
            TextInput = 17, Button = 18, List = 24, Switch = 29, Menu = 30, MultilineTextInput = 31,
            Alert = 44, ComboBox = 56, Dialog = 66, Group = 78, Heading = 80, ListBox = 87, Main = 89, Navigation = 98,
            Progress = 101, RadioGroup = 102, Region = 103,
            ScrollView = 108, Slider = 113, Status = 116, Tab = 120, TabList = 121, TabPanel = 122, Toolbar = 127, Tooltip = 128, WebView = 132, Window = 133;
    }
    /// <summary>
    /// Action numbers shared with native requests. Bit turns each into a mask bit in
    /// AccessNode.Actions, so they must stay below 32.
    /// </summary>
    static class Act
    {
        public const uint Click = 0, Focus = 1, Collapse = 3, Expand = 4, Decrement = 6, Increment = 7,
            ReplaceSelectedText = 10, ScrollIntoView = 15, SetTextSelection = 18, SetValue = 20;
    }
    /// <summary>
    /// Single-bit state flags combined with OR into AccessNode.Flags.
    /// </summary>
    static class Flag
    {
        public const uint Disabled = 1, Checkable = 4, Checked = 8, Mixed = 16, Expandable = 32, Expanded = 64,
            Selectable = 128, Selected = 256, Clip = 512, Range = 1024, Status = 2048, Alert = 4096;
    }

    /// <summary>
    /// Text fields carried from TextRuns to Emit. LengthFirst and WordFirst index into _lengths and
    /// _words, and PositionFirst indexes into _positions and _widths or is -1. Previous and Next
    /// link runs on a line, and the anchor and focus fields give the selection as a run id and
    /// cluster index. Hash folds the per-cluster data into the node hash.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct TextData
    {
        public int LengthFirst, LengthCount, WordFirst, WordCount, PositionFirst;
        public ulong Previous, Next;
        public bool RightToLeft;
        public ulong AnchorNode, FocusNode;
        public int AnchorIndex, FocusIndex, Hash;
    }
    /// <summary>
    /// Per-entry cluster cache built by CharactersOf. Starts has one entry more than Lengths and
    /// WordStart: the closing text length.
    /// </summary>
    sealed class Characters
    {
        public string Text = "\0";
        public int[] Starts = Array.Empty<int>();
        public byte[] Lengths = Array.Empty<byte>();
        public bool[] WordStart = Array.Empty<bool>();
    }
    /// <summary>
    /// Character classes used for word-start detection.
    /// </summary>
    enum Kind { Space, Word, Punctuation }

    /// <summary>
    /// Side buffers for per-cluster text data, shared by all nodes of a walk and addressed through
    /// the offsets each node records.
    /// </summary>
    readonly List<byte> _lengths = new(), _words = new();
    readonly List<float> _positions = new(), _widths = new();

    /// <summary>
    /// Weak per-entry cache, so cluster data is released together with its entry.
    /// </summary>
    static readonly ConditionalWeakTable<TextEntry, Characters> s_characters = new();
}
