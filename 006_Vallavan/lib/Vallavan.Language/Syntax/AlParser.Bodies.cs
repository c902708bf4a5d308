/*
 * Turns the body sections of a parsed AL object from the compiler's syntax nodes into the
 * immutable section values that AlObject carries in its same-named properties. A Body is made with
 * its AlParser, and Read is then called on each child node of the object; each section kind it
 * recognizes is converted and kept in the field of that name. The converters walk the tree
 * recursively (groups inside groups, data items inside data items, xmlport elements inside
 * elements), collect recognized nodes into a List, and fold that list with Join into the section's
 * linked form, given the empty value and the pair constructor. Builders return null for node kinds
 * they do not know, and callers skip those, so unrecognized children drop out silently.
 */
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Nav = Microsoft.Dynamics.Nav.CodeAnalysis;
using NavSyntax = Microsoft.Dynamics.Nav.CodeAnalysis.Syntax;

namespace Vallavan.Syntax
{
    public sealed partial class AlParser
    {
        /// <summary>
        /// The body sections of an object (page layout and actions, views, page extension changes,
        /// report dataset, request page, rendering and labels, report extension dataset changes and
        /// request page, query elements, xmlport schema, dotnet assemblies), read from the compiler's tree as
        /// the object's children come by.
        /// </summary>
        sealed class Body
        {
            /// <summary>
            /// The parser whose helpers (Positions, Pos, Id, Expr, Ref, PropertiesOf, TriggerOf and
            /// others) build the leaf values; Body only decides which nodes go where.
            /// </summary>
            readonly AlParser p;
            public Body(AlParser parser) { p = parser; }

            /// <summary>
            /// Each section stays null, which F# reads as None, until Read meets a child of its
            /// kind.
            /// </summary>
            public FSharpOption<PageLayout> Layout;
            public FSharpOption<PageActions> Actions;
            public FSharpOption<PageViews> Views;
            public FSharpOption<AnalysisViews> AnalysisViews;
            public FSharpOption<PageExtensionLayout> ExtensionLayout;
            public FSharpOption<PageExtensionActions> ExtensionActions;
            public FSharpOption<PageExtensionViews> ExtensionViews;
            public FSharpOption<DataSet> DataSet;
            public FSharpOption<DataSetChanges> DataSetChanges;
            public FSharpOption<Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>> RequestPage;
            public FSharpOption<Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>>> RequestPageExtension;
            public FSharpOption<Rendering> Rendering;
            public FSharpOption<Labels> Labels;
            public FSharpOption<QueryElements> Elements;
            public FSharpOption<XmlPortSchema> Schema;
            /// <summary>
            /// Unlike the optional sections, assemblies start at the empty value and grow with each
            /// DotNetAssembly child that Read sees.
            /// </summary>
            public DotNetAssembly Assemblies = DotNetAssembly.NoAssemblies;

            /// <summary>
            /// Dispatches on the child's kind string. Every section except DotNetAssembly is
            /// assigned rather than merged, so when two children of the same kind appear, the later
            /// one replaces the earlier. A kind that is not listed leaves all fields untouched.
            /// </summary>
            public void Read(Nav.SyntaxNode child)
            {
                switch (KindOf(child))
                {
                    case "PageLayout": Layout = Some(LayoutOf(child)); break;
                    case "PageActionList": Actions = Some(ActionsOf(child)); break;
                    case "PageViewList": Views = Some(new PageViews(ListModule.OfSeq(child.ChildNodes().Where(v => KindOf(v) == "PageView").Select(ViewOf).ToList()), p.Positions(child))); break;
                    case "PageExtensionLayout": ExtensionLayout = Some(ExtensionLayoutOf(child)); break;
                    case "PageExtensionActionList": ExtensionActions = Some(new PageExtensionActions(ActionChanges(child), p.Positions(child))); break;
                    case "PageExtensionViewList": ExtensionViews = Some(new PageExtensionViews(ViewChanges(child), p.Positions(child))); break;
                    case "ReportDataSetSection": DataSet = Some(new DataSet(DataItems(child.ChildNodes()), p.Positions(child))); break;
                    case "ReportExtensionDataSetSection": DataSetChanges = Some(new DataSetChanges(DataSetChangesOf(child), p.Positions(child))); break;
                    case "RequestPage": RequestPage = Some(RequestPageOf(child)); break;
                    case "RequestPageExtension": RequestPageExtension = Some(RequestPageExtensionOf(child)); break;
                    case "ReportRenderingSection": Rendering = Some(new Rendering(LayoutsOf(child), p.Positions(child))); break;
                    case "ReportLabelsSection": Labels = Some(new Labels(LabelsOf(child), p.Positions(child))); break;
                    case "QueryElements": Elements = Some(new QueryElements(QueryElementsOf(child.ChildNodes()), p.Positions(child))); break;
                    case "XmlPortSchema": Schema = Some(new XmlPortSchema(XmlPortNodes(child.ChildNodes()), p.Positions(child))); break;
                    // The first assembly replaces NoAssemblies. Each later one is paired onto what
                    // is already there: for A, B and C the result is Assemblies(Assemblies(A, B),
                    // C).
                    case "DotNetAssembly": Assemblies = Pair(Assemblies, AssemblyOf(child), DotNetAssembly.NoAssemblies, DotNetAssembly.NewAssemblies); break;
                }
            }

