// The WPF app's own library: an object's outline (its page layout and actions, with what
// its page extensions add), the page layout drawn from it, and the layout as text. Here beside the
// app because the outline is read from the language model's objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Syntax;

namespace Vallavan.Services.WorkspaceQuery
{
    /// <summary>What a node of an outline stands for.</summary>
    public enum OutlineNodeKind
    {
        /// <summary>
        /// The root of an outline's layout tree: build makes it with the name "layout" and no
        /// properties, and computeFromOutline reads the first root of this kind. Area down to
        /// UserControl are kinds of nodes under it.
        /// </summary>
        Layout,
        Area,
        Group,
        Field,
        Part,
        Label,
        UserControl,
        /// <summary>
        /// The root of the actions tree, built after the layout root. ActionArea down to Separator
        /// are kinds of nodes under it.
        /// </summary>
        Actions,
        ActionArea,
        ActionGroup,
        Action,
        /// <summary>
        /// A divider between actions. PageLayoutQuery.action drops it from the children of action
        /// groups, so it never reaches the drawn layout.
        /// </summary>
        Separator,
    }

    /// <summary>
    /// One node of an object's outline: what it is, its name and properties, the source of a
    /// field (its expression as written) or the page of a part, the kind of a group, the object that
    /// declares it and the page extension that added it, and its children.
    /// </summary>
    [Serializable]
    public sealed record OutlineTree(
        OutlineNodeKind Kind,
        string Name,
        Property Properties,
        FSharpOption<string> Source,
        FSharpOption<string> GroupKind,
        int ObjectSymbol,
        FSharpOption<string> Extension,
        FSharpList<OutlineTree> Children)
    {
        /// <summary>The table field a page field shows, when the page's source table has it.</summary>
        public FSharpOption<OutlineTableField> TableField { get; init; }

        /// <summary>A property's value as written, when the node has it.</summary>
        public FSharpOption<string> Property(string name)
        {
            // Properties can be null here, and TryFind gives null when the name is missing, so
            // either case returns None. Otherwise the value comes back as written (ValueText), not
            // parsed.
            var found = this.Properties?.TryFind(name);
            return found is null ? null : FSharpOption<string>.Some(found.Value.ValueText);
        }

        /// <summary>
        /// Falls back to the node's name when it has no Caption property. A field named Amount with
        /// no Caption shows as Amount. PageLayoutQuery.item reads the Caption property directly, so
        /// that there a missing caption stays None.
        /// </summary>
        public string Caption => this.Property("Caption") is { } caption ? caption.Value : this.Name;
    }

    /// <summary>What a page field shows of its table field: its type, class, formula, and whether it validates.</summary>
    [Serializable]
    public sealed record OutlineTableField(string DataType, FieldClass FieldClass, FSharpOption<string> CalcFormula, bool HasValidate);

    /// <summary>Which object's outline to build: with what its page extensions add (IncludeExtensions), and with the source of its fields read from its file (ReadSources).</summary>
    [Serializable]
    public sealed record OutlineQueryOptions(WorkspaceSymbolIndex Symbols, int Symbol, bool IncludeExtensions, bool ReadSources, CancellationToken CancellationToken);

    /// <summary>An object's outline: its layout and its actions, each one tree.</summary>
    [Serializable]
    public sealed record OutlineQueryResult(int Symbol, FSharpList<OutlineTree> Trees);

    /// <summary>Building an object's outline.</summary>
    public static class OutlineQuery
    {
        /// <summary>
        /// Runs build on the thread pool. The token only stops a task that has not started yet;
        /// after that, build checks it once per page extension and nowhere else.
        /// </summary>
        public static Task<OutlineQueryResult> run(OutlineQueryOptions options) =>
            Task.Run(() => build(options), options.CancellationToken);

