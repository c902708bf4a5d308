/*
 * These tests parse source text with AlParser, build an ObjectSnapshotIndexNode over one parsed
 * object, and check how ViewModelProjection sorts the resulting declaration nodes into rows. One
 * test checks which triggers and properties belong to the object itself. Two tests check which
 * ones are grouped under a control, action, data item or element through controlDeclarations. The
 * last checks which row deepestHolding picks for a line offset. Each test builds its own snapshot,
 * passing a null WorkspaceSymbolIndex to the context builder, and the page's areas are also read
 * straight from the parsed syntax.
 */
using Vallavan.Folder;
using Vallavan.Index.Snapshot;
using Vallavan.Index.Symbol;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Library.Tests;

/// <summary>The object page: the language model folds the current object into its declarations, each
/// in its node path, and the page keeps the object's own triggers and properties (ViewModelProjection).</summary>
public sealed class ObjectPageTests
{
    [Fact]
    public void ATablesPageKeepsItsOwnTriggersAndPropertiesButNotItsFields()
    {
        // The table holds a field with its own Caption and OnValidate, so the object-level filter
        // below has something nested to leave out; Objects.Head is the only object parsed.
        var table = AlParser.ParseCompilationUnit("""
            table 50100 "Demo Customer"
            {
                Caption = 'Demo Customer';
                DataClassification = CustomerContent;
                fields
                {
                    field(1; "No."; Code[20])
                    {
                        Caption = 'No.';
                        trigger OnValidate()
                        begin
                        end;
                    }
                }
                keys
                {
                    key(PK; "No.") { Clustered = true; }
                }
                trigger OnInsert()
                begin
                end;

                trigger OnDelete()
                begin
                end;
            }
            """, "Demo Customer.Table.al").Objects.Head;
        // The declarations as the page reads them (ObjectContextViewModel.CreateSnapshotIndex).
        var snapshot = new ObjectSnapshotIndexNode<NodePath>(NodePath.NewTop(new ObjectMetadataStep(Guid.NewGuid(), 1)), table,
            NodePathContextBuilderModule.NodePathContextBuilder((Vallavan.Index.Symbol.WorkspaceSymbolIndex)null), RecursionControlModule.NoAl, SystemFields.All, true);

        // ownedByObject is asked about each node's path, which lets through OnInsert and OnDelete
        // but not OnValidate, whose path runs through the field.
        var triggers = snapshot.Nodes.OfType<TriggerIndexNode<NodePath>>().Where(t => ViewModelProjection.ownedByObject(t.Context?.Value));
        var properties = snapshot.Nodes.OfType<PropertyIndexNode<NodePath>>().Where(p => ViewModelProjection.ownedByObject(p.Context?.Value));

        // Assert.Equal compares sequences in order, so the triggers must come out in the order
        // they are written in the text.
        Assert.Equal(new[] { "OnInsert", "OnDelete" }, triggers.Select(t => t.Identifier.Name));
        // The field's own Caption is not in this list, only the table's two properties; a third
        // name here would mean the field's property had leaked to the object row.
        Assert.Equal(new[] { "Caption", "DataClassification" }, properties.Select(p => p.Identifier.Name));
        // The field's trigger is read within the field (the page adds it to the field's row).
        var fieldTrigger = snapshot.Nodes.OfType<TriggerIndexNode<NodePath>>().Single(t => t.Identifier.Name == "OnValidate");
        // The trigger's node path step has a FieldStep as its parent, which is how the page knows
        // to put OnValidate on the field's row.
        Assert.IsType<NodePath.FieldStep>(fieldTrigger.Context.Value.StepItem.Parent);
    }

