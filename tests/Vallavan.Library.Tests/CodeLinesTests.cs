/*
 * Builds a temp workspace with a codeunit, two tables, a page and a report, loads a
 * WorkspaceSymbolIndex over it, and turns a procedure, trigger or report column into numbered code
 * lines with CodeColoring. Snapshot walks an object's index nodes. The procedure, trigger or
 * column node found there supplies the body parts, the start line and the Context node path that
 * CodeColoring.Options need. The tests then check each line's object and procedure line numbers
 * and which declaration every identifier or TransferFields token resolves to. xUnit builds a new
 * instance per test, so each test has its own folder, which Dispose deletes.
 */
using Vallavan.Folder;
using Vallavan.Index.Snapshot;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;

namespace Vallavan.Library.Tests;

/// <summary>A procedure's body (or a report column's expression) as the object page shows it (CodeColoringView.procedureBody2CodeLines):
/// a line per line of code, numbered in the object and in the procedure, each name resolved where it stands.</summary>
public sealed class CodeLinesTests : IDisposable
{
    /// <summary>
    /// A new folder for each test instance, so one test's extra files never reach another.
    /// </summary>
    readonly string root = Path.Combine(Path.GetTempPath(), "vallavan-codelines-" + Guid.NewGuid().ToString("N"));

    public CodeLinesTests()
    {
        Directory.CreateDirectory(root);
        // No idRanges are written; these tests do not need them.
        File.WriteAllText(Path.Combine(root, "app.json"), "{ \"id\": \"6e1d2f8b-3c45-4d9f-8a72-1b8c4d0e3f26\", \"name\": \"Code App\", \"publisher\": \"Demo\", \"version\": \"1.0.0.0\" }");
        // The codeunit starts below the lines of its namespace.
        File.WriteAllText(Path.Combine(root, "Posting.Codeunit.al"), "namespace Demo.Posting;\n\nusing Demo.Sales;\n\n" +
            "codeunit 50400 \"Code Posting\"\n{\n    procedure Post()\n    var\n        Total: Decimal;\n        Cust: Record \"Code Customer\";\n        Cont: Record \"Code Contact\";\n    begin\n" +
            "        Total := 1; // one\n        Message('%1', Total);\n        Cust.TransferFields(Cont);\n    end;\n}\n");
        // A plain table that the codeunit, the contact table and the page use as a record type.
        File.WriteAllText(Path.Combine(root, "Customer.Table.al"), "table 50401 \"Code Customer\"\n{\n    fields\n    {\n        field(1; \"No.\"; Code[20]) { }\n    }\n}\n");
        // The contact's OnInsert trigger has locals of its own.
        File.WriteAllText(Path.Combine(root, "Contact.Table.al"), "table 50402 \"Code Contact\"\n{\n    fields\n    {\n        field(1; \"No.\"; Code[20]) { }\n    }\n\n" +
            "    trigger OnInsert()\n    var\n        Cust: Record \"Code Customer\";\n        Cont: Record \"Code Contact\";\n    begin\n        Cust.TransferFields(Cont);\n        Cust.TransferFields(Rec);\n    end;\n}\n");
        // A page on the contact table: its triggers' parameters and its Rec.
        File.WriteAllText(Path.Combine(root, "Contact.Page.al"), "page 50403 \"Code Contact Card\"\n{\n    SourceTable = \"Code Contact\";\n\n" +
            "    trigger OnOpenPage()\n    var\n        Cust: Record \"Code Customer\";\n    begin\n        Cust.TransferFields(Rec);\n    end;\n\n" +
            "    trigger OnQueryClosePage(CloseAction: Action): Boolean\n    begin\n        exit(CloseAction = Action::OK);\n    end;\n}\n");
        // A report whose request page has a variable and procedures of its own.
        File.WriteAllText(Path.Combine(root, "Code.Report.al"), "report 50404 \"Code Report\"\n{\n    requestpage\n    {\n        var\n            Days: Integer;\n\n" +
            "        procedure SetDays(NewDays: Integer)\n        begin\n            Days := NewDays;\n            Check();\n        end;\n\n" +
            "        local procedure Check()\n        begin\n        end;\n    }\n}\n");
    }