        internal static OutlineQueryResult build(OutlineQueryOptions options)
        {
            // The root's ObjectSymbol is the queried object, and every node built from the
            // object's own layout and actions gets the same symbol.
            var symbols = options.Symbols;
            var node = symbols.Object(options.Symbol);
            // Without ReadSources the reader is null, so fields get no Source. withTableFields
            // needs a Source to find a table field, so those fields also get no TableField.
            var source = options.ReadSources ? new SourceReader() : null;
            var trees = new List<OutlineTree>();
            // The layout tree is added before the actions tree. When both exist, trees[0] is the
            // layout, which the extension step below depends on.
            if (node.Object.Layout is { } layout)
                trees.Add(new OutlineTree(OutlineNodeKind.Layout, "layout", Property.NoProperties, null, null, options.Symbol, null,
                    ListModule.OfSeq(areas(layout.Value.Item1, options.Symbol, null, source, node))));
            // Actions take no extension name and no source reader, so action nodes never carry
            // text read from a file.
            if (node.Object.Actions is { } actions)
                trees.Add(new OutlineTree(OutlineNodeKind.Actions, "actions", Property.NoProperties, null, null, options.Symbol, null,
                    ListModule.OfSeq(actionAreas(actions.Value.Item1, options.Symbol))));
            // The Kind check is needed because an object with actions but no layout has its
            // actions tree at trees[0]. Extensions are only merged into a layout.
            if (options.IncludeExtensions && trees.Count > 0 && trees[0].Kind == OutlineNodeKind.Layout)
            {
                var layoutTree = trees[0];
                // Extensions are applied in case-insensitive name order, each one onto the result
                // of the ones before it. An anchor added by one extension can therefore be used by
                // an extension whose name sorts later, but not by one that sorts earlier.
                foreach (var extension in symbols.Extensions(options.Symbol).OrderBy(s => symbols.Name(s), StringComparer.OrdinalIgnoreCase))
                {
                    // Cancellation is checked once per extension. A cancelled query throws
                    // OperationCanceledException out of build, and through the task from run.
                    options.CancellationToken.ThrowIfCancellationRequested();
                    var extensionNode = symbols.Object(extension);
                    // Only extensions that have a layout section change the tree. Their controls
                    // are built with the extension's own symbol and name (see applyChanges).
                    if (extensionNode.Object.ExtensionLayout is { } changes)
                        layoutTree = applyChanges(layoutTree, changes.Value.Item1, extension, extensionNode.Name, source, extensionNode);
                }
                // The merged tree replaces the original layout in place, so the actions tree stays
                // at its index.
                trees[0] = layoutTree;
            }
            // Table fields are looked up after extensions are merged, so fields added by an
            // extension are also matched against the page's source table.
            var table = sourceTable(symbols, node);
            if (table is not null)
            {
                // Every tree is rebuilt, the actions tree included. Action nodes are never Field
                // nodes, so they only get their children copied.
                for (var i = 0; i < trees.Count; i++)
                    trees[i] = withTableFields(trees[i], table);
            }
            return new OutlineQueryResult(options.Symbol, ListModule.OfSeq(trees));
        }

        /// <summary>The field a source expression names: its last member (Rec."No." gives No.).</summary>
        public static string fieldNameOf(string source)
        {
            // Two cases. When the text ends in a quote, the name is the text between that quote
            // and the quote before it: Rec."No." gives No., because a quoted name can hold dots.
            // Otherwise the name is the last part after splitting on dots: Rec.Amount gives
            // Amount, and a bare Amount stays Amount.
            var text = source.Trim();
            if (text.EndsWith('"'))
            {
                // The search starts one character before the closing quote, so it finds the
                // opening quote of the last quoted name.
                var open = text.LastIndexOf('"', text.Length - 2);
                // With no opening quote, the quotes at both ends are trimmed off.
                return open < 0 ? text.Trim('"') : text.Substring(open + 1, text.Length - open - 2);
            }
            return text.Split('.').Last().Trim();
        }

        /// <summary>The page's source table, when the index has it.</summary>
        internal static ObjectSymbolIndexNode sourceTable(WorkspaceSymbolIndex symbols, ObjectSymbolIndexNode page)
        {
            // A page with no SourceTable property, or one whose value is not an object reference,
            // has no table.
            if (page.Object.Properties.TryFind("SourceTable") is not { } property || property.Value is not Property.ObjectReferenceProperty reference)
                return null;
            // The reference can match more than one symbol; the first is used. -1 stands for no
            // match, because symbols are ints.
            var found = symbols.Lookup(reference.Item2).FirstOrDefault(-1);
            return found < 0 ? null : symbols.Object(found);
        }

        /// <summary>
        /// Rebuilds the whole tree depth-first. Only field nodes with a Source get a TableField;
        /// every other node keeps its values and gets rebuilt children.
        /// </summary>
        internal static OutlineTree withTableFields(OutlineTree tree, ObjectSymbolIndexNode table)
        {
            var children = ListModule.OfSeq(tree.Children.Select(child => withTableFields(child, table)));
            if (tree.Kind != OutlineNodeKind.Field || tree.Source is null)
                return tree with { Children = children };
            var name = fieldNameOf(tree.Source.Value);
            // The name is matched case-insensitively against the table's fields, and the first
            // match wins. A page field showing an expression that names no field of the table gets
            // nothing.
            var field = table.Fields.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
            if (field is null)
                return tree with { Children = children };
            // The CalcFormula is kept as written. A field without one gets None.
            var formula = field.TryGetProperty("CalcFormula");
            var info = new OutlineTableField(field.TypeDefinition.ToString(), field.FieldClass,
                formula is null ? null : FSharpOption<string>.Some(formula.Value.ValueText),
                field.Triggers.Any(trigger => string.Equals(trigger.name()?.Name, "OnValidate", StringComparison.OrdinalIgnoreCase)));
            return tree with { Children = children, TableField = FSharpOption<OutlineTableField>.Some(info) };
        }

