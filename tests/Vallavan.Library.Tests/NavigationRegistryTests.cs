using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Library.Tests;

/// <summary>The places an object page registers as it is made (LocalNavigationRegistry), and the line a
/// go to a declaration finds by its link's navigation key.</summary>
public sealed class NavigationRegistryTests : IDisposable
{
    readonly string root = Path.Combine(Path.GetTempPath(), "vallavan-navigation-" + Guid.NewGuid().ToString("N"));

    public NavigationRegistryTests()
    {
        Directory.CreateDirectory(root);
        File.WriteAllText(Path.Combine(root, "app.json"), "{ \"id\": \"0b6f3c1e-9d2a-4e57-8c14-7a5e2d9f6b30\", \"name\": \"Nav App\", \"publisher\": \"Demo\", \"version\": \"1.0.0.0\" }");
        File.WriteAllText(Path.Combine(root, "Posting.Codeunit.al"), "codeunit 50500 \"Nav Posting\"\n{\n    procedure Check()\n    var\n        i: Integer;\n    begin\n    end;\n\n    procedure Post()\n    var\n        i: Integer;\n    begin\n    end;\n}\n");
    }

    public void Dispose() => Directory.Delete(root, true);

    sealed class Line : ITreeNode
    {
        public ITreeNode Parent { get; set; }
    }

    static Link procedure(string name) => Link.NewProcedureLink(Identifier.Of(name), FSharpValueOption<Identifier>.ValueNone, CodeUsageFlags.None);

    [Fact]
    public void ARegisteredDeclarationsLinkGivesBackItsLineAndTheNextPageRegistersWithoutDuplicates()
    {
        var index = WorkspaceSymbolIndex.LoadFolder(root);
        var codeunit = index.Object(index.Lookup(ObjectType.Codeunit, "Nav Posting").Single()).QualifiedNameReference;
        var registry = new LocalNavigationRegistry(index, Serilog.Core.Logger.None);
        var declared = procedure("Post").Globalize(codeunit);
        var first = new Line();
        registry.RegisterLink(declared, first);

        // A usage may write the name in another case: it is the same place.
        var usage = procedure("POST").Globalize(codeunit);
        Assert.Same(first, registry.TryNavigationTarget(usage.NavigationKey(index).Item).Value.Node);

        // The object's page made again registers in the emptied registry: the first page's place is no duplicate.
        registry.Clear();
        var second = new Line();
        registry.RegisterLink(declared, second);
        Assert.False(registry.HasErrors);
        Assert.Same(second, registry.TryNavigationTarget(usage.NavigationKey(index).Item).Value.Node);
    }

    [Fact]
    public void ALinkToAnObjectNamedWithADotOrWithNoModuleLandsOnTheRegisteredPlace()
    {
        File.WriteAllText(Path.Combine(root, "Entry.Table.al"), "table 50501 \"Cust. Ledger Entry\"\n{\n    procedure Post()\n    begin\n    end;\n}\n");
        var index = WorkspaceSymbolIndex.LoadFolder(root);
        var table = index.Object(index.Lookup(ObjectType.Table, "Cust. Ledger Entry").Single()).QualifiedNameReference;
        var registry = new LocalNavigationRegistry(index, Serilog.Core.Logger.None);
        var line = new Line();
        registry.RegisterLink(procedure("Post").Globalize(table), line);

        // A flows row names its object through ObjectReference.Of, which reads the name as dotted.
        var dotted = new QualifiedObjectReference(table.Module, ObjectReference.Of(ObjectType.Table, "Cust. Ledger Entry"));
        Assert.Same(line, registry.TryNavigationTarget(procedure("Post").Globalize(dotted).NavigationKey(index).Item).Value.Node);
        // A usage or a breadcrumb may name it with no module.
        var noModule = new QualifiedObjectReference(Guid.Empty, table.Object);
        Assert.Same(line, registry.TryNavigationTarget(procedure("Post").Globalize(noModule).NavigationKey(index).Item).Value.Node);
    }

    [Fact]
    public void SameNamedLocalsOfTwoProceduresAreEachTheirOwnPlace()
    {
        var index = WorkspaceSymbolIndex.LoadFolder(root);
        var codeunit = index.Object(index.Lookup(ObjectType.Codeunit, "Nav Posting").Single());
        var registry = new LocalNavigationRegistry(index, Serilog.Core.Logger.None);
        var locals = codeunit.Procedures.Select(p => p.Variables.Single()).ToList();
        var lines = locals.Select(v => { var line = new Line(); registry.RegisterLink(Link.NewVariableLink(v.Identifier).Globalize(codeunit.QualifiedNameReference), line); return line; }).ToList();
        Assert.False(registry.HasErrors);

        // A go to the local (a name clicked in the code) follows its declaration reference's link.
        for (var k = 0; k < locals.Count; k++)
        {
            var goTo = DeclarationReference.NewVariableDeclarationReference(new TypedIdentifier(locals[k].Identifier, locals[k].TypeDefinition), VariableScope.Local).Link.Globalize(codeunit.QualifiedNameReference);
            Assert.Same(lines[k], registry.TryNavigationTarget(goTo.NavigationKey(index).Item).Value.Node);
        }
    }
}
