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
    }
}