    /// <summary>
    /// Deletes the whole folder, including any file a test added.
    /// </summary>
    public void Dispose() => Directory.Delete(root, true);

    /// <summary>
    /// Starts the node path at the object's metadata step and builds the snapshot over the object's
    /// syntax. The nodes it yields carry the Context paths that resolve names inside a body.
    /// </summary>
    static ObjectSnapshotIndexNode<NodePath> Snapshot(WorkspaceSymbolIndex index, int symbol) =>
        new(NodePath.NewTop(new ObjectMetadataStep(index.Object(symbol).ModuleId, symbol)), index.Object(symbol).Object,
            NodePathContextBuilderModule.NodePathContextBuilder(index), RecursionControlModule.NoAl, SystemFields.All, true);

    [Fact]
    public void AProceduresBodyLinesAreNumberedInTheObjectAndInTheProcedureWithTheirNamesResolved()
    {
        var index = WorkspaceSymbolIndex.LoadFolder(root);
        int symbol = index.Lookup(ObjectType.Codeunit, "Code Posting").Single();
        // The codeunit has exactly one procedure, Post.
        var procedure = Snapshot(index, symbol).Nodes.OfType<ProcedureIndexNode<NodePath>>().Single();
        // Node.Item2 is an option holding the body; its three items are passed as they are to
        // procedureBodyLines.
        var body = procedure.Node.Item2.Value;
        string source = File.ReadAllText(Path.Combine(root, "Posting.Codeunit.al"));

        // ObjectLineNo 8 minus ProcedureLineNo 6 leaves 2, the object line of "procedure Post()".
        // So the procedure numbering counts from the header's line.
        var lines = CodeColoring.procedureBodyLines(new CodeColoring.Options(index, procedure.Context.Value, PreprocessorState.Empty),
            source, body.Item1, body.Item2, body.Item3, procedure.Node.Item3[0].Line).ToList();

        // Each line's StartPos is the start of its source line, indentation included. Only the
        // statements between begin and end become lines.
        Assert.Equal(new[] { "        Total := 1; // one", "        Message('%1', Total);", "        Cust.TransferFields(Cont);" },
            lines.Select(l => source.Substring(l.StartPos, source.IndexOf('\n', l.StartPos) - l.StartPos)));
        // Lines count from the codeunit's own first line (as positions do), not the file's.
        Assert.Equal(new[] { 8, 9, 10 }, lines.Select(l => l.ObjectLineNo));
        Assert.Equal(new[] { 6, 7, 8 }, lines.Select(l => l.ProcedureLineNo));
        // A local is resolved in its procedure (its declaration reference).
        Assert.True(lines[0].Tokens.OfType<CodeColoring.CodeToken.Identifier>().Single(t => t.Item2.Name == "Total").Reference.IsSome);
        // A record's TransferFields is the built-in function in the record's table, from the argument's table
        // (the run that offers the field mapping).
        var transfer = lines[2].Tokens.OfType<CodeColoring.CodeToken.TransferFields>().Single();
        var function = (DeclarationReference.BuiltInFunctionDeclarationReference)transfer.Item3;
        // The function's Item2 is a scope, and its table is the receiver Cust's table.
        Assert.Equal("Code Customer", index.Object(function.Item2.Value.TryTableSymbol(index).Item).Name);
        Assert.Equal("Code Contact", index.Object(index.ContextFreeObjectSymbol(transfer.Item4.Value)).Name);
    }