            static FSharpOption<T> Some<T>(T value) => FSharpOption<T>.Some(value);

            /// <summary>
            /// Combines two values, treating empty as the identity on the left. If left equals
            /// empty, right comes back unchanged, so a single value is never wrapped; otherwise the
            /// pair constructor is called. The check relies on the type's Equals.
            /// </summary>
            static T Pair<T>(T left, T right, T empty, Func<T, T, T> pair) =>
                left.Equals(empty) ? right : pair(left, right);

            /// <summary>
            /// Takes the index-th IdentifierNameSyntax child, so index 1 is the second name (for
            /// example, a system part's part name). When there is no such child, it returns an
            /// identifier with an empty name placed at the node's position, so callers always get
            /// an Identifier and never null.
            /// </summary>
            Identifier Name(Nav.SyntaxNode node, int index = 0)
            {
                var name = node.ChildNodes().OfType<NavSyntax.IdentifierNameSyntax>().Skip(index).FirstOrDefault();
                return name == null ? new Identifier("", p.Pos(node)) : p.Id(name);
            }

            /// <summary>A node's properties with its triggers joined in, as fields keep them.</summary>
            Property PropertiesAndTriggers(Nav.SyntaxNode node)
            {
                // Properties come from the first property list child only. Triggers are then
                // folded in one at a time, in source order.
                var properties = p.PropertiesOf(node.ChildNodes().OfType<NavSyntax.PropertyListSyntax>().FirstOrDefault());
                foreach (var t in node.ChildNodes().OfType<NavSyntax.TriggerDeclarationSyntax>())
                {
                    var trigger = p.TriggerOf(t);
                    // The first trigger replaces an empty list instead of being paired with it.
                    // Later triggers nest on the left: properties P with triggers T1 and T2 become
                    // Properties(Properties(P, T1), T2), with empty positions on each pair.
                    properties = properties.IsNoProperties ? trigger : Property.NewProperties(Tuple.Create(properties, trigger, ImmutableArray<Position>.Empty));
                }
                return properties;
            }

            /// <summary>Where an add or move change places its elements, from its keyword.</summary>
            static Positioning PositioningOf(Nav.SyntaxNode node)
            {
                // The keyword is the node's first token, lowercased, so AddAfter and addafter
                // match the same case. A missing text becomes an empty string and falls through to
                // Last.
                var keyword = (node.Tokens().FirstOrDefault().Text ?? "").ToLowerInvariant();
                // Every keyword that is not one of the after, before or first forms gives Last.
                // This covers addlast and movelast, and any other first token.
                return keyword switch
                {
                    "addafter" or "moveafter" => Positioning.After,
                    "addbefore" or "movebefore" => Positioning.Before,
                    "addfirst" or "movefirst" => Positioning.First,
                    _ => Positioning.Last,
                };
            }

