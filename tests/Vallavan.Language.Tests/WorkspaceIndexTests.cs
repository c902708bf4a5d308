/*
 * Writes a small AL workspace to a temp folder and checks what a WorkspaceSymbolIndex built over
 * it reports. The folder holds an app.json, a table, a codeunit, a table extension and a file with
 * a syntax error. xUnit shares one WorkspaceFolder across the class and disposes it after the last
 * test. It builds a new test class for each test, so each test loads its own index from the files
 * on disk in the constructor. The tests check the module read from app.json, lookup by name and
 * id, resolved references and dependency edges, procedure details and text positions, the broken
 * file's diagnostics, reading an object's source, and prism path resolution in both directions.
 */
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Semantics.PrismPath;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Language.Tests;

/// <summary>A workspace folder written by the test: an app.json, a table, a codeunit that uses
/// the table, a table extension, and a file with a syntax error.</summary>
public sealed class WorkspaceFolder : IDisposable
{
    /// <summary>
    /// The app.json below is written with this id, and tests parse it to qualify object references
    /// and to compare module ids.
    /// </summary>
    public const string AppId = "5d7a2c4e-1f0b-4a8e-9c3d-2b6f8e1a0c11";

    /// <summary>
    /// A table with three fields, two keys and an OnInsert trigger. Its namespace line puts the
    /// object on the file's third line, so offsets and object-relative line numbers differ for it.
    /// </summary>
    public const string TableText =
        "namespace Demo.Sales;\n" +
        "\n" +
        "table 50100 \"Demo Customer\"\n" +
        "{\n" +
        "    Caption = 'Demo Customer';\n" +
        "    DataClassification = CustomerContent;\n" +
        "    fields\n" +
        "    {\n" +
        "        field(1; \"No.\"; Code[20]) { Caption = 'No.'; }\n" +
        "        field(2; Name; Text[100]) { }\n" +
        "        field(3; Blocked; Boolean) { ObsoleteState = Pending; }\n" +
        "    }\n" +
        "    keys\n" +
        "    {\n" +
        "        key(PK; \"No.\") { Clustered = true; }\n" +
        "        key(ByName; Name) { }\n" +
        "    }\n" +
        "    trigger OnInsert()\n" +
        "    begin\n" +
        "        Name := UpperCase(Name);\n" +
        "    end;\n" +
        "}\n";

    public const string CodeunitText =
        "namespace Demo.Sales;\n" +
        "\n" +
        "codeunit 50101 \"Demo Customer Mgt.\"\n" +
        "{\n" +
        "    Access = Internal;\n" +
        "\n" +
        "    var\n" +
        "        LastCustomer: Record \"Demo Customer\";\n" +
        "\n" +
        "    [IntegrationEvent(false, false)]\n" +
        "    local procedure OnBeforeRename(var Customer: Record \"Demo Customer\"; NewName: Text[100]; var Handled: Boolean)\n" +
        "    begin\n" +
        "    end;\n" +
        "\n" +
        "    procedure Rename(CustomerNo: Code[20]; NewName: Text[100]) Renamed: Boolean\n" +
        "    var\n" +
        "        Customer: Record \"Demo Customer\";\n" +
        "        Handled: Boolean;\n" +
        "    begin\n" +
        "        OnBeforeRename(Customer, NewName, Handled);\n" +
        "        if not Customer.Get(CustomerNo) then\n" +
        "            exit(false);\n" +
        "        Customer.Name := NewName;\n" +
        "        exit(Customer.Modify(true));\n" +
        "    end;\n" +
        "}\n";

    /// <summary>
    /// Has no namespace line and adds field 50100 Region, which a field search on the base table is
    /// expected to find.
    /// </summary>
    public const string ExtensionText =
        "tableextension 50102 \"Demo Customer Ext\" extends \"Demo Customer\"\n" +
        "{\n" +
        "    fields\n" +
        "    {\n" +
        "        field(50100; Region; Code[10]) { }\n" +
        "    }\n" +
        "}\n";

