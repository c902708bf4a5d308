using Vallavan.Folder;
using Vallavan.Index.Snapshot;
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

        var triggers = snapshot.Nodes.OfType<TriggerIndexNode<NodePath>>().Where(t => ViewModelProjection.ownedByObject(t.Context?.Value));
        var properties = snapshot.Nodes.OfType<PropertyIndexNode<NodePath>>().Where(p => ViewModelProjection.ownedByObject(p.Context?.Value));

        Assert.Equal(new[] { "OnInsert", "OnDelete" }, triggers.Select(t => t.Identifier.Name));
        Assert.Equal(new[] { "Caption", "DataClassification" }, properties.Select(p => p.Identifier.Name));
        // The field's trigger is read within the field (the page adds it to the field's row).
        var fieldTrigger = snapshot.Nodes.OfType<TriggerIndexNode<NodePath>>().Single(t => t.Identifier.Name == "OnValidate");
        Assert.IsType<NodePath.FieldStep>(fieldTrigger.Context.Value.StepItem.Parent);
    }

    [Fact]
    public void AnEnumsValuesAndAPagesAreasAreReadForTheirPages()
    {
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
                        field(No; Rec."No.") { }
                    }
                    area(FactBoxes) { }
                }
                actions
                {
                    area(Processing)
                    {
                        action(Release) { }
                    }
                }
            }
            """, "Demo.al").Objects;
        var snapshot = new ObjectSnapshotIndexNode<NodePath>(NodePath.NewTop(new ObjectMetadataStep(Guid.NewGuid(), 1)), objects.Head,
            NodePathContextBuilderModule.NodePathContextBuilder((Vallavan.Index.Symbol.WorkspaceSymbolIndex)null), RecursionControlModule.NoAl, SystemFields.All, true);
        Assert.Equal(new[] { (0, "Open"), (1, "Released") }, snapshot.Nodes.OfType<EnumValueIndexNode<NodePath>>().Select(v => (v.Node.Item1, v.Identifier.Name)));

        // The page's layout and actions sections, area by area, as the page shows them.
        var page = objects.Tail.Head;
        var layout = Assert.IsType<PageControlArea.PageControlAreas>(page.Layout.Value.Item1);
        Assert.Equal(new[] { "Content", "FactBoxes" }, new[] { layout.Item1, layout.Item2 }.Cast<PageControlArea.ControlArea>().Select(a => a.Item1.Name));
        Assert.Equal("No", ((PageControl.Control)((PageControlArea.ControlArea)layout.Item1).Item2).Item1.Identifier.Name);
        Assert.Equal("Processing", Assert.IsType<PageActionArea.ActionArea>(page.Actions.Value.Item1).Item1.Name);
    }
}