        /// <summary>Reads a field's source expression from its object's file; files are read once.</summary>
        internal sealed class SourceReader
        {
            /// <summary>
            /// Caches each file's text by path, including null for a missing or unreadable file, so
            /// each path is read at most once per query, whether the read succeeded or not.
            /// </summary>
            private readonly Dictionary<string, string> texts = new();

            internal FSharpOption<string> Text(ObjectSymbolIndexNode owner, Position position)
            {
                // The compilation unit's file path is used first, and the object's own Path only
                // when there is none.
                var path = owner.CompilationUnit?.Filestamp?.Path?.Value ?? owner.Object.Path;
                // With no path, no position, or a position whose stop comes before its start,
                // there is no text.
                if (string.IsNullOrEmpty(path) || position is null || position.StopIndex < position.StartIndex)
                    return null;
                if (!this.texts.TryGetValue(path, out var text))
                {
                    try
                    {
                        // A missing file is cached as null, just like one whose read threw an
                        // IOException.
                        text = File.Exists(path) ? File.ReadAllText(path) : null;
                    }
                    catch (IOException)
                    {
                        text = null;
                    }
                    this.texts[path] = text;
                }
                // The position must lie inside the text, checked by its stop index. The text is
                // cut at StartIndex for the position's Length and trimmed, so a field's source
                // comes back without its surrounding whitespace.
                return text is null || position.StopIndex >= text.Length
                    ? null
                    : FSharpOption<string>.Some(text.Substring(position.StartIndex, position.Length).Trim());
            }
        }

        /// <summary>
        /// The areas come as a binary list (PageControlAreas pairs). This flattens it left then
        /// right, so the areas keep their order as written. Only ControlArea becomes a node; any
        /// other case adds nothing.
        /// </summary>
        internal static IEnumerable<OutlineTree> areas(PageControlArea area, int symbol, FSharpOption<string> extension, SourceReader source, ObjectSymbolIndexNode owner)
        {
            switch (area)
            {
                case PageControlArea.PageControlAreas list:
                    // The same owner and reader are passed down, so fields of an extension are
                    // read from the extension's file.
                    return areas(list.Item1, symbol, extension, source, owner).Concat(areas(list.Item2, symbol, extension, source, owner));
                case PageControlArea.ControlArea a:
                    return new[] { new OutlineTree(OutlineNodeKind.Area, a.Item1.Name, a.Item3, null, null, symbol, extension,
                        ListModule.OfSeq(controls(a.Item2, symbol, extension, source, owner))) };
                default:
                    return Enumerable.Empty<OutlineTree>();
            }
        }

        /// <summary>
        /// Flattens the binary list of controls the same way as areas, left before right. Each
        /// Control becomes one node built by concrete.
        /// </summary>
        internal static IEnumerable<OutlineTree> controls(PageControl control, int symbol, FSharpOption<string> extension, SourceReader source, ObjectSymbolIndexNode owner)
        {
            switch (control)
            {
                case PageControl.PageControls list:
                    return controls(list.Item1, symbol, extension, source, owner).Concat(controls(list.Item2, symbol, extension, source, owner));
                case PageControl.Control c:
                    return new[] { concrete(c.Item1, symbol, extension, source, owner) };
                default:
                    return Enumerable.Empty<OutlineTree>();
            }
        }