    // The procedure's parameter list is not closed: the parser reports it and still reads the
    // object.
    public const string BrokenText =
        "codeunit 50103 \"Broken Thing\"\n" +
        "{\n" +
        "    procedure Run(Value: Integer\n" +
        "    begin\n" +
        "    end;\n" +
        "}\n";

    /// <summary>
    /// A fresh GUID in "N" form gives each fixture its own folder under the temp path.
    /// </summary>
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "vallavan-language-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Four .al sources go under src, two of them nested in src/Sales. The first test expects
    /// exactly four objects, so the file under .alpackages must not be indexed.
    /// </summary>
    public WorkspaceFolder()
    {
        Directory.CreateDirectory(Path.Combine(Root, "src", "Sales"));
        Directory.CreateDirectory(Path.Combine(Root, ".alpackages"));
        // One id range, 50100 to 50149, which the first test checks against 50120.
        File.WriteAllText(Path.Combine(Root, "app.json"),
            "{ \"id\": \"" + AppId + "\", \"name\": \"Demo App\", \"publisher\": \"Demo Publisher\", \"version\": \"1.2.3.4\"," +
            "  \"idRanges\": [ { \"from\": 50100, \"to\": 50149 } ] }");
        File.WriteAllText(Path.Combine(Root, "src", "Sales", "DemoCustomer.Table.al"), TableText);
        File.WriteAllText(Path.Combine(Root, "src", "Sales", "DemoCustomerMgt.Codeunit.al"), CodeunitText);
        File.WriteAllText(Path.Combine(Root, "src", "DemoCustomerExt.TableExt.al"), ExtensionText);
        File.WriteAllText(Path.Combine(Root, "src", "Broken.Codeunit.al"), BrokenText);
        // A symbol package folder holds no workspace source.
        File.WriteAllText(Path.Combine(Root, ".alpackages", "Ignored.al"), "codeunit 1 Ignored { }");
    }

    /// <summary>
    /// The recursive delete also removes the nested src and .alpackages folders.
    /// </summary>
    public void Dispose() => Directory.Delete(Root, true);
}

public class WorkspaceIndexTests : IClassFixture<WorkspaceFolder>
{
    /// <summary>
    /// The folder shared by every test of the class.
    /// </summary>
    readonly WorkspaceFolder folder;
    /// <summary>
    /// Built by this instance's constructor, so no test sees another test's index.
    /// </summary>
    readonly WorkspaceSymbolIndex index;

    public WorkspaceIndexTests(WorkspaceFolder folder)
    {
        this.folder = folder;
        // Loading here means every test starts from an index read only from the fixture's files.
        index = WorkspaceSymbolIndex.LoadFolder(folder.Root);
    }

    /// <summary>
    /// Qualifies the reference with the fixture's app id and takes the option's Item. When the
    /// index lacks the name, the option is None (null from C#), so the test fails on an exception
    /// instead of getting a default symbol.
    /// </summary>
    int Symbol(ObjectType type, string name) =>
        index.TryContextFreeObjectSymbol(new QualifiedObjectReference(Guid.Parse(WorkspaceFolder.AppId), ObjectReference.Of(type, name))).Item;

    [Fact]
    public void OpeningTheFolderIndexesEveryObjectOfTheModule()
    {
        // Table, codeunit, extension and broken codeunit; the .alpackages codeunit is left out.
        Assert.Equal(4, index.ObjectCount);
        var module = Assert.Single(index.AllModules);
        Assert.Equal(Guid.Parse(WorkspaceFolder.AppId), module.Id);
        Assert.Equal("Demo App", module.Name);
        Assert.Equal(new Version(1, 2, 3, 4), module.Version);
        // 50120 lies inside the single range 50100–50149.
        Assert.True(Assert.Single(module.IdRanges).Contains(50120));

        var table = index.Object(Symbol(ObjectType.Table, "Demo Customer"));
        Assert.Equal(50100, table.Id.Item);
        Assert.Equal(module.Id, table.ModuleId);
        // Taken from the file's "namespace Demo.Sales;" line.
        Assert.Equal("Demo.Sales", table.Namespace.Value.ToString());
        Assert.Equal(new[] { "No.", "Name", "Blocked" }, table.Fields.Select(f => f.Name));
        Assert.Equal(new[] { 1, 2, 3 }, table.Fields.Select(f => f.Index));
        // Head is the first declared field, "No."; Last() on the next line is Blocked, the field
        // marked ObsoleteState = Pending.
        Assert.Equal("Code[20]", table.Fields.Head.TypeDefinition.ToString());
        Assert.Equal(ObsoleteState.Pending, table.Fields.Last().ObsoleteState);
        Assert.Equal(new[] { "PK", "ByName" }, table.Keys.Select(k => k.Name));
        // PK is declared first with Clustered = true.
        Assert.True(table.Keys.Head.IsPrimaryKey && table.Keys.Head.IsClustered);
        Assert.Equal("OnInsert", Assert.Single(table.Triggers).Name);
        // The value is read as the bare enum literal, with no type prefix.
        Assert.Equal("CustomerContent", table.TryEnumLiteralProperty("DataClassification").Value);
    }