    [Fact]
    public void AnEnumsValuesAndAPagesAreasWithTheirControlsAndActionsAreReadForTheirPages()
    {
        // The text parses to three objects in order: the enum (Head), the page (Tail.Head) and the
        // page extension (Tail.Tail.Head).
        var objects = AlParser.ParseCompilationUnit("""
            enum 50100 "Demo Status"
            {
                value(0; Open) { Caption = 'Open'; }
                value(1; Released) { Caption = 'Released'; }
            }
            page 50101 "Demo Card"
            {
                layout
                {
                    area(Content)
                    {
                        field(No; Rec."No.") { trigger OnValidate() begin end; }
                        group(General)
                        {
                            field(Name; Rec.Name) { }
                            label(Hint) { }
                        }
                        repeater(Lines) { field(Amount; Rec.Amount) { } }
                    }
                    area(FactBoxes)
                    {
                        part(Stats; "Demo Stats") { }
                        systempart(Notes; Notes) { }
                    }
                }
                actions
                {
                    area(Processing)
                    {
                        action(Release) { trigger OnAction() begin end; }
                        group(More)
                        {
                            action(Reopen) { }
                            separator(Line) { }
                        }
                    }
                }
            }
            pageextension 50102 "Demo Card Ext" extends "Demo Card"
            {
                layout { modify(No) { Visible = false; trigger OnAfterValidate() begin end; } }
                actions { modify(Release) { trigger OnAfterAction() begin end; } }
            }
            """, "Demo.al").Objects;
        // This snapshot covers only the enum; the page and extension get their own snapshots in
        // the local triggers function below.
        var snapshot = new ObjectSnapshotIndexNode<NodePath>(NodePath.NewTop(new ObjectMetadataStep(Guid.NewGuid(), 1)), objects.Head,
            NodePathContextBuilderModule.NodePathContextBuilder((Vallavan.Index.Symbol.WorkspaceSymbolIndex)null), RecursionControlModule.NoAl, SystemFields.All, true);
        // Item1 of each enum value's Node is the number written in value(0; Open), so each tuple
        // pairs that number with the value's name.
        Assert.Equal(new[] { (0, "Open"), (1, "Released") }, snapshot.Nodes.OfType<EnumValueIndexNode<NodePath>>().Select(v => (v.Node.Item1, v.Identifier.Name)));

        // The page's layout and action areas and what is in them, as the page's rows nest them.
        string controls(ConcretePageControl c) => c is ConcretePageControl.PageGroupControl g
            ? c.Identifier.Name + "(" + string.Join(" ", g.Item4.Flatten().Select(controls)) + ")" : c.Identifier.Name;
        // Both local functions recurse into groups and write a group as its name followed by its
        // children in parentheses. A repeater is handled as a group as well, giving
        // "Lines(Amount)". A label, a separator or a systempart is written as a bare name. Item4
        // of PageGroupControl and Item3 of PageActionGroup hold the nested members, which Flatten
        // turns into a sequence.
        string actions(ConcretePageAction a) => a is ConcretePageAction.PageActionGroup g
            ? a.Identifier.Name + "(" + string.Join(" ", g.Item3.Flatten().Select(actions)) + ")" : a.Identifier.Name;
        var page = objects.Tail.Head;
        // Each layout area is written as its name, a colon, then its controls; Layout.Value.Item1
        // holds the areas in the order they are written.
        Assert.Equal(new[] { "Content: No General(Name Hint) Lines(Amount)", "FactBoxes: Stats Notes" }, page.Layout.Value.Item1.Flatten()
            .Select(a => a.Item1.Name + ": " + string.Join(" ", a.Item2.Flatten().Select(controls))));
        Assert.Equal(new[] { "Processing: Release More(Reopen Line)" }, page.Actions.Value.Item1.Flatten()
            .Select(a => a.Item1.Name + ": " + string.Join(" ", a.Item2.Flatten().Select(actions))));
        // A field's and an action's triggers are read under their control and action, at their node paths,
        // and so are the triggers of a control and an action a page extension modifies.
        IEnumerable<string> triggers(AlObject o) => ViewModelProjection.controlDeclarations(new ObjectSnapshotIndexNode<NodePath>(NodePath.NewTop(new ObjectMetadataStep(Guid.NewGuid(), 2)), o,
            NodePathContextBuilderModule.NodePathContextBuilder((Vallavan.Index.Symbol.WorkspaceSymbolIndex)null), RecursionControlModule.NoAl, SystemFields.All, true))
            .Select(d => d.Key.Name + ": " + string.Join(" ", d.OfType<TriggerIndexNode<NodePath>>().Select(t => t.Identifier.Name)));
        // controlDeclarations gives one group per control or action that holds declarations, keyed
        // by its identifier, with layout groups before action groups. Controls such as Name or
        // Hint hold none and so produce no group.
        Assert.Equal(new[] { "No: OnValidate", "Release: OnAction" }, triggers(page));
        // In the extension, the groups are keyed by the modified control and action names.
        // modify(No) also holds Visible, but the OfType filter in triggers keeps only trigger
        // nodes, so just OnAfterValidate shows.
        Assert.Equal(new[] { "No: OnAfterValidate", "Release: OnAfterAction" }, triggers(objects.Tail.Tail.Head));
    }