            ObjectReference ObjectRef(Nav.SyntaxNode node, ObjectType type)
            {
                // Takes the first child that is an object reference, by id or by name. The caller
                // supplies the referenced object's type, because the node does not carry it here:
                // Page for page parts, ControlAddIn for user controls, Table for data items and
                // xmlport table elements.
                var reference = node.ChildNodes().FirstOrDefault(c => KindOf(c) is "ObjectReference" or "ObjectNameReference");
                return new ObjectReference(type, p.Ref(reference));
            }

            // ---- pages --------------------------------------------------------------------

            PageLayout LayoutOf(Nav.SyntaxNode layout)
            {
                // Only PageArea children become areas. Each area's controls are read from its own
                // children, and its properties and triggers come from the same children.
                var areas = layout.ChildNodes().Where(a => KindOf(a) == "PageArea")
                    .Select(a => PageControlArea.NewControlArea(Name(a), Controls(a.ChildNodes()), PropertiesAndTriggers(a))).ToList();
                return new PageLayout(Join(areas, PageControlArea.NoControlAreas, PageControlArea.NewPageControlAreas), p.Positions(layout));
            }

            PageControl Controls(IEnumerable<Nav.SyntaxNode> nodes)
            {
                // Children that ControlOf does not know, such as property lists and triggers mixed
                // in with the controls, return null and are left out. Each kept control is wrapped
                // together with its node's positions.
                var controls = new List<PageControl>();
                foreach (var node in nodes)
                    if (ControlOf(node) is { } control)
                        controls.Add(PageControl.NewControl(control, p.Positions(node)));
                return Join(controls, PageControl.NoControls, PageControl.NewPageControls);
            }

            ConcretePageControl ControlOf(Nav.SyntaxNode node)
            {
                switch (KindOf(node))
                {
                    case "PageField":
                    {
                        // The first child is taken to be the field's name, so the source
                        // expression is the next child that is neither a property list nor a
                        // trigger. Its position is recorded separately from the field's own.
                        var source = node.ChildNodes().Skip(1).FirstOrDefault(c => c is not NavSyntax.PropertyListSyntax && c is not NavSyntax.TriggerDeclarationSyntax);
                        return ConcretePageControl.NewPageField(Name(node), p.Expr(source), PropertiesAndTriggers(node), p.Pos(source));
                    }
                    case "PageGroup":
                    {
                        // The group's first token tells its kind: repeater, cuegroup, fixed or
                        // grid. Any other keyword, plain group included, gives a general group.
                        var kind = (node.Tokens().FirstOrDefault().Text ?? "").ToLowerInvariant() switch
                        {
                            "repeater" => PageGroupKind.Repeater,
                            "cuegroup" => PageGroupKind.Cue,
                            "fixed" => PageGroupKind.Fixed,
                            "grid" => PageGroupKind.Grid,
                            _ => PageGroupKind.Group,
                        };
                        // Actions in a group are written under their own action list nodes. The
                        // children of every such list are flattened into one sequence before
                        // ActionList reads them.
                        var actions = node.ChildNodes().Where(c => KindOf(c) == "PageActionList").SelectMany(c => c.ChildNodes());
                        // Controls is called on all of the group's children. Nested groups recurse
                        // through ControlOf, while property lists, triggers and action lists are
                        // skipped there because ControlOf returns null for them.
                        return ConcretePageControl.NewPageGroupControl(kind, Name(node), PropertiesAndTriggers(node), Controls(node.ChildNodes()), ActionList(actions));
                    }
                    case "PagePart":
                        return ConcretePageControl.NewPagePart(Name(node), ObjectRef(node, ObjectType.Page), PropertiesAndTriggers(node));
                    case "PageSystemPart":
                        // A system part keeps two names: its own, then the part it shows, which is
                        // the second identifier child.
                        return ConcretePageControl.NewPageSystemPart(Name(node), Name(node, 1), PropertiesAndTriggers(node));
                    case "PageChartPart":
                        return ConcretePageControl.NewPageChartPart(Name(node), Name(node, 1), PropertiesAndTriggers(node));
                    case "PageUserControl":
                        return ConcretePageControl.NewPageUserControl(Name(node), ObjectRef(node, ObjectType.ControlAddIn), PropertiesAndTriggers(node));
                    case "PageLabel":
                        return ConcretePageControl.NewPageLabel(Name(node), PropertiesAndTriggers(node));
                }
                // Unknown kinds give null, and Controls drops them.
                return null;
            }