    [Fact]
    public void ObjectsAreFoundByIdAndByNameInAnyCase()
    {
        // A lowercase name still matches, so name lookup ignores case. Lookup yields a sequence,
        // and Single requires exactly one hit.
        var byName = index.Lookup(ObjectType.Codeunit, "demo customer mgt.").Single();
        var byId = index.Lookup(ObjectType.Codeunit, 50101).Single();
        Assert.Equal(byName, byId);
        Assert.Equal("Demo Customer Mgt.", index.Name(byId));
        // The same name under its namespace, and a name of another type, are told apart.
        Assert.Equal(byId, index.Lookup(ObjectType.Codeunit, "Demo.Sales.\"Demo Customer Mgt.\"").Single());
        // 50101 is the codeunit's id, so a table lookup with it finds nothing: the object type is
        // part of the key.
        Assert.Empty(index.Lookup(ObjectType.Table, 50101));
        // The full format is type, id and the quoted name.
        Assert.Equal("Codeunit 50101 \"Demo Customer Mgt.\"", index.Format(byId, ObjectReferenceFormat.Full));
    }

    [Fact]
    public void ReferencesInAnObjectResolveToTheObjectsTheyName()
    {
        var codeunit = Symbol(ObjectType.Codeunit, "Demo Customer Mgt.");
        var table = Symbol(ObjectType.Table, "Demo Customer");
        // LastCustomer is the only variable in the codeunit's global var section.
        var variable = Assert.Single(index.Object(codeunit).Variables);
        Assert.Equal("LastCustomer", variable.Name);
        var recordType = Assert.IsType<TypeDefinition.TypeRecord>(variable.TypeDefinition);
        // The record type's object reference is resolved in the codeunit's context and must give
        // the table's symbol.
        Assert.Equal(table, index.TryObjectSymbol(codeunit, variable.TypeDefinition.TryObjectRef.Value).Item);
        // A scope over the record variable's type reaches the table; one over the table itself too.
        var recordScope = new Vallavan.Semantics.ScopeModule.Scope(codeunit, null) { TypeDefinition = FSharpOption<TypeDefinition>.Some(variable.TypeDefinition) };
        // The scope carries the record type, so TryTableSymbol follows it to the table.
        Assert.Equal(table, recordScope.TryTableSymbol(index).Item);
        // A scope on the table itself needs no type to reach the table.
        Assert.Equal(table, new Vallavan.Semantics.ScopeModule.Scope(table, null).TryTableSymbol(index).Item);
        // A codeunit scope with no type has no table, so the result is None.
        Assert.True(new Vallavan.Semantics.ScopeModule.Scope(codeunit, null).TryTableSymbol(index).IsNone);

        // The extension extends the table, and the table's field search reaches its fields.
        var extension = Symbol(ObjectType.TableExtension, "Demo Customer Ext");
        Assert.Equal(table, index.TryBaseObjectSymbol(extension).Item);
        // Region is declared only in the extension, with index 50100, yet the search starts from
        // the base table's reference.
        Assert.Equal(50100, index.SearchField(ObjectReference.Of(ObjectType.Table, "Demo Customer"), "Region").Value.Index);
        // The record type keeps the name as written in the variable declaration, with no namespace
        // added.
        Assert.Equal("Demo Customer", recordType.reference.qname.ToString());

        // The object graph holds the same dependencies, both ways.
        Assert.Contains(table, index.GetObjectDependencyTargetsSeq(codeunit, Vallavan.Index.ObjectDependencyKind.RecordVariable));
        // Checks the reverse edge of the dependency above, from the table back to the codeunit.
        Assert.Contains(codeunit, index.GetObjectDependencySourcesSeq(table, Vallavan.Index.ObjectDependencyKind.RecordVariable));
        // The extension has exactly one Extends target, the base table.
        Assert.Equal(new[] { table }, index.GetObjectDependencyTargetsSeq(extension, Vallavan.Index.ObjectDependencyKind.Extends));
    }