        /// <summary>
        /// Maps each control to one node. A field's Source is its expression read from the file, a
        /// part's Source is the page or name it shows, and a user control's Source is its
        /// reference. A group gets its kind and its children. Any control kind not listed becomes a
        /// bare Label with its name and no properties.
        /// </summary>
        internal static OutlineTree concrete(ConcretePageControl control, int symbol, FSharpOption<string> extension, SourceReader source, ObjectSymbolIndexNode owner) =>
            control switch
            {
                ConcretePageControl.PageField f => new OutlineTree(OutlineNodeKind.Field, f.Item1.Name, f.Item3,
                    source?.Text(owner, f.Item4), null, symbol, extension, FSharpList<OutlineTree>.Empty),
                ConcretePageControl.PageGroupControl g => new OutlineTree(OutlineNodeKind.Group, g.Item2.Name, g.Item3, null,
                    FSharpOption<string>.Some(groupKind(g.Item1)), symbol, extension, ListModule.OfSeq(controls(g.Item4, symbol, extension, source, owner))),
                ConcretePageControl.PagePart p => new OutlineTree(OutlineNodeKind.Part, p.Item1.Name, p.Item3,
                    FSharpOption<string>.Some(p.Item2.Reference.Format), null, symbol, extension, FSharpList<OutlineTree>.Empty),
                ConcretePageControl.PageSystemPart s => new OutlineTree(OutlineNodeKind.Part, s.Item1.Name, s.Item3,
                    FSharpOption<string>.Some(s.Item2.Name), null, symbol, extension, FSharpList<OutlineTree>.Empty),
                ConcretePageControl.PageChartPart c => new OutlineTree(OutlineNodeKind.Part, c.Item1.Name, c.Item3,
                    FSharpOption<string>.Some(c.Item2.Name), null, symbol, extension, FSharpList<OutlineTree>.Empty),
                ConcretePageControl.PageUserControl u => new OutlineTree(OutlineNodeKind.UserControl, u.Item1.Name, u.Item3,
                    FSharpOption<string>.Some(u.Item2.Reference.Format), null, symbol, extension, FSharpList<OutlineTree>.Empty),
                ConcretePageControl.PageLabel l => new OutlineTree(OutlineNodeKind.Label, l.Item1.Name, l.Item2,
                    null, null, symbol, extension, FSharpList<OutlineTree>.Empty),
                _ => new OutlineTree(OutlineNodeKind.Label, control.Identifier.Name, Property.NoProperties, null, null, symbol, extension, FSharpList<OutlineTree>.Empty),
            };

        /// <summary>A group's kind by its keyword: Group, Repeater, Cue, Fixed or Grid.</summary>
        internal static string groupKind(PageGroupKind kind) => kind.Tag switch
        {
            PageGroupKind.Tags.Repeater => "Repeater",
            PageGroupKind.Tags.Cue => "Cue",
            PageGroupKind.Tags.Fixed => "Fixed",
            PageGroupKind.Tags.Grid => "Grid",
            _ => "Group",
        };

        /// <summary>
        /// Flattens the action areas like areas, but without an extension name: actions are only
        /// built from the object itself, never from an extension.
        /// </summary>
        internal static IEnumerable<OutlineTree> actionAreas(PageActionArea area, int symbol)
        {
            switch (area)
            {
                case PageActionArea.PageActionAreas list:
                    return actionAreas(list.Item1, symbol).Concat(actionAreas(list.Item2, symbol));
                case PageActionArea.ActionArea a:
                    return new[] { new OutlineTree(OutlineNodeKind.ActionArea, a.Item1.Name, a.Item3, null, null, symbol, null,
                        ListModule.OfSeq(actionList(a.Item2, symbol))) };
                default:
                    return Enumerable.Empty<OutlineTree>();
            }
        }

        /// <summary>
        /// Flattens the actions of an area or group in written order. Action groups recurse into
        /// their own actions.
        /// </summary>
        internal static IEnumerable<OutlineTree> actionList(PageAction action, int symbol)
        {
            switch (action)
            {
                // Each Action case becomes exactly one node, and each case not listed becomes an
                // Action with an empty name.
                case PageAction.PageActions2 list:
                    return actionList(list.Item1, symbol).Concat(actionList(list.Item2, symbol));
                case PageAction.Action a:
                    return new[]
                    {
                        a.Item1 switch
                        {
                            ConcretePageAction.PageActionGroup g => new OutlineTree(OutlineNodeKind.ActionGroup, g.Item1.Name, g.Item2, null, null, symbol, null,
                                ListModule.OfSeq(actionList(g.Item3, symbol))),
                            ConcretePageAction.PageActionSeparator s => new OutlineTree(OutlineNodeKind.Separator, s.Item1.Name, s.Item2, null, null, symbol, null, FSharpList<OutlineTree>.Empty),
                            ConcretePageAction.PageActionRef r => new OutlineTree(OutlineNodeKind.Action, r.Item1.Name, r.Item3, FSharpOption<string>.Some(r.Item2.Name), null, symbol, null, FSharpList<OutlineTree>.Empty),
                            ConcretePageAction.PageSystemAction s => new OutlineTree(OutlineNodeKind.Action, s.Item1.Name, s.Item3, FSharpOption<string>.Some(s.Item2.Name), null, symbol, null, FSharpList<OutlineTree>.Empty),
                            ConcretePageAction.PageCustomAction c => new OutlineTree(OutlineNodeKind.Action, c.Item1.Name, c.Item2, null, null, symbol, null, FSharpList<OutlineTree>.Empty),
                            ConcretePageAction.PageAction p => new OutlineTree(OutlineNodeKind.Action, p.Item1.Name, p.Item2, null, null, symbol, null, FSharpList<OutlineTree>.Empty),
                            _ => new OutlineTree(OutlineNodeKind.Action, "", Property.NoProperties, null, null, symbol, null, FSharpList<OutlineTree>.Empty),
                        },
                    };
                // Any other case contributes nothing, which ends the recursion.
                default:
                    return Enumerable.Empty<OutlineTree>();
            }
        }