            PageActions ActionsOf(Nav.SyntaxNode list)
            {
                // Mirrors LayoutOf: only PageActionArea children count, and each area's actions
                // come from its own children.
                var areas = list.ChildNodes().Where(a => KindOf(a) == "PageActionArea")
                    .Select(a => PageActionArea.NewActionArea(Name(a), ActionList(a.ChildNodes()), PropertiesAndTriggers(a))).ToList();
                return new PageActions(Join(areas, PageActionArea.NoActionAreas, PageActionArea.NewPageActionAreas), p.Positions(list));
            }

            PageAction ActionList(IEnumerable<Nav.SyntaxNode> nodes)
            {
                var actions = new List<PageAction>();
                foreach (var node in nodes)
                    if (ActionOf(node) is { } action)
                        actions.Add(PageAction.NewAction(action, p.Positions(node)));
                // As with Controls, nodes that ActionOf does not know are skipped, and each kept
                // action is paired with its node's positions.
                return Join(actions, PageAction.NoActions, PageAction.NewPageActions2);
            }

            ConcretePageAction ActionOf(Nav.SyntaxNode node)
            {
                switch (KindOf(node))
                {
                    case "PageAction":
                    // File upload actions are read as ordinary actions, keeping only their name,
                    // properties and triggers.
                    case "PageFileUploadAction":
                        return ConcretePageAction.NewPageAction(Name(node), PropertiesAndTriggers(node));
                    case "PageActionGroup":
                        // Action groups recurse through ActionList, so groups can nest to any
                        // depth.
                        return ConcretePageAction.NewPageActionGroup(Name(node), PropertiesAndTriggers(node), ActionList(node.ChildNodes()));
                    case "PageActionRef":
                        // An action ref keeps its own name and the name of the action it points
                        // to, the second identifier.
                        return ConcretePageAction.NewPageActionRef(Name(node), Name(node, 1), PropertiesAndTriggers(node));
                    case "PageActionSeparator":
                        return ConcretePageAction.NewPageActionSeparator(Name(node), PropertiesAndTriggers(node));
                    case "PageCustomAction":
                        return ConcretePageAction.NewPageCustomAction(Name(node), PropertiesAndTriggers(node));
                    case "PageSystemAction":
                        return ConcretePageAction.NewPageSystemAction(Name(node), Name(node, 1), PropertiesAndTriggers(node));
                }
                return null;
            }

            Tuple<Identifier, Property, FSharpOption<PageExtensionLayout>, ImmutableArray<Position>> ViewOf(Nav.SyntaxNode view)
            {
                // A view may change the page layout. That change is read like a page extension's
                // layout (add, modify, move) and is None when the view has no such child.
                var layout = view.ChildNodes().FirstOrDefault(c => KindOf(c) == "PageExtensionLayout");
                return Tuple.Create(Name(view), PropertiesAndTriggers(view), layout == null ? null : Some(ExtensionLayoutOf(layout)), p.Positions(view));
            }

            PageExtensionLayout ExtensionLayoutOf(Nav.SyntaxNode layout)
            {
                var changes = new List<ControlChange>();
                // Changes are kept in source order, and children of other kinds are skipped.
                foreach (var change in layout.ChildNodes())
                {
                    ConcreteControlChange concrete = KindOf(change) switch
                    {
                        "ControlAddChange" => ConcreteControlChange.NewAdd(PositioningOf(change), Name(change), Controls(change.ChildNodes())),
                        "ControlModifyChange" => ConcreteControlChange.NewModify(Name(change), PropertiesAndTriggers(change)),
                        "ControlMoveChange" => ConcreteControlChange.NewMove(PositioningOf(change), Name(change), Names(change, 1)),
                        _ => null,
                    };
                    if (concrete != null) changes.Add(ControlChange.NewControlChangeItem(concrete, p.Positions(change)));
                }
                return new PageExtensionLayout(Join(changes, ControlChange.NoControlChanges, ControlChange.NewControlChanges), p.Positions(layout));
            }

