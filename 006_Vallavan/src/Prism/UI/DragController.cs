using System.Numerics;

namespace Prism.UI;

/// <summary>The <c>ondrag*</c> event family.</summary>
public sealed class DragPanelEvent (string name, Panel target) : PanelEvent (name, target)
{
    /// <summary>The counterpart of the event — the source on drop/enter/leave, the target on end.</summary>
    public Panel? Other {get; init;}
    /// <summary>The cursor position, window-space.</summary>
    public Vector2 Screen {get; init;}
    /// <summary>Whether the release landed on a valid target (<c>ondragend</c>).</summary>
    public bool Dropped {get; init;}
}

/// <summary>
///     The per-document drag-and-drop state. A <see cref="Panel.Draggable"/>
///     press arms; crossing the threshold begins the drag — the pressed stream is released and the source detaches from
///     hit-testing, so <c>:hover</c> follows the drop target, with <c>dragging</c> / <c>drop-hover</c> / <c>drop-active</c>
///     driving the styling. Targets are the panels with a <see cref="Panel.DropTypes"/>, compatible with the source's
///     <see cref="Panel.DragType"/> and not its descendants.
/// </summary>
public sealed class DragController
{
    /// <summary>Pixels of travel before a press becomes a drag. Mutable so tests can be deterministic.</summary>
    public static float Threshold {get; set;} = 5;

    /// <summary>
    /// Held weakly so a deleted or dropped panel is never kept alive by the registry; dead entries
    /// are pruned on each NoteTarget call.
    /// </summary>
    private readonly List<WeakReference<Panel>> _targets = [];
    private Panel? _armed;
    private RootPanel? _armedRoot;
    private RootPanel? _sourceRoot;
    private Vector2 _start;
    /// <summary>
    /// (-1, -1) means no cursor yet: the first Move always raises ondrag, and a negative X reads as
    /// outside the window in TargetAt.
    /// </summary>
    private Vector2 _last = new(-1, -1);

    /// <summary>The panel being dragged, or <c>null</c> when none is.</summary>
    public Panel? Source {get; private set;}
    /// <summary>The current drop target — the panel carrying <c>drop-hover</c>, or <c>null</c>.</summary>
    public Panel? Over {get; private set;}
    /// <summary>Whether a drag is in progress.</summary>
    public bool Dragging => Source != null;
    /// <summary>The drop-eligible panels currently carrying <c>drop-active</c>.</summary>
    private readonly List<Panel> _active = [];
    /// <summary>
    ///     Whether the Source was a topmost panel already before the drag — only a drag's own promotion should
    ///     be undone afterwards.
    /// </summary>
    private bool _wasTopLayer;

    /// <summary>Registers (or refreshes) a drop-eligible panel as a potential target.</summary>
    public void NoteTarget (Panel p)
    {
        // Removing p itself first makes a re-registration replace the old entry instead of
        // duplicating it, and lets a panel whose DropTypes became null drop out.
        _targets.RemoveAll (w => !w.TryGetTarget (out var a) || a.IsDeleted || ReferenceEquals (a, p));
        if (p.DropTypes != null) _targets.Add (new WeakReference<Panel> (p));
    }

    /// <summary>Press on content — arms the <see cref="Panel.Draggable"/> ancestor, if any, for a drag.</summary>
    public void Press (RootPanel root, Panel pressed, Vector2 cursor)
    {
        // A new press always clears any earlier armed or active drag first, so only one source is
        // ever armed.
        Cancel ();
        for (var p = pressed; p != null && p is not RootPanel; p = p.Parent)
            if (p.Draggable) {_armed = p; _armedRoot = root; _start = cursor; return;}
    }

    /// <summary>Per mouse move: starts when armed past the threshold, then moves the source's <c>drag-ghost</c> and retargets.</summary>
    public void Move (IReadOnlyList<RootPanel> frontToBack, Vector2 cursor)
    {
        if (_armed != null) {
            // Disarms when the source is going away or the press has already ended, such as after
            // a click was cancelled, so a late move cannot start a drag.
            if (_armed.IsDeleted || _armed.IsDeleting || _armedRoot?.PressedPanel == null) {_armed = null; return;}
            if (Vector2.Distance (cursor, _start) < Threshold) return;
            Begin ();
        }
        if (Source == null) return;
        // A source deleted or moved to another root mid-drag cancels the drag rather than
        // dropping, which also raises ondragend.
        if (Source.IsDeleted || Source.IsDeleting || Source.FindRootPanel () != _sourceRoot) {Cancel (); return;}
        // The ghost follows the cursor by its offset from the press point, e.g. a press at (10,10)
        // and cursor (40,25) translates by (30,15).
        if (Source.DragGhost) Source.TopLayerTranslate = cursor - _start;
        if (cursor != _last) {_last = cursor; DeferredEvents.Raise (Source, new DragPanelEvent ("ondrag", Source) {Screen = cursor});}
        SetOver (TargetAt (frontToBack, cursor), cursor);
    }

