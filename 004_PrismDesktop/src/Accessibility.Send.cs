using Prism.Desktop.Native;
using Prism.Diagnostics;

namespace Prism.Desktop;

internal sealed partial class Accessibility
{
    /// <summary>
    /// Walks one window's panels into nodes and hands the changed ones to the native side, with the
    /// window itself as the root node; a full update resends every node.
    /// </summary>
    unsafe void Send(AppWindow window, Tree tree, bool full)
    {
        _tree = tree;
        _full = full;
        _count = 0;
        _children.Clear();
        _strings.Clear();
        _lengths.Clear();
        _words.Clear();
        _positions.Clear();
        _widths.Clear();
        _pendingSet = default;
        tree.Building.Clear();
        tree.BuildingRuns.Clear();

        var top = Rent();
        foreach (var child in window.Root.Children) Visit(child, top);
        Emit(RootId, Role.Window, window.Title, null, null, null, 0, 0, window.Root.Box.Rect, default, 0, top, default);
        Return(top);

        // What was built becomes what the window shows; the old maps are reused for the next walk.
        (tree.Panels, tree.Building) = (tree.Building, tree.Panels);
        (tree.Runs, tree.BuildingRuns) = (tree.BuildingRuns, tree.Runs);
        // Nodes that left the tree are forgotten, so one coming back is sent again.
        foreach (ulong gone in tree.Sent.Keys.Where(id => id != RootId && !tree.Panels.ContainsKey(id) && !tree.Runs.ContainsKey(id)).ToList())
            tree.Sent.Remove(gone);

        ulong focus = RootId;
        if (window.Root.FocusedPanel is { } focused && s_ids.TryGetValue(focused, out var box) && tree.Panels.ContainsKey(box.Value))
            focus = box.Value;
        tree.Focus = focus;

        var children = _children.ToArray();
        var strings = _strings.ToArray();
        var lengths = _lengths.ToArray();
        var words = _words.ToArray();
        var positions = _positions.ToArray();
        var widths = _widths.ToArray();
        fixed (AccessNode* nodes = _nodes)
        fixed (ulong* childIds = children)
        fixed (byte* text = strings)
        fixed (byte* lengthBytes = lengths)
        fixed (byte* wordStarts = words)
        fixed (float* positionValues = positions)
        fixed (float* widthValues = widths)
        {
            var arrays = new AccessArrays
            {
                Lengths = lengthBytes, LengthCount = lengths.Length,
                Words = wordStarts, WordCount = words.Length,
                Positions = positionValues, Widths = widthValues, PositionCount = positions.Length,
            };
            PrismNative.AccessUpdate(window.Id, nodes, _count, childIds, text, &arrays, focus, full ? 1 : 0);
        }
        if (s_log) Log.Msg($"access: window {window.Id}: {_count} nodes sent{(full ? " (full)" : "")}, focus {focus}\n");
    }
}