    [Fact]
    public void AProcedureKeepsItsParametersReturnValueScopeAttributesAndPosition()
    {
        var codeunit = index.Object(Symbol(ObjectType.Codeunit, "Demo Customer Mgt."));
        // Procedures keep their declaration order.
        Assert.Equal(new[] { "OnBeforeRename", "Rename" }, codeunit.Procedures.Select(p => p.Name));

        var publisher = codeunit.Procedures.Head;
        Assert.True(publisher.Scope.IsLocal);
        Assert.True(publisher.IsEventPublisher);
        Assert.Equal("IntegrationEvent", Assert.Single(publisher.Annotations).Identifier.Name);
        // var Customer, NewName by value, var Handled: true, false, true.
        Assert.Equal(new[] { true, false, true }, publisher.Parameters.Select(p => p.IsByReference));

        var rename = codeunit.Procedures.Last();
        // Rename has no access keyword and counts as global.
        Assert.True(rename.Scope.IsGlobal);
        Assert.Equal(new[] { "CustomerNo", "NewName" }, rename.Parameters.Select(p => p.Name));
        Assert.Equal(new[] { "Code[20]", "Text[100]" }, rename.Parameters.Select(p => p.TypeDefinition.ToString()));
        // ReturnType is an option; NamedReturn pairs the return value's identifier with its type.
        var named = Assert.IsType<ReturnType.NamedReturn>(rename.ReturnType.Value);
        Assert.Equal("Renamed", named.Item1.Name);
        Assert.Equal(TypeDefinition.TypeBoolean, named.Item2);
        // The procedure's Variables are its locals, not the codeunit's global LastCustomer.
        Assert.Equal(new[] { "Customer", "Handled" }, rename.Variables.Select(v => v.Name));

        // Positions are offsets into the file's text and zero-based lines from the object's first line.
        var text = WorkspaceFolder.CodeunitText;
        var name = rename.Identifier.Position;
        // StartIndex is an offset into the whole file text, namespace lines included.
        Assert.Equal(text.IndexOf("Rename(CustomerNo"), name.StartIndex);
        // StopIndex is inclusive: for "Rename" it is the start plus 5.
        Assert.Equal(name.StartIndex + "Rename".Length - 1, name.StopIndex);
        Assert.Equal(12, name.Line);
        var parameter = rename.Parameters.Last().Identifier.Position;
        // The parameter's position starts at its own name, not at the opening parenthesis.
        Assert.Equal(text.IndexOf("NewName: Text[100]) Renamed"), parameter.StartIndex);
        // The procedure's span starts on its header line: the line that holds its StartIndex
        // begins where "    procedure Rename" does.
        Assert.Equal(text.IndexOf("    procedure Rename"), text.LastIndexOf('\n', rename.Position.StartIndex) + 1);
        // The first "end;\n}" in the text is Rename's end before the closing brace. Adding 3
        // points at the ';', so the span takes in the whole "end;".
        Assert.Equal(text.IndexOf("end;\n}") + 3, rename.Position.StopIndex);
    }