    [Fact]
    public void ATriggersLocalsAreResolvedAndItsTransferFieldsMapsTheirTables()
    {
        var index = WorkspaceSymbolIndex.LoadFolder(root);
        // The contact table declares a single trigger, OnInsert.
        var trigger = Snapshot(index, index.Lookup(ObjectType.Table, "Code Contact").Single()).Nodes.OfType<TriggerIndexNode<NodePath>>().Single();
        // For a trigger node the body is Item5 and the start line comes from Item6, unlike a
        // procedure node's Item2 and Item3.
        var body = trigger.Node.Item5.Value;
        string source = File.ReadAllText(Path.Combine(root, "Contact.Table.al"));

        var lines = CodeColoring.procedureBodyLines(new CodeColoring.Options(index, trigger.Context.Value, PreprocessorState.Empty),
            source, body.Item1, body.Item2, body.Item3, trigger.Node.Item6[0].Line).ToList();

        // The receiver is the trigger's local Customer record, not the trigger's own table; the fields
        // come from the local Contact record, and from Rec, the trigger's own table.
        Assert.True(lines[0].Tokens.OfType<CodeColoring.CodeToken.Identifier>().Single(t => t.Item2.Name == "Cust").Reference.IsSome);
        // Both statements give Code Customer as the receiver's table and Code Contact as the
        // argument's, whether the argument is the local Cont or Rec.
        foreach (var transfer in lines.Select(l => l.Tokens.OfType<CodeColoring.CodeToken.TransferFields>().Single()))
        {
            var function = (DeclarationReference.BuiltInFunctionDeclarationReference)transfer.Item3;
            Assert.Equal("Code Customer", index.Object(function.Item2.Value.TryTableSymbol(index).Item).Name);
            Assert.Equal("Code Contact", index.Object(index.ContextFreeObjectSymbol(transfer.Item4.Value)).Name);
        }
    }

    [Fact]
    public void AReportColumnsExpressionIsALineFromWhereItStartsWithItsNamesResolvedAtTheColumn()
    {
        // Reuses id 50404, also used by "Code Report", so the test finds its report by name.
        File.WriteAllText(Path.Combine(root, "Customers.Report.al"), "namespace Demo.Sales;\n\nreport 50404 \"Code Customers\"\n{\n    dataset\n    {\n" +
            "        dataitem(Customer; \"Code Customer\")\n        {\n            column(Heading; Title + \"No.\") { }\n        }\n    }\n\n    var\n        Title: Text;\n}\n");
        var index = WorkspaceSymbolIndex.LoadFolder(root);
        int symbol = index.Lookup(ObjectType.Report, "Code Customers").Single();
        // Flattens the dataset to its one data item, its elements to the one column, and that
        // column's parts to one. Item4 is the column's expression.
        var column = index.Object(symbol).Object.DataSet.Value.Item1.Flatten().Single().Item3.Flatten().OfType<ReportElement.ColumnElement>().Single().Item.Flatten().Single();
        // The column's node path is the context in which Title and "No." are resolved.
        var path = Snapshot(index, symbol).Nodes.OfType<ReportColumnIndexNode<NodePath>>().Single().Context.Value;
        string source = File.ReadAllText(Path.Combine(root, "Customers.Report.al"));

        // An expression gives a single line, counted from the expression's own line.
        var line = CodeColoring.expressionLines(new CodeColoring.Options(index, path, PreprocessorState.Empty), source, column.Item4, column.Item4.Line).Single();

        Assert.Equal(source.IndexOf("Title +"), line.StartPos);
        // Counted from the report's first line, as a body's lines are.
        Assert.Equal(6, line.ObjectLineNo);
        // Its names: the report's global, and a field of its data item's table.
        var names = line.Tokens.OfType<CodeColoring.CodeToken.Identifier>().Select(t => t.Reference.Value).ToList();
        // Title resolves to the report's global variable.
        Assert.IsType<DeclarationReference.VariableDeclarationReference>(names[0]);
        // "No." resolves as an external reference to a field of the data item's table.
        Assert.IsType<DeclarationReference.FieldDeclarationReference>(Assert.IsType<DeclarationReference.ExternalReference>(names[1]).Item2);
    }