        /// <summary>Puts what a page extension adds into the layout: at the start or end of the control named, or before or after it.</summary>
        internal static OutlineTree applyChanges(OutlineTree layout, ControlChange changes, int extension, string extensionName, SourceReader source, ObjectSymbolIndexNode owner)
        {
            // Applies a list of changes one by one: the left half first, then the right half onto
            // that result. Order matters, because a change can anchor on a control that an earlier
            // change added.
            switch (changes)
            {
                case ControlChange.ControlChanges list:
                    return applyChanges(applyChanges(layout, list.Item1, extension, extensionName, source, owner), list.Item2, extension, extensionName, source, owner);
                // Only additions change the tree. Every other kind of change leaves the layout as
                // it is.
                case ControlChange.ControlChangeItem { Item1: ConcreteControlChange.Add add }:
                    // Added controls get the extension's symbol as their ObjectSymbol and its name
                    // as Extension. PageLayoutQuery.field later uses this to mark them as coming
                    // from an extension.
                    var added = controls(add.Item3, extension, FSharpOption<string>.Some(extensionName), source, owner).ToList();
                    // Item2 names the anchor control and Item1 says where to put the controls
                    // relative to it.
                    return insert(layout, add.Item2.Name, add.Item1, added);
                default:
                    return layout;
            }
        }

        /// <summary>
        /// Walks the whole tree and matches anchors by name, case-insensitively. If no node has the
        /// anchor's name, the tree comes back rebuilt but unchanged. If several nodes share the
        /// name, the added controls go in at each of them.
        /// </summary>
        internal static OutlineTree insert(OutlineTree tree, string anchor, Positioning positioning, IReadOnlyList<OutlineTree> added)
        {
            bool isAnchor(OutlineTree t) => string.Equals(t.Name, anchor, StringComparison.OrdinalIgnoreCase);
            // First and last add the controls as children of the anchor itself. Recursion stops at
            // that node, so its existing children are not searched further.
            if (isAnchor(tree) && (positioning.IsFirst || positioning.IsLast))
            {
                // An example with children [A, B] and added [X]: first gives [X, A, B], last gives
                // [A, B, X].
                var children = positioning.IsFirst ? added.Concat(tree.Children) : tree.Children.Concat(added);
                return tree with { Children = ListModule.OfSeq(children) };
            }
            var result = new List<OutlineTree>();
            foreach (var child in tree.Children)
            {
                // Before and after add the controls as siblings of the anchor in its parent.
                // Children [A, B] with anchor A and added [X] give [X, A, B] for before and [A, X,
                // B] for after.
                if (isAnchor(child) && positioning.IsBefore)
                    result.AddRange(added);
                // Every child is still searched, so an anchor deeper in the tree is found as well.
                result.Add(insert(child, anchor, positioning, added));
                if (isAnchor(child) && positioning.IsAfter)
                    result.AddRange(added);
            }
            return tree with { Children = ListModule.OfSeq(result) };
        }
    }

    /// <summary>The page layout drawn from a page's outline.</summary>
    public static class PageLayoutQuery
    {
        /// <summary>The page a page object is drawn as: a page itself, a page extension or customization the page it extends (when the index has it).</summary>
        public static int pageOf(WorkspaceSymbolIndex symbols, int symbol) =>
            symbols.TryBaseObjectSymbol(symbol) is { IsSome: true } page ? page.Item : symbol;

        /// <summary>How a page is drawn, by its PageType; None for objects that are not pages (extensions and customizations included).</summary>
        public static FSharpOption<PageLayoutKind> kindOf(AlObject alObject)
        {
            // Page extensions and customizations are not of type Page, so they get None here.
            // pageOf maps them to their base page first.
            if (alObject is null || alObject.ObjectType != ObjectType.Page)
                return null;
            // A page with no PageType is drawn as Card.
            var pageType = alObject.Properties.TryFind("PageType") is { } p ? p.Value.ValueText : "Card";
            // The name is compared in lower case, so LISTPART and ListPart match alike. Any page
            // type not listed here, Card and Document included, is drawn as a card or document.
            var kind = pageType.ToLowerInvariant() switch
            {
                "list" or "worksheet" or "listplus" or "navigatepage" or "api" => PageLayoutKind.ListGrid,
                "rolecenter" => PageLayoutKind.RoleCenter,
                "cardpart" or "listpart" or "headlinepart" => PageLayoutKind.EmbeddedPart,
                _ => PageLayoutKind.CardDocument,
            };
            return FSharpOption<PageLayoutKind>.Some(kind);
        }