            /// <summary>
            /// Follows the same shape as ExtensionLayoutOf: add changes read their new actions
            /// through ActionList, and move changes list every identifier after the anchor.
            /// </summary>
            ActionChange ActionChanges(Nav.SyntaxNode list)
            {
                var changes = new List<ActionChange>();
                foreach (var change in list.ChildNodes())
                {
                    ConcreteActionChange concrete = KindOf(change) switch
                    {
                        "ActionAddChange" => ConcreteActionChange.NewAdd(PositioningOf(change), Name(change), ActionList(change.ChildNodes())),
                        "ActionModifyChange" => ConcreteActionChange.NewModify(Name(change), PropertiesAndTriggers(change)),
                        "ActionMoveChange" => ConcreteActionChange.NewMove(PositioningOf(change), Name(change), Names(change, 1)),
                        _ => null,
                    };
                    if (concrete != null) changes.Add(ActionChange.NewActionChangeItem(concrete, p.Positions(change)));
                }
                return Join(changes, ActionChange.NoActionChanges, ActionChange.NewActionChanges);
            }

            /// <summary>
            /// Follows the same shape for views. Added views are read with ViewOf, so each can
            /// carry its own layout changes.
            /// </summary>
            ViewChange ViewChanges(Nav.SyntaxNode list)
            {
                var changes = new List<ViewChange>();
                foreach (var change in list.ChildNodes())
                {
                    ConcreteViewChange concrete = KindOf(change) switch
                    {
                        "ViewAddChange" => ConcreteViewChange.NewAddView(PositioningOf(change), Name(change),
                            ListModule.OfSeq(change.ChildNodes().Where(v => KindOf(v) == "PageView").Select(ViewOf).ToList())),
                        "ViewModifyChange" => ConcreteViewChange.NewModifyView(Name(change), PropertiesAndTriggers(change)),
                        "ViewMoveChange" => ConcreteViewChange.NewMoveView(PositioningOf(change), Name(change), Names(change, 1)),
                        _ => null,
                    };
                    if (concrete != null) changes.Add(ViewChange.NewViewChangeItem(concrete, p.Positions(change)));
                }
                return Join(changes, ViewChange.NoViewChanges, ViewChange.NewViewChanges);
            }

            /// <summary>
            /// Returns the identifier children from position skip on, in source order, as an F#
            /// list. The result is empty when there are none.
            /// </summary>
            FSharpList<Identifier> Names(Nav.SyntaxNode node, int skip) =>
                ListModule.OfSeq(node.ChildNodes().OfType<NavSyntax.IdentifierNameSyntax>().Skip(skip).Select(p.Id).ToList());

            // ---- reports --------------------------------------------------------------------

            ReportDataItems DataItems(IEnumerable<Nav.SyntaxNode> nodes)
            {
                // Only ReportDataItem nodes count at this level. Columns and other kinds next to
                // them are skipped.
                var items = nodes.Where(n => KindOf(n) == "ReportDataItem").Select(DataItemOf).ToList();
                return Join(items, ReportDataItems.NoDataItems, ReportDataItems.NewDataItems);
            }

            /// <summary>
            /// Reads a data item's columns and nested data items in the order they are written,
            /// recursing for nested items. The table reference, properties and triggers come from
            /// the same node.
            /// </summary>
            ReportDataItems DataItemOf(Nav.SyntaxNode node)
            {
                var elements = new List<ReportDataItemElement>();
                foreach (var child in node.ChildNodes())
                {
                    if (KindOf(child) == "ReportColumn")
                        elements.Add(ReportDataItemElement.NewElement(ReportElement.NewColumnElement(ColumnOf(child))));
                    else if (KindOf(child) == "ReportDataItem")
                        elements.Add(ReportDataItemElement.NewElement(ReportElement.NewDataItemElement(DataItemOf(child))));
                }
                return ReportDataItems.NewDataItem(Name(node), ObjectRef(node, ObjectType.Table),
                    Join(elements, ReportDataItemElement.NoDataItemElements, ReportDataItemElement.NewDataItemElements),
                    PropertiesAndTriggers(node), p.Positions(node));
            }