    [Fact]
    public void AReportsAQuerysAndAnXmlportsElementsKeepTheirPropertiesAndTriggersAtTheirNodePaths()
    {
        // Four objects follow: a report, a query, an xmlport and a report extension, reached as
        // Head, Tail.Head, Tail.Tail.Head and Tail.Tail.Tail.Head.
        var objects = AlParser.ParseCompilationUnit("""
            report 50100 "Demo Report"
            {
                dataset
                {
                    dataitem(Customer; Customer)
                    {
                        RequestFilterFields = "No.";
                        column(No; "No.") { IncludeCaption = true; }
                        dataitem(Lines; "Sales Line")
                        {
                            trigger OnAfterGetRecord() begin end;
                        }
                        trigger OnPreDataItem() begin end;
                    }
                }
            }
            query 50101 "Demo Query"
            {
                elements
                {
                    dataitem(Item; Item)
                    {
                        DataItemTableFilter = Blocked = const(false);
                        column(ItemNo; "No.") { Caption = 'No.'; }
                        filter(Blocked; Blocked) { ColumnFilter = Blocked = const(false); }
                    }
                }
            }
            xmlport 50102 "Demo Export"
            {
                schema
                {
                    textelement(Root)
                    {
                        tableelement(Cust; Customer)
                        {
                            fieldelement(CustNo; Cust."No.") { trigger OnBeforePassField() begin end; }
                            fieldattribute(Name; Cust.Name) { Occurrence = Optional; trigger OnAfterAssignField() begin end; }
                            trigger OnAfterGetRecord() begin end;
                        }
                    }
                }
            }
            reportextension 50103 "Demo Report Ext" extends "Demo Report"
            {
                dataset
                {
                    modify(Customer)
                    {
                        RequestFilterHeading = 'Customers';
                        trigger OnAfterAfterGetRecord() begin end;
                    }
                }
            }
            """, "Demo.al").Objects;
        // Each element's properties and triggers, read under it at their node paths (a data item's
        // trigger at the fold's trigger step), by the element they are in.
        IEnumerable<string> owned(AlObject o) => ViewModelProjection.controlDeclarations(new ObjectSnapshotIndexNode<NodePath>(NodePath.NewTop(new ObjectMetadataStep(Guid.NewGuid(), 1)), o,
            NodePathContextBuilderModule.NodePathContextBuilder((Vallavan.Index.Symbol.WorkspaceSymbolIndex)null), RecursionControlModule.NoAl, SystemFields.All, true))
            .Select(d => d.Key.Name + ": " + string.Join(" ", d.Select(n => n.Context.Value.TryDeclarationIdentifier.Value.Name)));
        // Inner elements come before the element holding them: column No, then the nested data
        // item Lines, then Customer with its own property and trigger together, in the order they
        // are written.
        Assert.Equal(new[] { "No: IncludeCaption", "Lines: OnAfterGetRecord", "Customer: RequestFilterFields OnPreDataItem" }, owned(objects.Head));
        // The query filter Blocked is keyed like a column, and the data item Item's
        // DataItemTableFilter is listed after both of its members.
        Assert.Equal(new[] { "ItemNo: Caption", "Blocked: ColumnFilter", "Item: DataItemTableFilter" }, owned(objects.Tail.Head));
        // The text element Root holds no declarations of its own, so it has no group. The field
        // attribute Name lists its property before its trigger, as written.
        Assert.Equal(new[] { "CustNo: OnBeforePassField", "Name: Occurrence OnAfterAssignField", "Cust: OnAfterGetRecord" }, owned(objects.Tail.Tail.Head));
        // The modify in the report extension is keyed by the name of the data item it modifies.
        Assert.Equal(new[] { "Customer: RequestFilterHeading OnAfterAfterGetRecord" }, owned(objects.Tail.Tail.Tail.Head));
    }

    [Fact]
    public void AUsageOutsideCodeGoesToTheDeepestRowHoldingItsLine()
    {
        // The text is kept in a variable so lineOf can find offsets in the same string the parser
        // read.
        var text = """
            table 50100 "Demo Customer"
            {
                fields
                {
                    field(1; "No."; Code[20])
                    {
                        Caption = 'No.';
                    }
                }
                keys
                {
                    key(PK; "No.") { Clustered = true; }
                }
            }
            """;
        var table = AlParser.ParseCompilationUnit(text, "Demo Customer.Table.al").Objects.Head;
        // Unlike the snapshots in the other tests, this one passes SystemFields.None.
        var snapshot = new ObjectSnapshotIndexNode<NodePath>(NodePath.NewTop(new ObjectMetadataStep(Guid.NewGuid(), 1)), table,
            NodePathContextBuilderModule.NodePathContextBuilder((Vallavan.Index.Symbol.WorkspaceSymbolIndex)null), RecursionControlModule.NoAl, SystemFields.None, true);
        // The page's rows in their order, each at its node path: the object's own, then its declarations'.
        var key = snapshot.Nodes.OfType<KeyIndexNode<NodePath>>().Single();
        // The first row is the table itself, placed at the ObjectStep found in the key's path.
        // Every snapshot node follows at its own path, and casting to object gives all the tuples
        // one type.
        var rows = new[] { ((object)table, (NodePath)key.Context.Value.Descend.OfType<NodePath.ObjectStep>().Single()) }
            .Concat(snapshot.Nodes.Select(n => ((object)n, n.Context.Value))).ToList();
        // A usage's code line link names the start of its line.
        int lineOf(string written) => text.LastIndexOf('\n', text.IndexOf(written)) + 1;

        // lineOf gives the offset just after the newline before the first match, so the offset
        // passed here is the start of the key's line. Assert.Same requires the very key node from
        // the snapshot.
        Assert.Same(key, ViewModelProjection.deepestHolding(rows, lineOf("key(PK")));
        // The Caption line lies within both the field and its property; the property is the deeper
        // row and wins.
        Assert.Same(snapshot.Nodes.OfType<PropertyIndexNode<NodePath>>().Single(p => p.Identifier.Name == "Caption"), ViewModelProjection.deepestHolding(rows, lineOf("Caption")));
        // The field's opening line is held by the field and by none of its members, so the field
        // node is the answer.
        Assert.IsType<FieldIndexNode<NodePath>>(ViewModelProjection.deepestHolding(rows, lineOf("field(1")));
        // A line in no declaration has no row (the object's own holds none).
        Assert.Null(ViewModelProjection.deepestHolding(rows, lineOf("keys")));
    }
}
