/*
 * Builds the inspector window's markup by hand on a render tree. Each render starts with Rows,
 * which takes a fresh snapshot of every inspected window and flattens it into title rows and
 * visible panel rows, using `_expanded`, `_seen` and `_lastSelected` to remember what is open
 * between renders. The details side shows the selected panel through `Tools.Describe`. Edits go
 * through `Tools.SetClass` and `Tools.SetStyle`, whose error text is passed to Report; a success
 * bumps `_added`, which keys the "add" entries so they come back empty. Select and Toggle share
 * `_toggled`, because the twisty's click also reaches its row.
 */
namespace Prism.Desktop;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Prism.UI;

/// <summary>
/// The inspector window's content: a tree on the left, the selected panel's box
/// model and computed styles on the right, and three buttons across the top.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public class DevToolsWindow : PanelComponent
{
    /// <summary>
    /// Panels whose children are listed in the tree, kept across renders by panel instance. Entries
    /// come from Toggle, from the first-sight rule in Rows, and from the ancestors of a new
    /// selection.
    /// </summary>
    private readonly HashSet<Panel> _expanded = [];
    /// <summary>
    /// Panels that have already had their one chance to be auto-opened. Without this set, a shallow
    /// panel the user collapsed would be reopened on the next render.
    /// </summary>
    private readonly HashSet<Panel> _seen = [];
    /// <summary>
    /// Message from the last refused write, shown under the class chips; null shows nothing.
    /// </summary>
    private string? _error;
    /// <summary>
    /// Total snapshot entries across all inspected windows, recomputed by each Rows call and shown
    /// in the toolbar.
    /// </summary>
    private int _count;
    /// <summary>
    /// Selection as of the last Rows call. Ancestors are opened only when the selection changes, so
    /// the user can still collapse an ancestor of the current selection.
    /// </summary>
    private Panel? _lastSelected;
    /// <summary>
    /// Set by Toggle and consumed by the next Select, so a twisty click only opens or closes.
    /// </summary>
    private bool _toggled;
    /// <summary>
    /// Used as the key of every "add" text entry. Changing the key makes the renderer drop the old
    /// element and build a new one, which clears whatever was typed.
    /// </summary>
    private int _added;
    private string _filter = "";
    /// <summary>
    /// Read on every access, so the window always talks to whatever `DevTools.Current` is at that
    /// moment.
    /// </summary>
    private DevTools Tools => DevTools.Current;
    private bool Live { get => Tools.Live; set => Tools.Live = value;  }
    /// <summary>
    /// Re-render whenever DevTools reports a change, such as a new selection or a pick.
    /// </summary>
    protected override void OnInitialized() => Tools.Changed += StateHasChanged;

    /// <summary>
    /// A title row has Window set and a default Node. A panel row has a null Window, and
    /// HasChildren is worked out once while the rows are built.
    /// </summary>
    private readonly record struct Row(AppWindow? Window, UiPanelNode Node, bool HasChildren);

    /// <summary>
    /// The tree, one line per panel under a title line for each window. A panel is
    /// opened the first time it is seen down to a depth of three, and the ancestors
    /// of a new selection are opened.
    /// </summary>
    private List<Row> Rows()
    {
        Panel? selected = Tools.Selected;
        // Walk up from the selected panel's parent to the root and open each one. The selected
        // panel itself is not opened.
        if (selected is not null && selected != _lastSelected)
            for (Panel? ancestor = selected.Parent; ancestor is not null; ancestor = ancestor.Parent)
                _expanded.Add(ancestor);
        // Recorded even when nothing is selected, so selecting the same panel again later still
        // counts as a change.
        _lastSelected = Tools.Selected;

        List<Row> rows = [];
        List<UiPanelNode> nodes = [];
        _count = 0;
        foreach (AppWindow window in Tools.Inspected)
        {
            // One list is reused for every window, so it must be emptied before each snapshot.
            nodes.Clear();
            // The loop below relies on this list putting each panel's descendants directly after
            // it. Each entry's Parent holds the index of its parent's entry.
            UiInspector.Snapshot(window.Root, nodes, maxPanels: 50_000);
            _count += nodes.Count;
            // Window title row; it has no panel, so Node stays default.
            rows.Add(new(window, default, false));
            // Depth of the collapsed panel whose descendants are being skipped; int.MaxValue means
            // nothing is being skipped.
            int hidden = int.MaxValue;
            for (int i = 0; i < nodes.Count; i++)
            {
                UiPanelNode node = nodes[i];
                // Depths 0, 1 and 2 open on first sight. This runs before the skip test, so panels
                // inside a collapsed subtree are marked too, and they show open once their parent
                // is opened.
                if (_seen.Add(node.Panel) && node.Depth < 3)
                    _expanded.Add(node.Panel);
                // Anything deeper than the collapsed panel belongs to it. Example: a collapsed
                // panel at depth 2 sets hidden to 2. The following entries at depths 3 and 4 are
                // skipped, and the next entry at depth 2 or less shows again.
                if (node.Depth > hidden)
                    continue;
                // This entry is a sibling of the collapsed panel or sits above it, so the skipping
                // ends.
                hidden = int.MaxValue;
                // A panel's first child comes right after it, so the panel has children exactly
                // when the next entry names this index as its parent. The last entry never has
                // children.
                bool hasChildren = i + 1 < nodes.Count && nodes[i + 1].Parent == i;
                rows.Add(new(null, node, hasChildren));
                // Only a collapsed panel that has children starts a skip; a leaf never hides the
                // entries after it.
                if (hasChildren && !_expanded.Contains(node.Panel))
                    hidden = node.Depth;
            }
        }
        return rows;
    }

    /// <summary>
    /// Popups are named after the window that owns them. With no parent, the title is just "popup
    /// of ", because concatenating a null string adds nothing.
    /// </summary>
    private static string WindowTitle(AppWindow w) =>
        w.Popup is null ? w.Title : "popup of " + w.Parent?.Title;

    // The twisty sits inside its row, so a click on it reaches the row as well
    // and must not select it.
    private void Select(Panel panel)
    {
        // If the twisty set the flag during this click, skip the selection. Clear the flag either
        // way, so the next plain row click selects.
        if (!_toggled)
            Tools.Select(panel);
        _toggled = false;
    }
    private void Toggle(Panel panel)
    {
        _toggled = true;
        // Remove returns false when the panel was closed, so it is added instead; one call flips
        // the state.
        if (!_expanded.Remove(panel))
            _expanded.Add(panel);
    }
    // Leaving a row goes back to highlighting the selection; while picking, the highlight is the pick's.
    private void Hover(Panel? panel) { if (!Tools.Picking) Tools.Highlight(panel ?? Tools.Selected); }

    /// <summary>
    /// Example: a 50-character text shows its first 40 characters followed by "…"; 40 or fewer show
    /// whole.
    /// </summary>
    private static string Short(string text) => text.Length <= 40 ? text : text[..40] + "…";
    /// <summary>
    /// A zero edge shows a dash rather than a formatted zero, so the box model stays easy to scan.
    /// </summary>
    private static string Edge(PanelDescription d, float pixels) => pixels == 0 ? "–" : d.Px(pixels);
    /// <summary>
    /// Rect[2] and Rect[3] are the width and height. Edge arrays go top, right, bottom, left, the
    /// order the box model below places them in. Example: width 100 with borders of 1 and padding
    /// of 8 on both sides gives 100 − 1 − 1 − 8 − 8 = 82.
    /// </summary>
    private static string ContentSize(PanelDescription d)
    {
        float width = d.Rect[2] - d.Border[1] - d.Border[3] - d.Padding[1] - d.Padding[3];
        float height = d.Rect[3] - d.Border[0] - d.Border[2] - d.Padding[0] - d.Padding[2];
        return d.Px(width) + " × " + d.Px(height);
    }
    /// <summary>Where a rule is: the file and line it comes from, or nothing.</summary>
    private static string SourceOf(PanelDescription.Rule rule) =>
        rule.File.Length == 0 ? "" : $"{Path.GetFileName(rule.File)}:{rule.Line}";

    // A write that is refused says why, and the next one that succeeds takes it away.
    private void Report(string? error) { _error = error; if (error is null) _added++; }
    /// <summary>
    /// Adds with true; the chips remove with false.
    /// </summary>
    private void AddClass(Panel panel, ChangeEventArgs e)
    {
        // Surrounding spaces and leading dots are stripped, so ".card" and "card" both add "card".
        string name = ((e.Value as string) ?? "").Trim().TrimStart('.');
        // Empty input writes nothing and leaves any earlier error in place.
        if (name.Length > 0) Report(Tools.SetClass(panel, name, true));
    }
    /// <summary>An existing declaration; an empty value removes it.</summary>
    private void SetStyle(Panel panel, uint rule, string property, ChangeEventArgs e)
    {
        // Whitespace-only input counts as empty, so it removes the declaration.
        string value = ((e.Value as string) ?? "").Trim();
        Report(value.Length == 0 ? Tools.SetStyle(panel, rule, property, null) : Tools.SetStyle(panel, rule, property, value));
    }
    /// <summary>A new declaration, given as it would sit in a stylesheet.</summary>
    private void AddStyle(Panel panel, uint rule, ChangeEventArgs e)
    {
        // TrimEnd removes every trailing semicolon, so "color: red;" becomes "color: red".
        string text = (((e.Value as string) ?? "").Trim()).TrimEnd(';');
        int colon = text.IndexOf(':');
        // No colon (-1) or a colon at the start (": red") has no property name. Empty input goes
        // through Report with null, which clears the error and bumps `_added`, so the entry is
        // reset.
        if (colon <= 0)
        {
            Report(text.Length > 0 ? "write it as property: value" : null);
            return;
        }
        // Splits at the first colon only, so "background: url(a:b)" keeps "url(a:b)" whole as the
        // value.
        Report(Tools.SetStyle(panel, rule, text[..colon].Trim(), text[(colon + 1)..].Trim()));
    }

    /// <summary>
    /// Every sequence number is a fixed literal tied to its place in this method, which the
    /// renderer's diff matches on. Rows runs first so `_count` is current before the toolbar reads
    /// it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        List<Row> rows = Rows();
        builder.OpenElement(0, "root");
        builder.AddAttribute(1, "class", "devtools");

        // Toolbar.
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "toolbar");
        builder.OpenElement(4, "button");
        // The "on" class marks a tool that is active.
        builder.AddAttribute(5, "class", "tool " + (Tools.Picking ? "on" : ""));
        // Turns picking on or off in the inspected windows.
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Tools.SetPicking(!Tools.Picking)));
        builder.AddContent(7, "Pick");
        builder.CloseElement();
        builder.AddMarkupContent(8, "\n        ");
        builder.OpenElement(9, "button");
        builder.AddAttribute(10, "class", "tool " + (Live ? "on" : ""));
        // Writes through to Tools.Live.
        builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Live = !Live));
        builder.AddContent(12, "Live");
        builder.CloseElement();
        builder.AddMarkupContent(13, "\n        ");
        builder.OpenElement(14, "button");
        builder.AddAttribute(15, "class", "tool");
        // Just re-renders; Rows then takes fresh snapshots, which picks up changes that raised no
        // event.
        builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, StateHasChanged));
        builder.AddContent(17, "Refresh");
        builder.CloseElement();
        builder.AddMarkupContent(18, "\n        <div class=\"grow\"></div>\n        ");
        builder.OpenElement(19, "label");
        builder.AddAttribute(20, "class", "muted");
        // Set by the Rows call at the top of this render.
        builder.AddContent(21, _count);
        builder.AddMarkupContent(22, " panels · F12 closes");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(23, "\n\n    ");

        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "split");

        // Tree.
        builder.OpenElement(26, "scrollpanel");
        builder.AddAttribute(27, "class", "tree");
        foreach (Row row in rows)
        {
            // A title row has no panel to select or expand.
            if (row.Window is { } window)
            {
                builder.OpenElement(28, "label");
                builder.AddAttribute(29, "class", "window-title");
                // Keyed by window, so title rows keep their identity when windows are added or
                // removed.
                builder.SetKey(window);
                builder.AddContent(30, WindowTitle(window));
                builder.CloseElement();
                continue;
            }

            UiPanelNode node = row.Node;
            Panel panel = node.Panel;
            builder.OpenElement(31, "div");
            // "hidden" greys out panels the snapshot reports as not visible.
            builder.AddAttribute(32, "class", "row " + (panel == Tools.Selected ? "selected" : "") + " " + (node.Visible ? "" : "hidden"));
            // Each level indents 14px past an 8px base: depth 2 gives 36px.
            builder.AddAttribute(33, "style", "padding-left: " + (8 + node.Depth * 14) + "px;");
            // The lambdas capture `panel`, which is declared inside the loop, so each row acts on
            // its own panel.
            builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Select(panel)));
            builder.AddAttribute(35, "onmouseenter", EventCallback.Factory.Create<MouseEventArgs>(this, () => Hover(panel)));
            builder.AddAttribute(36, "onmouseleave", EventCallback.Factory.Create<MouseEventArgs>(this, () => Hover(null)));
            // Keyed by panel, so rows keep their elements when panels above them appear or
            // disappear.
            builder.SetKey(panel);
            builder.OpenElement(37, "label");
            builder.AddAttribute(38, "class", "twisty");
            // The row's own click handler reacts to this same click, which is why this one sets
            // `_toggled`.
            builder.AddAttribute(39, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Toggle(panel)));
            // "−" for open, "+" for closed, and nothing for leaves.
            builder.AddContent(40, row.HasChildren ? _expanded.Contains(panel) ? "−" : "+" : "");
            builder.CloseElement();
            builder.AddMarkupContent(41, "\n                    ");
            builder.OpenElement(42, "label");
            builder.AddAttribute(43, "class", "tag");
            builder.AddContent(44, node.ElementName);
            builder.CloseElement();
            if (!string.IsNullOrEmpty(node.Id))
            {
                builder.OpenElement(45, "label");
                builder.AddAttribute(46, "class", "id");
                builder.AddContent(47, "#");
                builder.AddContent(48, node.Id);
                builder.CloseElement();
            }
            if (node.Classes.Length > 0)
            {
                builder.OpenElement(49, "label");
                builder.AddAttribute(50, "class", "classes");
                builder.AddContent(51, ".");
                // Space-separated classes are written as a selector: "card wide" shows as
                // ".card.wide".
                builder.AddContent(52, node.Classes.Replace(" ", "."));
                builder.CloseElement();
            }
            if (!string.IsNullOrEmpty(node.Text))
            {
                builder.OpenElement(53, "label");
                builder.AddAttribute(54, "class", "text");
                builder.AddContent(55, "\"");
                // Long text is cut so the tree row stays one line.
                builder.AddContent(56, Short(node.Text));
                builder.AddContent(57, "\"");
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(58, "\n\n        ");

        // Details of the selected panel.
        builder.OpenElement(59, "scrollpanel");
        builder.AddAttribute(60, "class", "details");
        // Details need a selection that still exists and that Describe returns something for;
        // otherwise the hint below shows.
        if (Tools.Selected is { IsDeleted: false } selected && Tools.Describe(selected) is { } d)
        {
            builder.OpenElement(61, "label");
            builder.AddAttribute(62, "class", "selector");
            builder.AddContent(63, d.Selector);
            builder.CloseElement();
            builder.AddMarkupContent(64, "\n                ");
            builder.OpenElement(65, "label");
            builder.AddAttribute(66, "class", "muted");
            builder.AddContent(67, d.Type);
            builder.AddMarkupContent(68, " · ");
            // The same width and height that ContentSize starts from.
            builder.AddContent(69, d.Px(d.Rect[2]));
            builder.AddMarkupContent(70, " × ");
            builder.AddContent(71, d.Px(d.Rect[3]));
            builder.AddContent(72, " ");
            builder.AddContent(73, d.Visible ? "" : "· hidden");
            builder.AddContent(74, " ");
            // Space-separated states each get a colon: "hover active" becomes ":hover :active".
            builder.AddContent(75, d.Pseudo.Length > 0 ? ":" + d.Pseudo.Replace(" ", " :") : "");
            builder.CloseElement();

            // Box model: margin around border around padding around content.
            builder.OpenElement(76, "div");
            // The three boxes nest inside each other. Each box has its top edge, then a middle row
            // holding the left edge, the inner box and the right edge, then its bottom edge.
            builder.AddAttribute(77, "class", "box margin");
            builder.AddMarkupContent(78, "<label class=\"edge-name\">margin</label>\n                    ");
            // Index 0 is the top edge.
            Label(79, "edge top", Edge(d, d.Margin[0]));
            builder.AddMarkupContent(82, "\n                    ");
            builder.OpenElement(83, "div");
            builder.AddAttribute(84, "class", "mid");
            // Index 3 is the left edge, placed before the inner box.
            Label(85, "edge", Edge(d, d.Margin[3]));
            builder.AddMarkupContent(88, "\n                        ");
            builder.OpenElement(89, "div");
            builder.AddAttribute(90, "class", "box border");
            builder.AddMarkupContent(91, "<label class=\"edge-name\">border</label>\n                            ");
            Label(92, "edge top", Edge(d, d.Border[0]));
            builder.AddMarkupContent(95, "\n                            ");
            builder.OpenElement(96, "div");
            builder.AddAttribute(97, "class", "mid");
            Label(98, "edge", Edge(d, d.Border[3]));
            builder.AddMarkupContent(101, "\n                                ");
            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "box padding");
            builder.AddMarkupContent(104, "<label class=\"edge-name\">padding</label>\n                                    ");
            Label(105, "edge top", Edge(d, d.Padding[0]));
            builder.AddMarkupContent(108, "\n                                    ");
            builder.OpenElement(109, "div");
            builder.AddAttribute(110, "class", "mid");
            Label(111, "edge", Edge(d, d.Padding[3]));
            builder.AddMarkupContent(114, "\n                                        ");
            // The innermost cell shows the content size worked out by ContentSize.
            Label(115, "box content", ContentSize(d));
            builder.AddMarkupContent(118, "\n                                        ");
            Label(119, "edge", Edge(d, d.Padding[1]));
            builder.CloseElement();
            builder.AddMarkupContent(122, "\n                                    ");
            Label(123, "edge", Edge(d, d.Padding[2]));
            builder.CloseElement();
            builder.AddMarkupContent(126, "\n                                ");
            Label(127, "edge", Edge(d, d.Border[1]));
            builder.CloseElement();
            builder.AddMarkupContent(130, "\n                            ");
            Label(131, "edge", Edge(d, d.Border[2]));
            builder.CloseElement();
            builder.AddMarkupContent(134, "\n                        ");
            // Index 1 is the right edge, placed after the inner box.
            Label(135, "edge", Edge(d, d.Margin[1]));
            builder.CloseElement();
            builder.AddMarkupContent(138, "\n                    ");
            // Index 2 is the bottom edge, after the middle row.
            Label(139, "edge", Edge(d, d.Margin[2]));
            builder.CloseElement();

            // Classes.
            builder.AddMarkupContent(142, "<label class=\"heading\">Classes</label>\n                ");
            builder.OpenElement(143, "div");
            builder.AddAttribute(144, "class", "chips");
            // Empty entries are dropped, so doubled spaces don't make empty chips.
            foreach (string className in d.Classes.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                builder.OpenElement(145, "button");
                builder.AddAttribute(146, "class", "chip");
                // className is declared inside the loop, so each chip's torvalio captures its own
                // class name.
                builder.AddAttribute(147, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Report(Tools.SetClass(selected, className, false))));
                builder.AddContent(148, ".");
                builder.AddContent(149, className);
                builder.AddMarkupContent(150, " ×");
                builder.CloseElement();
            }
            builder.OpenElement(151, "textentry");
            builder.AddAttribute(152, "class", "add");
            builder.AddAttribute(153, "placeholder", "add class");
            // The lambda captures `selected` from the pattern above, the panel these details were
            // drawn for.
            builder.AddAttribute(154, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => AddClass(selected, e)));
            // Keys only need to differ among siblings, so each "add" entry can share `_added`,
            // since each one sits in a different parent.
            builder.SetKey(_added);
            builder.CloseElement();
            builder.CloseElement();
            // A refused write shows its reason only while some panel's details are on screen.
            if (_error is not null)
                Label(155, "error", _error);

            // Inline styles.
            builder.AddMarkupContent(158, "<label class=\"heading\">Styles</label>\n                ");
            builder.OpenElement(159, "div");
            builder.AddAttribute(160, "class", "rule");
            builder.AddMarkupContent(161, "<label class=\"rule-selector\">element.style</label>");
            // Inline declarations are written with rule 0; matching rules pass their own handle.
            foreach ((string name, string value) in d.Inline)
            {
                builder.OpenElement(162, "div");
                builder.AddAttribute(163, "class", "decl");
                builder.OpenElement(164, "label");
                builder.AddAttribute(165, "class", "prop");
                builder.AddContent(166, name);
                builder.AddContent(167, ":");
                builder.CloseElement();
                builder.AddMarkupContent(168, "\n                            ");
                builder.OpenElement(169, "textentry");
                builder.AddAttribute(170, "class", "value");
                builder.AddAttribute(171, "value", value);
                // Editing a value to empty removes the declaration; see SetStyle.
                builder.AddAttribute(172, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetStyle(selected, 0, name, e)));
                builder.CloseElement();
                builder.AddMarkupContent(173, "\n                            ");
                builder.OpenElement(174, "button");
                builder.AddAttribute(175, "class", "x");
                // The × passes null directly, which removes the declaration.
                builder.AddAttribute(176, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Report(Tools.SetStyle(selected, 0, name, null))));
                builder.AddMarkupContent(177, "×");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.OpenElement(178, "textentry");
            builder.AddAttribute(179, "class", "add");
            builder.AddAttribute(180, "placeholder", "property: value");
            builder.AddAttribute(181, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => AddStyle(selected, 0, e)));
            builder.SetKey(_added);
            builder.CloseElement();
            builder.CloseElement();

            // Matching rules.
            foreach (PanelDescription.Rule rule in d.Rules)
            {
                builder.OpenElement(182, "div");
                builder.AddAttribute(183, "class", "rule");
                // Keyed by rule handle, so each rule's entries keep their own element when rules
                // come and go.
                builder.SetKey(rule.Handle);
                builder.OpenElement(184, "div");
                builder.AddAttribute(185, "class", "rule-head");
                builder.OpenElement(186, "label");
                builder.AddAttribute(187, "class", "rule-selector");
                builder.AddContent(188, rule.Selector);
                builder.CloseElement();
                builder.AddMarkupContent(189, "\n                            <div class=\"grow\"></div>\n                            ");
                Label(190, "source", SourceOf(rule));
                builder.CloseElement();
                // Shown only for rules that sit inside a media query.
                if (rule.Media != null)
                {
                    builder.OpenElement(193, "label");
                    builder.AddAttribute(194, "class", "muted");
                    builder.AddContent(195, "@media ");
                    builder.AddContent(196, rule.Media);
                    builder.CloseElement();
                }
                foreach ((string name, string value) in rule.Declarations)
                {
                    builder.OpenElement(197, "div");
                    builder.AddAttribute(198, "class", "decl");
                    builder.OpenElement(199, "label");
                    builder.AddAttribute(200, "class", "prop");
                    builder.AddContent(201, name);
                    builder.AddContent(202, ":");
                    builder.CloseElement();
                    builder.AddMarkupContent(203, "\n                                ");
                    builder.OpenElement(204, "textentry");
                    builder.AddAttribute(205, "class", "value");
                    builder.AddAttribute(206, "value", value);
                    // `rule` and `name` come from foreach variables, which are new on each pass,
                    // so each handler edits its own declaration.
                    builder.AddAttribute(207, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetStyle(selected, rule.Handle, name, e)));
                    builder.CloseElement();
                    builder.AddMarkupContent(208, "\n                                ");
                    builder.OpenElement(209, "button");
                    builder.AddAttribute(210, "class", "x");
                    // Removal uses the same path as an empty edit, with the rule's handle.
                    builder.AddAttribute(211, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Report(Tools.SetStyle(selected, rule.Handle, name, null))));
                    builder.AddMarkupContent(212, "×");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.OpenElement(213, "textentry");
                builder.AddAttribute(214, "class", "add");
                builder.AddAttribute(215, "placeholder", "property: value");
                builder.AddAttribute(216, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => AddStyle(selected, rule.Handle, e)));
                // After a successful write this entry is rebuilt empty, like the other "add"
                // entries.
                builder.SetKey(_added);
                builder.CloseElement();
                builder.CloseElement();
            }

            // Computed values.
            builder.OpenElement(217, "div");
            builder.AddAttribute(218, "class", "heading-row");
            builder.AddMarkupContent(219, "<label class=\"heading\">Computed</label>\n                    ");
            builder.OpenElement(220, "textentry");
            builder.AddAttribute(221, "class", "filter");
            builder.AddAttribute(222, "placeholder", "filter");
            builder.AddAttribute(223, "value", BindConverter.FormatValue(_filter));
            // The filter changes on every keystroke instead of waiting for the entry to lose
            // focus.
            builder.AddAttribute(224, "oninput", EventCallback.Factory.CreateBinder(this, value => _filter = value!, _filter));
            // Tells the renderer that this event updates "value", so an input in progress is not
            // overwritten by the render it triggers.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            // Case-insensitive substring match on the property name; an empty filter shows all of
            // them. Example: "COL" matches both "color" and "background-color".
            foreach ((string name, string value, bool inherited) in d.Computed.Where(c => _filter.Length == 0 || c.Item1.Contains(_filter, StringComparison.OrdinalIgnoreCase)))
            {
                builder.OpenElement(225, "div");
                // Inherited values get their own class so they can be styled apart from values set
                // on the panel itself.
                builder.AddAttribute(226, "class", "computed " + (inherited ? "inherited" : ""));
                builder.OpenElement(227, "label");
                builder.AddAttribute(228, "class", "prop");
                builder.AddContent(229, name);
                builder.CloseElement();
                builder.AddMarkupContent(230, "\n                        ");
                builder.OpenElement(231, "label");
                builder.AddAttribute(232, "class", "value");
                builder.AddContent(233, value);
                builder.CloseElement();
                builder.CloseElement();
            }

            // Custom properties.
            if (d.Vars.Count > 0)
            {
                builder.AddMarkupContent(234, "<label class=\"heading\">Custom properties</label>");
                foreach ((string name, string value) in d.Vars)
                {
                    builder.OpenElement(235, "div");
                    builder.AddAttribute(236, "class", "computed");
                    builder.OpenElement(237, "label");
                    builder.AddAttribute(238, "class", "prop");
                    builder.AddContent(239, name);
                    builder.CloseElement();
                    builder.AddMarkupContent(240, "\n                            ");
                    builder.OpenElement(241, "label");
                    builder.AddAttribute(242, "class", "value");
                    builder.AddContent(243, value);
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
        }
        else
        {
            // Shown when nothing is selected, the selection was deleted, or Describe returned
            // nothing.
            builder.AddMarkupContent(244, "<label class=\"muted hint\">Select a panel in the tree, or Pick one in a window.</label>");
        }
        // Closes the details panel, the split and the root, in that order.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // A label with a class and text, taking three sequence numbers from the one given.
        void Label(int sequence, string cssClass, string? text)
        {
            // Callers must leave the next two numbers unused: Label(190) takes 190 to 192, so the
            // element after it starts at 193.
            builder.OpenElement(sequence, "label");
            builder.AddAttribute(sequence + 1, "class", cssClass);
            builder.AddContent(sequence + 2, text);
            builder.CloseElement();
        }
    }
}