            ReportColumns ColumnOf(Nav.SyntaxNode node)
            {
                // As for page fields, the first child is the name, and the source is the next
                // child that is not a property list.
                var source = node.ChildNodes().Skip(1).FirstOrDefault(c => c is not NavSyntax.PropertyListSyntax);
                return ReportColumns.NewColumn(Name(node), p.Expr(source), PropertiesAndTriggers(node), p.Pos(source), p.Positions(node));
            }

            ReportColumns Columns(IEnumerable<Nav.SyntaxNode> nodes)
            {
                // Only ReportColumn nodes become columns. This is used for a report extension's
                // added columns.
                var columns = nodes.Where(n => KindOf(n) == "ReportColumn").Select(ColumnOf).ToList();
                return Join(columns, ReportColumns.NoColumns, ReportColumns.NewColumns);
            }

            /// <summary>
            /// Reads a report extension's dataset changes. Added columns carry no positioning
            /// keyword, while added data items use one, as PositioningOf reads it. Modify changes
            /// keep only a name and properties.
            /// </summary>
            DataSetChange DataSetChangesOf(Nav.SyntaxNode section)
            {
                var changes = new List<DataSetChange>();
                foreach (var change in section.ChildNodes())
                {
                    ConcreteDataSetChange concrete = KindOf(change) switch
                    {
                        "ReportExtensionAddColumnChange" => ConcreteDataSetChange.NewAddColumns(Name(change), Columns(change.ChildNodes())),
                        "ReportExtensionAddDataItemChange" => ConcreteDataSetChange.NewAddDataItems(PositioningOf(change), Name(change), DataItems(change.ChildNodes())),
                        "ReportExtensionModifyChange" => ConcreteDataSetChange.NewModify(Name(change), PropertiesAndTriggers(change)),
                        _ => null,
                    };
                    if (concrete != null) changes.Add(DataSetChange.NewDataSetChangeItem(concrete, p.Positions(change)));
                }
                return Join(changes, DataSetChange.NoDataSetChanges, DataSetChange.NewDataSetChangePair);
            }

            Tuple<Property, FSharpOption<PageLayout>, FSharpOption<PageActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>> RequestPageOf(Nav.SyntaxNode node)
            {
                // Only the first layout and the first action list are read. Further ones are
                // ignored.
                var layout = node.ChildNodes().FirstOrDefault(c => KindOf(c) == "PageLayout");
                var actions = node.ChildNodes().FirstOrDefault(c => KindOf(c) == "PageActionList");
                // Both global and plain var sections are read as global variables. Each section
                // becomes its own entry in the list, in source order.
                var variables = node.ChildNodes().Where(c => KindOf(c) is "GlobalVarSection" or "VarSection")
                    .Select(c => p.Variables(c, VariableScope.NewGlobal(null))).ToList();
                var procedures = node.ChildNodes().OfType<NavSyntax.MethodDeclarationSyntax>()
                    .Select(m => p.ProcedureOf(m, p.Annotations(m.Attributes))).ToList();
                // A request page's code holds no event declarations and no positions of its own
                // here, so NoEvents and an empty array are filled in.
                var code = Tuple.Create(ListModule.OfSeq(variables),
                    Join(procedures, ProcedureDeclaration.NoProcedures, ProcedureDeclaration.NewProcedures),
                    EventDeclaration.NoEvents, ImmutableArray<Position>.Empty);
                // The request page keyword token is kept as an identifier, so its text and place
                // stay available.
                var keyword = node.Tokens().FirstOrDefault();
                return Tuple.Create(PropertiesAndTriggers(node),
                    layout == null ? null : Some(LayoutOf(layout)),
                    actions == null ? null : Some(ActionsOf(actions)),
                    code, p.Id(keyword), p.Positions(node));
            }

