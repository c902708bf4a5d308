/*
 * Loads the fixture folder's symbol index and checks, for a table and a codeunit, that the
 * object's own path gives an object reference to it. Each top-level declaration's path, and each
 * of its children's, gives an external reference made of the object's qualified name and that
 * declaration's reference. The top path, which ends at no declaration, gives null.
 */
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Semantics.PrismPath;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Language.Tests;

/// <summary>The declaration an object page element stands for, read from its node path.</summary>
public class NodePathDeclarationReferenceTests : IClassFixture<WorkspaceFolder>
{
    readonly WorkspaceSymbolIndex index;

    public NodePathDeclarationReferenceTests(WorkspaceFolder folder) => index = WorkspaceSymbolIndex.LoadFolder(folder.Root);

    [Theory]
    [InlineData(ObjectType.Table, "Demo Customer")]
    [InlineData(ObjectType.Codeunit, "Demo Customer Mgt.")]
    public void EveryDeclarationsPathNamesItFromOutsideItsObject(ObjectType type, string name)
    {
        // The object is looked up by type and name within the app whose id the fixture defines.
        var symbol = index.TryContextFreeObjectSymbol(new QualifiedObjectReference(Guid.Parse(WorkspaceFolder.AppId), ObjectReference.Of(type, name))).Item;
        var node = index.Object(symbol);
        var self = node.QualifiedNameReference;

        var objectPath = Declarations.ObjectPath(node.ModuleId, symbol, node.Object);
        Assert.Equal(DeclarationReference.NewObjectReference(self), objectPath.TryDeclarationReference(index).Value);

        var declarations = Declarations.Of(node.ModuleId, symbol, node.Object).ToList();
        var all = declarations.Concat(declarations.SelectMany(d => d.Children)).ToList();
        Assert.NotEmpty(all);
        foreach (var declaration in all)
            Assert.Equal(DeclarationReference.NewExternalReference(self, declaration.Reference), declaration.Path.TryDeclarationReference(index).Value);
    }

    [Fact]
    public void APathEndingAtNoDeclarationHasNone()
    {
        Assert.Null(NodePath.Top.TryDeclarationReference(index));
    }
}