    private void Begin ()
    {
        var source = _armed!;
        var root = _armedRoot!;
        _armed = null;
        Source = source;
        _sourceRoot = root;
        // Cancelling the click must happen before the source is excluded, so the press does not
        // also finish as a click when released.
        root.CancelClick (); // the pressed stream is superseded
        root.HitTestExclude = source;
        source.SetAttribute ("dragging", "");
        // The prior TopLayer value is saved so End restores it; a panel that was already topmost
        // stays topmost.
        if (source.DragGhost) {_wasTopLayer = source.TopLayer; source.TopLayer = true; source.TopLayerKeepsTransform = true;}
        // drop-active is computed once at drag start, so targets registered later light up only
        // through hover, not this attribute.
        foreach (var wr in _targets) {
            // A target is skipped when it is detached, rejects the type, or lies inside the
            // source, since dropping a panel into itself is excluded.
            if (!wr.TryGetTarget (out var t) || t.IsDeleted || t.FindRootPanel () == null || !t.Accepts (source.DragType) || t.IsAncestor (source)) continue;
            t.SetAttribute ("drop-active", "");
            _active.Add (t);
        }
        DeferredEvents.Raise (source, new DragPanelEvent ("ondragstart", source) {Screen = _start});
    }

    private Panel? TargetAt (IReadOnlyList<RootPanel> frontToBack, Vector2 cursor)
    {
        // The cursor is sent with a negative X once it leaves the window, as with the (-1, -1)
        // reset.
        if (cursor.X < 0) return null; // left the window — do not clamp to a stale edge position
        foreach (var root in frontToBack) {
            var hit = root.HitTest (cursor);
            if (hit == null) continue;
            for (var p = hit; p != null && p is not RootPanel; p = p.Parent)
                if (p.Accepts (Source!.DragType) && !p.IsAncestor (Source)) return p;
            // Only the frontmost root that has a hit is searched, so a covering root blocks
            // targets underneath it.
            return null; // the topmost hit is not a target: no DnD highlight through a modal
        }
        return null;
    }

    private void SetOver (Panel? target, Vector2 cursor)
    {
        // Re-entering the same target raises no events; only real changes produce leave and enter
        // pairs.
        if (ReferenceEquals (target, Over)) return;
        var prev = Over;
        Over = target;
        // ondragleave fires before ondragenter, so handlers see the old target cleared first.
        if (prev is {IsDeleted: false}) {prev.SetAttribute ("drop-hover", null); DeferredEvents.Raise (prev, new DragPanelEvent ("ondragleave", prev) {Other = Source, Screen = cursor});}
        if (target != null)
        {
            target.SetAttribute ("drop-hover", "");
            DeferredEvents.Raise (target, new DragPanelEvent ("ondragenter", target) {Other = Source, Screen = cursor});
        }
    }

    /// <summary>The button release: a final retarget, <c>ondrop</c> on a valid target, then <c>ondragend</c>.</summary>
    public void Release (IReadOnlyList<RootPanel> frontToBack, Vector2 cursor)
    {
        _armed = null;
        if (Source == null) return;
        // The release point may differ from the last move, so Over is refreshed; Move may call
        // Cancel, which is why Source is checked again.
        Move (frontToBack, cursor); // retarget on the release position before ending
        if (Source == null) return; // the retarget may have cancelled the drag
        var source = Source;
        var target = Over;
        // End clears all styling state before ondrop and ondragend are raised, so handlers see a
        // finished drag.
        End ();
        if (target is {IsDeleted: false}) DeferredEvents.Raise (target, new DragPanelEvent ("ondrop", target) {Other = source, Screen = cursor});
        DeferredEvents.Raise (source, new DragPanelEvent ("ondragend", source) {Other = target, Screen = cursor, Dropped = target != null});
    }

    /// <summary>Aborts an in-progress or merely armed drag.</summary>
    public void Cancel ()
    {
        _armed = null;
        if (Source == null) return;
        var source = Source;
        End ();
        if (!source.IsDeleted) DeferredEvents.Raise (source, new DragPanelEvent ("ondragend", source) {Screen = _last, Dropped = false});
    }

    private void End ()
    {
        var source = Source!;
        var over = Over;
        if (over is {IsDeleted: false}) over.SetAttribute ("drop-hover", null);
        Over = null;
        foreach (var t in _active) if (!t.IsDeleted) t.SetAttribute ("drop-active", null);
        _active.Clear ();
        if (!source.IsDeleted)
        {
            source.SetAttribute ("dragging", null);
            if (source.DragGhost) {source.TopLayer = _wasTopLayer; source.TopLayerKeepsTransform = false; source.TopLayerTranslate = Vector2.Zero;}
        }
        // The exclusion is cleared only if it still points at this source, leaving any other
        // panel's exclusion untouched.
        if (_sourceRoot != null && ReferenceEquals (_sourceRoot.HitTestExclude, source)) _sourceRoot.HitTestExclude = null;
        Source = null;
        _sourceRoot = null;
        _last = new Vector2 (-1, -1);
    }
}