        /// <summary>
        /// The layout of a page from its outline: the groups of its content area as fast tabs (their
        /// fields split over a left and a right column), a repeater's fields as the list's columns,
        /// parts as tabs of their own, the parts of the fact box area as fact boxes, and its
        /// actions. None when the outline has no layout.
        /// </summary>
        public static FSharpOption<PageLayout> computeFromOutline(FSharpList<OutlineTree> trees, PageLayoutKind kind)
        {
            // Without a layout root there is nothing to draw; having only actions still gives
            // None.
            var layout = trees.FirstOrDefault(t => t.Kind == OutlineNodeKind.Layout);
            if (layout is null)
                return null;
            // A running id shared by every LayoutField built below, passed by ref and numbered
            // from 0 in build order: area by area, child by child.
            var ids = 0;
            var contentTabs = new List<FastTab>();
            var factBoxes = new List<FactBox>();
            // Only the first repeater group found becomes the list. A later repeater falls through
            // to the group branch and is drawn as a fast tab.
            FSharpOption<string> repeater = null;
            var columns = new List<LayoutField>();
            foreach (var area in layout.Children.Where(a => a.Kind == OutlineNodeKind.Area))
            {
                // The area is found by its name, case-insensitively. Only its parts become fact
                // boxes; other controls in it are dropped.
                if (string.Equals(area.Name, "FactBoxes", StringComparison.OrdinalIgnoreCase))
                {
                    // A fact box's related page is the part's Source, the page reference from
                    // concrete. Its caption is the part's Caption, or its name when it has no
                    // Caption.
                    factBoxes.AddRange(area.Children.Where(c => c.Kind == OutlineNodeKind.Part).Select(part =>
                        new FactBox(part.Name, option(part.Caption), part.Source, FSharpList<LayoutField>.Empty, false, SectionSizing.Fit, null)));
                    continue;
                }
                foreach (var child in area.Children)
                {
                    if (child.Kind == OutlineNodeKind.Group && child.GroupKind is { } groupKind && groupKind.Value == "Repeater" && repeater is null)
                    {
                        repeater = FSharpOption<string>.Some(child.Name);
                        // The repeater's fields, nested groups included, become the list's columns
                        // in order.
                        columns.AddRange(fields(child, ref ids));
                    }
                    else if (child.Kind == OutlineNodeKind.Group)
                    {
                        // Labels and user controls give null from item and are left out of the
                        // tab.
                        var items = child.Children.Select(c => item(c, ref ids)).Where(i => i is not null).ToList();
                        // The left column gets the larger half: 5 items give 3 on the left and 2
                        // on the right, and 1 item gives 1 on the left and none on the right.
                        var half = (items.Count + 1) / 2;
                        // A GridLayout property of any value makes the tab FitLimited; without one
                        // the tab is Fit.
                        contentTabs.Add(new FastTab(option(child.Caption), child.GroupKind, ListModule.OfSeq(items.Take(half)), ListModule.OfSeq(items.Skip(half)),
                            child.Property("GridLayout") is null ? SectionSizing.Fit : SectionSizing.FitLimited));
                    }
                    else if (item(child, ref ids) is { } single)
                    {
                        // A field or part directly in an area becomes a tab of its own with one
                        // item. A part fills its tab.
                        contentTabs.Add(new FastTab(option(child.Caption), null, FSharpList<FastTabItem>.Cons(single, FSharpList<FastTabItem>.Empty),
                            FSharpList<FastTabItem>.Empty, child.Kind == OutlineNodeKind.Part ? SectionSizing.Fill : SectionSizing.Fit));
                    }
                }
            }
            // Each child of the actions root becomes one top-level action node. With no actions
            // root the list is empty.
            var actions = trees.FirstOrDefault(t => t.Kind == OutlineNodeKind.Actions);
            var actionNodes = actions is null ? FSharpList<ActionNode>.Empty : ListModule.OfSeq(actions.Children.Select(action));
            // Header and footer tabs are always empty here. Every group goes into the content
            // tabs.
            return FSharpOption<PageLayout>.Some(new PageLayout(kind, FSharpList<FastTab>.Empty, ListModule.OfSeq(contentTabs), FSharpList<FastTab>.Empty,
                repeater, ListModule.OfSeq(columns), actionNodes, ListModule.OfSeq(factBoxes)));
        }