    /// <summary>
    /// Picks the page's trigger by name and also passes the trigger node's Item3, an argument the
    /// procedure and table-trigger calls leave out.
    /// </summary>
    List<CodeColoring.CodeLineTokens> PageTriggerLines(WorkspaceSymbolIndex index, string name)
    {
        var trigger = Snapshot(index, index.Lookup(ObjectType.Page, "Code Contact Card").Single()).Nodes.OfType<TriggerIndexNode<NodePath>>().Single(t => t.Node.Item2.Name == name);
        var body = trigger.Node.Item5.Value;
        return CodeColoring.procedureBodyLines(new CodeColoring.Options(index, trigger.Context.Value, PreprocessorState.Empty),
            File.ReadAllText(Path.Combine(root, "Contact.Page.al")), body.Item1, body.Item2, body.Item3, trigger.Node.Item6[0].Line, trigger.Node.Item3).ToList();
    }

    [Fact]
    public void ATriggersParameterIsResolvedInItsBody()
    {
        var index = WorkspaceSymbolIndex.LoadFolder(root);
        var closeAction = PageTriggerLines(index, "OnQueryClosePage")[0].Tokens.OfType<CodeColoring.CodeToken.Identifier>().Single(t => t.Item2.Name == "CloseAction");
        var parameter = Assert.IsType<DeclarationReference.ParameterDeclarationReference>(closeAction.Reference.Value);
        // The parameter's name in the trigger's header, where its row is keyed.
        Assert.Equal(File.ReadAllText(Path.Combine(root, "Contact.Page.al")).IndexOf("CloseAction:"), parameter.Item1.Identifier.Position.StartIndex);
    }

    [Fact]
    public void ARequestPageProceduresParameterTheRequestPagesVariableAndProcedureAreResolvedInItsBody()
    {
        var index = WorkspaceSymbolIndex.LoadFolder(root);
        // Picks SetDays by name among the request page's procedures.
        var procedure = Snapshot(index, index.Lookup(ObjectType.Report, "Code Report").Single()).Nodes.OfType<ProcedureIndexNode<NodePath>>().Single(p => p.Identifier.Name == "SetDays");
        var body = procedure.Node.Item2.Value;

        var lines = CodeColoring.procedureBodyLines(new CodeColoring.Options(index, procedure.Context.Value, PreprocessorState.Empty),
            File.ReadAllText(Path.Combine(root, "Code.Report.al")), body.Item1, body.Item2, body.Item3, procedure.Node.Item3[0].Line).ToList();

        // The body's names (Days, NewDays, Check) each appear once, so ToDictionary meets no
        // duplicate key.
        var names = lines.SelectMany(l => l.Tokens.OfType<CodeColoring.CodeToken.Identifier>()).ToDictionary(t => t.Item2.Name, t => t.Reference.Value.Localize);
        Assert.IsType<DeclarationReference.ParameterDeclarationReference>(names["NewDays"]);
        Assert.IsType<DeclarationReference.VariableDeclarationReference>(names["Days"]);
        // Check is a local procedure of the same request page.
        Assert.IsType<DeclarationReference.ProcedureDeclarationReference>(names["Check"]);
    }

    [Fact]
    public void APagesRecIsARecordOfItsSourceTableForTransferFields()
    {
        var index = WorkspaceSymbolIndex.LoadFolder(root);
        var transfer = PageTriggerLines(index, "OnOpenPage")[0].Tokens.OfType<CodeColoring.CodeToken.TransferFields>().Single();
        // Rec has no declaration in the trigger, yet it resolves to the page's SourceTable, Code
        // Contact.
        Assert.Equal("Code Contact", index.Object(index.ContextFreeObjectSymbol(transfer.Item4.Value)).Name);
    }
}