    [Fact]
    public void TheBrokenFileReportsItsSyntaxErrorAndTheOthersNone()
    {
        // Picks the unit whose file name is the broken file's.
        var broken = index.CompilationUnits.Single(u => u.Filestamp.Path.LastName.ToString() == "Broken.Codeunit.al");
        // The unit is flagged for its syntax error even though it was still parsed.
        Assert.True(broken.HasException);
        // The missing ')' is reported where the parser found 'begin' instead.
        var error = Assert.Single(broken.Diagnostics, d => d.IsError);
        Assert.Equal("AL0104", error.Id);
        Assert.Contains("')' expected", error.Message);
        // The parser reports the missing ')' at the offset of "begin".
        Assert.Equal(WorkspaceFolder.BrokenText.IndexOf("begin"), error.Position.StartIndex);
        Assert.Equal(3, error.Position.Line);
        // The index-wide count equals this file's count, since no other file has errors.
        Assert.Equal(broken.ErrorCount, index.CompilationUnitErrorCount);
        Assert.All(index.CompilationUnits.Where(u => u != broken), u => Assert.False(u.HasException));

        // The broken object is still in the index, with what could be read of it.
        var brokenObject = index.Object(Symbol(ObjectType.Codeunit, "Broken Thing"));
        // The unclosed parameter list still leaves Run readable.
        Assert.Equal("Run", Assert.Single(brokenObject.Procedures).Name);
        // Same checks identity: the index hands back the very Filestamp object the unit holds.
        Assert.Same(broken.Filestamp, index.CompilationUnit(brokenObject.Symbol).Filestamp);

        // Each object's file, its module and its namespace (none for the global namespace).
        var file = index.TryGetCompilationUnitFile(brokenObject.Symbol).Value;
        // The parse result is Ok despite the error: the error is carried as a diagnostic, not as
        // an Error result.
        Assert.True(file.Type.IsStatic && file.CompilationUnit.IsOk);
        // The broken file has no namespace line, and its None namespace reads as null from C#.
        Assert.Null(file.CompilationUnit.ResultValue.Namespace);
        // The file's path maps back to the fixture's module id.
        Assert.Equal(Guid.Parse(WorkspaceFolder.AppId), index.TryGetCompilationUnitModule(file.Filestamp.Path).Value);
        // The solution diagnostics page's rows (CompilationUnitViewModel.HasException, ShortMessage):
        // the broken file, and only it, gives an error with its parse message.
        var failed = Assert.Single(index.CompilationUnitFiles, f => index.TryGetIndexFileError(f.Filestamp.Path) is not null);
        // The only file with an index error is the broken codeunit's file.
        Assert.Equal(file, failed);
        Assert.Contains(error.Message, index.TryGetIndexFileError(failed.Filestamp.Path).Value.Message);
        var tableFile = index.TryGetCompilationUnitFile(Symbol(ObjectType.Table, "Demo Customer")).Value;
        // The table file's parse result carries its declared namespace.
        Assert.Equal("Demo.Sales", tableFile.CompilationUnit.ResultValue.Namespace.Value.ToString());
        // Four source files; the .alpackages file is not among them.
        Assert.Equal(4, index.CompilationUnitFiles.Count());
    }

    [Fact]
    public void AnObjectsSourceAndSyntaxAreReadByItsReference()
    {
        // The store reads objects through this index.
        var store = new Vallavan.Index.ObjectStore(index);
        var table = ObjectReference.Of(ObjectType.Table, "Demo Customer");
        // Get returns the full file text, namespace lines included, not just the object.
        Assert.Equal(WorkspaceFolder.TableText, store.Get(table));
        Assert.Equal(50100, store.Load(table).Id.Item);
        Assert.False(index.Pickup(table).ParseError);
        // 50103 is the broken codeunit.
        Assert.True(index.Pickup(ObjectReference.Of(ObjectType.Codeunit, 50103)).ParseError);
        Assert.Equal(Guid.Parse(WorkspaceFolder.AppId), index.TryPickup(ObjectReference.Of(ObjectType.Table, 50100)).Value.Module);
        // TryPickup gives null for an unknown object. No table has id 1; the only object with that
        // id is the ignored package codeunit.
        Assert.Null(index.TryPickup(ObjectReference.Of(ObjectType.Table, 1)));
    }