        /// <summary>
        /// Null and empty text both become None.
        /// </summary>
        internal static FSharpOption<string> option(string text) => string.IsNullOrEmpty(text) ? null : FSharpOption<string>.Some(text);

        /// <summary>
        /// Turns one child of a group into an item of a fast tab, or into null for kinds a tab
        /// cannot show.
        /// </summary>
        internal static FastTabItem item(OutlineTree node, ref int ids)
        {
            switch (node.Kind)
            {
                case OutlineNodeKind.Field:
                    return FastTabItem.NewField(field(node, ref ids));
                case OutlineNodeKind.Part:
                    return FastTabItem.NewPart(node.Name, node.Source);
                // Grid and Fixed groups become one grid of all their fields, nested groups
                // flattened.
                case OutlineNodeKind.Group when node.GroupKind is { } g && (g.Value == "Grid" || g.Value == "Fixed"):
                    return FastTabItem.NewGrid(ListModule.OfSeq(fields(node, ref ids)));
                case OutlineNodeKind.Group:
                    // Uses the Caption property itself, not Caption, so an uncaptioned subgroup
                    // has no caption instead of showing its name.
                    return FastTabItem.NewSubGroup(option(node.Property("Caption") is { } c ? c.Value : null), ListModule.OfSeq(fields(node, ref ids)));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Collects fields depth-first, descending into nested groups. Parts, labels and user
        /// controls inside are skipped.
        /// </summary>
        internal static List<LayoutField> fields(OutlineTree node, ref int ids)
        {
            var result = new List<LayoutField>();
            foreach (var child in node.Children)
            {
                if (child.Kind == OutlineNodeKind.Field)
                    result.Add(field(child, ref ids));
                else if (child.Kind == OutlineNodeKind.Group)
                    result.AddRange(fields(child, ref ids));
            }
            return result;
        }

        /// <summary>
        /// Each call takes the current id and then moves the counter on by one.
        /// </summary>
        internal static LayoutField field(OutlineTree node, ref int ids)
        {
            var source = node.Source;
            // The field name comes from the source expression, so a field with no Source has none.
            var fieldName = source is null ? null : FSharpOption<string>.Some(OutlineQuery.fieldNameOf(source.Value));
            var caption = node.Property("Caption");
            // Visible is only set when its value parses as a bool. An expression given as the
            // value leaves it None, just like no Visible property.
            var visible = node.Property("Visible") is { } v && bool.TryParse(v.Value, out var shown) ? FSharpOption<bool>.Some(shown) : null;
            // Only Importance Additional counts, matched case-insensitively; every other value is
            // Standard.
            var additional = node.Property("Importance") is { } importance && string.Equals(importance.Value, "Additional", StringComparison.OrdinalIgnoreCase);
            // A missing Width, or one that does not parse as an int, gives 0.
            var width = node.Property("Width") is { } w && int.TryParse(w.Value, out var n) ? n : 0;
            var mandatory = node.Property("ShowMandatory") is { } m && string.Equals(m.Value, "true", StringComparison.OrdinalIgnoreCase);
            // Data type, class, formula and validation come from the table field found by
            // withTableFields, when there is one.
            var table = node.TableField?.Value;
            // The label is the name alone, or the name followed by the caption in parentheses. A
            // field named Amount with the caption Total gives Amount (Total).
            return new LayoutField(ids++, node.Name, caption, fieldName,
                FSharpOption<string>.Some(caption is null ? node.Name : $"{node.Name} ({caption.Value})"), source,
                table is null ? null : FSharpOption<string>.Some(table.DataType),
                table is null ? null : FSharpOption<FieldClass>.Some(table.FieldClass),
                table?.CalcFormula, table?.HasValidate ?? false, mandatory, visible, additional ? FieldVisibility.Additional : FieldVisibility.Standard, width,
                FSharpOption<int>.Some(node.ObjectSymbol), node.Extension is not null, node.Extension, FSharpList<Tuple<string, FSharpOption<int>>>.Empty);
        }

        /// <summary>
        /// Areas and groups become groups, with separators dropped. Everything else becomes a leaf
        /// that keeps the symbol of the object that declares it.
        /// </summary>
        internal static ActionNode action(OutlineTree node) =>
            node.Kind is OutlineNodeKind.ActionArea or OutlineNodeKind.ActionGroup
                ? ActionNode.NewGroup(node.Caption, ListModule.OfSeq(node.Children.Where(c => c.Kind != OutlineNodeKind.Separator).Select(action)))
                : ActionNode.NewLeaf(node.Caption, FSharpOption<int>.Some(node.ObjectSymbol));
    }

    /// <summary>A page layout as text, for reading or keeping in a file.</summary>
    public static class PageLayoutRenderer
    {
        /// <summary>
        /// Writes a title line, then one section per tab, the repeater, the actions and the fact
        /// boxes, each after a blank line. Sections with nothing to show are left out, except tabs,
        /// which are written even when empty.
        /// </summary>
        public static string render(string objectName, PageLayout layout)
        {
            var text = new StringBuilder();
            text.AppendLine($"{objectName} ({kindName(layout.Kind)})");
            // Tabs are written in the order header, content, footer.
            foreach (var tab in layout.HeaderTabs.Concat(layout.ContentTabs).Concat(layout.FooterTabs))
            {
                text.AppendLine();
                text.AppendLine("== " + (tab.Caption is null ? "(no caption)" : tab.Caption.Value));
                // One item can take several lines: a subgroup writes a heading line and then its
                // fields.
                var left = tab.Left.SelectMany(lines).ToList();
                var right = tab.Right.SelectMany(lines).ToList();
                // Every row pads the left entry to the longest left line, so the right column
                // lines up. When the left column is empty, the width is 0.
                var width = left.Count == 0 ? 0 : left.Max(l => l.Length);
                // There are as many rows as the longer column. With 3 left lines and 2 right
                // lines, the third row has only a left entry.
                for (var i = 0; i < Math.Max(left.Count, right.Count); i++)
                    text.AppendLine(("  " + (i < left.Count ? left[i] : "").PadRight(width) + "    " + (i < right.Count ? right[i] : "")).TrimEnd());
            }
            if (layout.Repeater is { } repeater)
            {
                text.AppendLine();
                text.AppendLine("== " + repeater.Value);
                // The columns are written as one table row, each cell as fieldText gives it.
                text.AppendLine("  | " + string.Join(" | ", layout.RepeaterColumns.Select(fieldText)) + " |");
            }
            if (!layout.Actions.IsEmpty)
            {
                text.AppendLine();
                text.AppendLine("== Actions");
                // Top-level actions start at depth 1, two spaces in.
                foreach (var action in layout.Actions)
                    actionLines(text, action, 1);
            }
            if (!layout.FactBoxes.IsEmpty)
            {
                text.AppendLine();
                text.AppendLine("== Fact boxes");
                foreach (var box in layout.FactBoxes)
                    text.AppendLine($"  {(box.Caption is null ? box.Name : box.Caption.Value)}" + (box.Related is null ? "" : $" ({box.Related.Value})"));
            }
            return text.ToString();
        }

        /// <summary>
        /// Chooses the name by the union case's tag number. Any tag past 2 is named part.
        /// </summary>
        internal static string kindName(PageLayoutKind kind) => kind.Tag switch
        {
            0 => "card or document",
            1 => "list",
            2 => "role center",
            _ => "part",
        };

        /// <summary>
        /// Marks fields of Additional importance with (more) and fields from an extension with the
        /// extension's name, as in Amount (Total) (more) [Ext].
        /// </summary>
        internal static string fieldText(LayoutField field) =>
            field.Label + (field.Visibility.Equals(FieldVisibility.Additional) ? " (more)" : "") + (field.IsFromExtension ? $" [{field.ExtensionName?.Value}]" : "");

        /// <summary>
        /// A field and a grid take one line each; the grid's cells are joined with bars. A part
        /// shows its related page after a colon when it has one. A subgroup writes its caption and
        /// a colon, and then each field indented by two more spaces.
        /// </summary>
        internal static IEnumerable<string> lines(FastTabItem item) => item switch
        {
            FastTabItem.Field f => new[] { fieldText(f.Item) },
            FastTabItem.Part p => new[] { $"[part {p.name}" + (p.relatedPage is null ? "]" : $": {p.relatedPage.Value}]") },
            FastTabItem.SubGroup g => new[] { $"{(g.caption is null ? "" : g.caption.Value)}:" }.Concat(g.fields.Select(f => "  " + fieldText(f))),
            FastTabItem.Grid grid => new[] { string.Join(" | ", grid.cells.Select(fieldText)) },
            _ => Array.Empty<string>(),
        };

        /// <summary>
        /// Writes groups as a name and a colon, then their items one level deeper. Leaves get a
        /// dash. Each level indents two more spaces.
        /// </summary>
        internal static void actionLines(StringBuilder text, ActionNode node, int depth)
        {
            switch (node)
            {
                case ActionNode.Group group:
                    text.AppendLine(new string(' ', depth * 2) + group.name + ":");
                    foreach (var item in group.items)
                        actionLines(text, item, depth + 1);
                    break;
                case ActionNode.Leaf leaf:
                    text.AppendLine(new string(' ', depth * 2) + "- " + leaf.name);
                    break;
            }
        }
    }
}