            /// <summary>A report extension's request page: its properties, code and keyword as a
            /// request page's, its layout and actions as a page extension's changes.</summary>
            Tuple<Property, FSharpOption<PageExtensionLayout>, FSharpOption<PageExtensionActions>, Tuple<FSharpList<VariableDeclarations>, ProcedureDeclaration, EventDeclaration, ImmutableArray<Position>>, Identifier, ImmutableArray<Position>> RequestPageExtensionOf(Nav.SyntaxNode node)
            {
                // Reuses RequestPageOf for properties, triggers, code, keyword and positions. Its
                // layout and actions are discarded, because that method looks for page layout and
                // action list kinds, and an extension's request page is read for extension layout
                // and action changes instead.
                var page = RequestPageOf(node);
                var layout = node.ChildNodes().FirstOrDefault(c => KindOf(c) == "PageExtensionLayout");
                var actions = node.ChildNodes().FirstOrDefault(c => KindOf(c) == "PageExtensionActionList");
                return Tuple.Create(page.Item1,
                    layout == null ? null : Some(ExtensionLayoutOf(layout)),
                    actions == null ? null : Some(new PageExtensionActions(ActionChanges(actions), p.Positions(actions))),
                    page.Item4, page.Item5, page.Item6);
            }

            ReportLayout LayoutsOf(Nav.SyntaxNode section)
            {
                // Only ReportLayout children count. Each one keeps its name, properties and
                // triggers.
                var layouts = section.ChildNodes().Where(l => KindOf(l) == "ReportLayout")
                    .Select(l => ReportLayout.NewLayout(Name(l), PropertiesAndTriggers(l))).ToList();
                return Join(layouts, ReportLayout.NoLayouts, ReportLayout.NewLayouts);
            }

            ReportLabel LabelsOf(Nav.SyntaxNode section)
            {
                var labels = new List<ReportLabel>();
                foreach (var l in section.ChildNodes().Where(l => KindOf(l) == "ReportLabel"))
                {
                    // A label's text and attributes come from its first LabelSyntax child. Without
                    // one, the label gets empty text and no attributes, which is null, meaning F#
                    // None.
                    var label = l.ChildNodes().OfType<NavSyntax.LabelSyntax>().FirstOrDefault();
                    labels.Add(ReportLabel.NewLabel(Name(l), label == null ? "" : Unquote(Text(label.LabelText)),
                        label == null ? null : p.LabelAttributesOf(label.Properties), p.Positions(l)));
                }
                return Join(labels, ReportLabel.NoLabels, ReportLabel.NewReportLabels);
            }

            // ---- queries ----------------------------------------------------------------------

            QueryElement QueryElementsOf(IEnumerable<Nav.SyntaxNode> nodes)
            {
                var elements = new List<QueryElement>();
                foreach (var node in nodes)
                {
                    // Recursive over a query's tree: data items read their nested elements from
                    // their own children. Each element is also wrapped with its node's positions,
                    // so data items, columns and filters carry those positions twice.
                    AbstractQueryElement element = KindOf(node) switch
                    {
                        "QueryDataItem" => AbstractQueryElement.NewQueryDataItem(Name(node), ObjectRef(node, ObjectType.Table),
                            QueryElementsOf(node.ChildNodes()), PropertiesAndTriggers(node), p.Positions(node)),
                        "QueryColumn" => AbstractQueryElement.NewQueryColumn(Name(node),
                            node.ChildNodes().OfType<NavSyntax.IdentifierNameSyntax>().Skip(1).FirstOrDefault() is { } field ? Some(p.Id(field)) : null,
                            PropertiesAndTriggers(node), p.Positions(node)),
                        "QueryFilter" => AbstractQueryElement.NewQueryFilter(Name(node), Name(node, 1), PropertiesAndTriggers(node), p.Positions(node)),
                        _ => null,
                    };
                    if (element != null) elements.Add(QueryElement.NewQueryElementItem(element, p.Positions(node)));
                }
                return Join(elements, QueryElement.NoQueryElements, QueryElement.NewQueryElementPair);
            }

            // ---- xmlports ---------------------------------------------------------------------