    [Fact]
    public void APathNamesADeclarationAndResolvesBackToIt()
    {
        // Spaces in the object name are percent-encoded in the URI.
        var path = Vallavan.Syntax.PrismPath.PrismPathModule.parseUriString("prism:/Codeunit/Demo%20Customer%20Mgt./Procedure/Rename/Parameter/NewName", true);
        // The result is a Result wrapping an option: Ok with Some when a declaration is found.
        var resolved = PrismPathResolution.resolve(path, null, index);
        Assert.True(resolved.IsOk);
        var reference = Assert.IsType<Vallavan.Semantics.DeclarationReference.ExternalReference>(resolved.ResultValue.Value);
        // An external reference pairs the owning object with a reference to the declaration inside
        // it.
        Assert.Equal("Demo Customer Mgt.", reference.Item1.Object.Reference.qname.ToString());
        var parameter = Assert.IsType<Vallavan.Semantics.DeclarationReference.ParameterDeclarationReference>(reference.Item2);
        Assert.Equal("NewName", parameter.Item1.Identifier.Name);
        Assert.Equal("Text[100]", parameter.Item1.Type.ToString());
        Assert.Equal("NewName", reference.Link.Localize.TryKeyIdentifier.Value.Name);

        // The node path of the same parameter, and its path again (with the object's namespace).
        var nodePath = Microsoft.FSharp.Control.FSharpAsync.RunSynchronously(PrismPathResolution.resolveAsync(path, index), null, null).ResultValue.Value;
        // The node path ends at the parameter's step.
        Assert.IsType<Vallavan.Semantics.NodePath.ParameterStep>(nodePath);
        var qualified = PrismPathResolution.nodePathToPrismPath(nodePath, QNaming.Qualified, index);
        // The qualified form prefixes the namespace, quotes the name (%22) and drops the slash
        // after "prism:".
        Assert.Equal("prism:Codeunit/Demo.Sales.%22Demo%20Customer%20Mgt.%22/Procedure/Rename/Parameter/NewName", qualified.UriString);
        // The qualified path resolves to the same declaration as the path it was built from.
        Assert.Equal(resolved.ResultValue.Value, PrismPathResolution.resolve(qualified, null, index).ResultValue.Value);

        // A place in the object's text gives the node path of the declaration named there.
        var symbol = Symbol(ObjectType.Codeunit, "Demo Customer Mgt.");
        // A text offset inside the local Handled declaration of Rename.
        var key = WorkspaceFolder.CodeunitText.IndexOf("Handled: Boolean;");
        var local = PrismPathHelpers.tryNodePath(symbol, key, new ModuleItem<AlObject>(index.ModuleId(symbol), index.Object(symbol).Object)).Item;
        Assert.Equal("Handled", local.TryDeclarationIdentifier.Value.Name);
        // Up is the enclosing step, here Rename's procedure step.
        Assert.IsType<Vallavan.Semantics.NodePath.ProcedureStep>(local.Up);

        // An object alone resolves to no declaration; unknown names and kinds are told apart.
        var objectOnly = Vallavan.Syntax.PrismPath.PrismPathModule.parseUriString("prism:/Table/50100", true);
        // A path naming only an object still resolves Ok, to no declaration.
        Assert.True(PrismPathResolution.resolve(objectOnly, null, index).IsOk);
        Assert.Equal(ObjectReference.Of(ObjectType.Table, 50100), PrismPathResolution.tryObjectReference(objectOnly).Value);
        var missing = PrismPathResolution.resolve(Vallavan.Syntax.PrismPath.PrismPathModule.parseUriString("prism:/Table/50100/Field/Missing", true), null, index);
        // A known kind with a missing name gives NotFound.
        Assert.True(missing.IsError && missing.ErrorValue.IsNotFound);
        var unknownKind = PrismPathResolution.resolve(Vallavan.Syntax.PrismPath.PrismPathModule.parseUriString("prism:/Table/50100/Widget/X", true), null, index);
        // An unknown step kind gives a ValidationError instead.
        Assert.True(unknownKind.IsError && unknownKind.ErrorValue.IsValidationError);
        var field = PrismPathResolution.resolve(Vallavan.Syntax.PrismPath.PrismPathModule.parseUriString("prism:/Table/50100/Field/Name", true), null, index);
        Assert.Equal("Name", field.ResultValue.Value.Localize.TryGetIdentifier.Value.Name);
    }
}