            XmlPortNode XmlPortNodes(IEnumerable<Nav.SyntaxNode> nodes)
            {
                var items = new List<XmlPortNode>();
                foreach (var node in nodes)
                {
                    // The source expression is worked out for every node, but only field elements
                    // and field attributes use it. It is the first expression child after the
                    // name.
                    var source = node.ChildNodes().Skip(1).FirstOrDefault(c => c is NavSyntax.ExpressionSyntax);
                    AbstractXmlPortNode item = KindOf(node) switch
                    {
                        "XmlPortTableElement" => AbstractXmlPortNode.NewTableElement(Name(node), ObjectRef(node, ObjectType.Table), XmlPortNodes(node.ChildNodes()), PropertiesAndTriggers(node)),
                        "XmlPortTextElement" => AbstractXmlPortNode.NewTextElement(Name(node), XmlPortNodes(node.ChildNodes()), PropertiesAndTriggers(node)),
                        "XmlPortFieldElement" => AbstractXmlPortNode.NewFieldElement(Name(node), p.Expr(source), XmlPortNodes(node.ChildNodes()), PropertiesAndTriggers(node), p.Pos(source)),
                        "XmlPortTextAttribute" => AbstractXmlPortNode.NewTextAttribute(Name(node), PropertiesAndTriggers(node)),
                        "XmlPortFieldAttribute" => AbstractXmlPortNode.NewFieldAttribute(Name(node), p.Expr(source), PropertiesAndTriggers(node), p.Pos(source)),
                        _ => null,
                    };
                    if (item != null) items.Add(XmlPortNode.NewXmlPortNodeItem(item, p.Positions(node)));
                }
                return Join(items, XmlPortNode.NoXmlPortNodes, XmlPortNode.NewXmlPortNodePair);
            }

            // ---- dotnet packages --------------------------------------------------------------

            DotNetAssembly AssemblyOf(Nav.SyntaxNode node)
            {
                var types = new List<DotNetTypeDeclaration>();
                foreach (var t in node.ChildNodes().Where(c => KindOf(c) == "DotNetTypeDeclaration"))
                {
                    var typeName = t.ChildNodes().FirstOrDefault(c => c is NavSyntax.NameSyntax);
                    // When the type name is itself a single identifier, it is also the first
                    // IdentifierNameSyntax child and has to be skipped to reach the alias. A
                    // dotted name is not an IdentifierNameSyntax, so no skip is needed.
                    var alias = t.ChildNodes().OfType<NavSyntax.IdentifierNameSyntax>().Skip(typeName is NavSyntax.IdentifierNameSyntax ? 1 : 0).FirstOrDefault();
                    var name = p.QName(typeName);
                    // The name a type is known by is its alias if it has one. Otherwise it is the
                    // last part of the type name: A.B.C with no alias is known as C. If the name
                    // has no parts at all, an empty identifier at the declaration is used.
                    var known = alias != null ? p.Id(alias) : name.Identifiers.IsEmpty ? new Identifier("", p.Pos(t)) : name.Identifiers[^1];
                    // The type name is stored as a member access expression, while the alias is
                    // stored on its own as an option. The alias is None when the declaration has
                    // none.
                    types.Add(DotNetTypeDeclaration.NewTypeDeclaration(known, DottedName(name, p.Positions(typeName)),
                        alias == null ? null : Some(p.Id(alias)), PropertiesAndTriggers(t), p.Positions(t)));
                }
                return DotNetAssembly.NewAssembly(Name(node), PropertiesAndTriggers(node),
                    Join(types, DotNetTypeDeclaration.NoTypeDeclarations, DotNetTypeDeclaration.NewTypeDeclarations), p.Positions(node));
            }

            /// <summary>A dotted type name as the member access expression it reads as.</summary>
            static Expression DottedName(QualifiedName name, ImmutableArray<Position> positions)
            {
                // Folds the name's parts from the left, so A.B.C becomes ((A . B) . C) and every
                // dot node gets the same positions. A name with one part is a bare identifier, and
                // a name with no parts stays Expression.Empty.
                Expression result = Expression.Empty;
                foreach (var id in name.Identifiers)
                    result = result.IsEmpty ? Expression.NewIdentifier(id) : Expression.NewBinaryOp(result, BinaryOperator.Dot, Expression.NewIdentifier(id), positions);
                return result;
            }
        }
    }
}
