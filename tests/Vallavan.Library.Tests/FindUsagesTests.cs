/*
 * Writes a small folder of AL objects for each test and checks usage searches over it. Each test
 * loads a WorkspaceSymbolIndex from the folder and builds DeclarationReferenceSearchOptions for a
 * field, key, trigger, procedure or set of built-in functions. It then runs a UsagesQueryWorkflow
 * to completion and compares the source lines, places and grouping of the links it yields. The
 * constructor writes the shared files and Dispose deletes the folder; tests that add files write
 * them before loading the index.
 */
using Microsoft.FSharp.Core;
using Vallavan.Index.Symbol;
using Vallavan.Prism;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Library.Tests;

/// <summary>Find usages of a table field, as the usages window and report run it: the search over
/// the workspace's symbol index (FindUsagesDataflow's workflow) and the usages tree's grouping.</summary>
public sealed class FindUsagesTests : IDisposable
{
    const string AppId = "5d0c1e7a-2b34-4c8e-9f61-0a7b3c9d2e15";
    /// <summary>
    /// xUnit makes a new instance for every test, so each test gets its own folder, and the Guid
    /// keeps parallel runs apart.
    /// </summary>
    readonly string root = Path.Combine(Path.GetTempPath(), "vallavan-usages-" + Guid.NewGuid().ToString("N"));

    public FindUsagesTests()
    {
        Directory.CreateDirectory(root);
        File.WriteAllText(Path.Combine(root, "app.json"), "{ \"id\": \"" + AppId + "\", \"name\": \"Usage App\", \"publisher\": \"Demo\", \"version\": \"1.0.0.0\" }");
        // The table has two fields, a key on each, and an OnInsert trigger that reads and writes
        // "Credit Limit" on one line; that line yields two usages but only one line node in the
        // grouping test.
        File.WriteAllText(Path.Combine(root, "Customer.Table.al"),
            "table 50300 \"Usage Customer\"\n{\n    fields\n    {\n        field(1; \"No.\"; Code[20]) { }\n        field(2; \"Credit Limit\"; Decimal) { }\n    }\n" +
            "    keys\n    {\n        key(PK; \"No.\") { }\n        key(Limit; \"Credit Limit\") { }\n    }\n\n" +
            "    trigger OnInsert()\n    begin\n        if \"Credit Limit\" < 0 then \"Credit Limit\" := 0;\n    end;\n}\n");
        // The codeunit starts below lines of its file: its usages are still shown at their file lines.
        File.WriteAllText(Path.Combine(root, "CreditCheck.Codeunit.al"), "// Credit checks\n\n" +
            "codeunit 50301 \"Usage Credit Check\"\n{\n" +
            "    procedure Check(CustNo: Code[20])\n    var\n        Cust: Record \"Usage Customer\";\n    begin\n" +
            "        Cust.Get(CustNo);\n        if Cust.\"Credit Limit\" = 0 then\n            Error('No credit');\n" +
            "        Cust.SetRange(\"Credit Limit\", 0, 100);\n    end;\n\n" +
            "    procedure Rename()\n    var\n        Cust: Record \"Usage Customer\";\n    begin\n        Cust.\"No.\" := '';\n    end;\n}\n");
        // SourceTable binds the page to the table, so Rec."Credit Limit" here resolves to the
        // table's field.
        File.WriteAllText(Path.Combine(root, "CustomerCard.Page.al"),
            "page 50302 \"Usage Customer Card\"\n{\n    SourceTable = \"Usage Customer\";\n\n    layout\n    {\n        area(Content)\n        {\n" +
            "            field(CreditLimit; Rec.\"Credit Limit\") { }\n            field(No; Rec.\"No.\") { }\n        }\n    }\n}\n");
        // A local variable and another table's field of the same name are not usages.
        File.WriteAllText(Path.Combine(root, "Unrelated.Codeunit.al"),
            "codeunit 50303 \"Usage Unrelated\"\n{\n    procedure Run()\n    var\n        \"Credit Limit\": Decimal;\n        Vend: Record \"Usage Vendor\";\n    begin\n" +
            "        \"Credit Limit\" := 1;\n        Vend.\"Credit Limit\" := 2;\n    end;\n}\n");
        File.WriteAllText(Path.Combine(root, "Vendor.Table.al"),
            "table 50304 \"Usage Vendor\"\n{\n    fields\n    {\n        field(1; \"Credit Limit\"; Decimal) { }\n    }\n}\n");
        // A table whose key and triggers are named or run by a codeunit and a page.
        File.WriteAllText(Path.Combine(root, "Item.Table.al"),
            "table 50305 \"Usage Item\"\n{\n    fields\n    {\n        field(1; \"No.\"; Code[20])\n        {\n            trigger OnValidate()\n            begin\n            end;\n        }\n" +
            "        field(2; Description; Text[100]) { }\n    }\n    keys\n    {\n        key(PK; \"No.\") { }\n        key(ByDescription; Description) { }\n    }\n\n" +
            "    trigger OnInsert()\n    begin\n    end;\n}\n");
        // SetCurrentKey names keys, Validate runs a field's OnValidate trigger, and Insert(true)
        // runs OnInsert while Insert(false) does not. Modify and FindSet are the targets of the
        // built-in function search.
        File.WriteAllText(Path.Combine(root, "ItemMgt.Codeunit.al"),
            "codeunit 50306 \"Usage Item Mgt.\"\n{\n    procedure Create()\n    var\n        Item: Record \"Usage Item\";\n    begin\n" +
            "        Item.SetCurrentKey(Description);\n        Item.SetCurrentKey(\"No.\");\n        Item.Validate(\"No.\", '1');\n        Item.Validate(Description, 'A');\n" +
            "        Item.Insert(true);\n        Item.Insert(false);\n        Item.Modify(true);\n        if Item.FindSet() then;\n    end;\n}\n");
        // sorting(Description) in SourceTableView names the ByDescription key, so it counts as a
        // usage of that key.
        File.WriteAllText(Path.Combine(root, "ItemList.Page.al"),
            "page 50307 \"Usage Item List\"\n{\n    SourceTable = \"Usage Item\";\n    SourceTableView = sorting(Description);\n}\n");
    }

    public void Dispose() => Directory.Delete(root, true);

    /// <summary>
    /// A link filter that accepts every link; each search gets one, so no usage is filtered out.
    /// </summary>
    sealed class AnyLink : FSharpFunc<Link, bool>
    {
        public override bool Invoke(Link link) => true;
    }

    /// <summary>The lines of the usages the search finds of the target.</summary>
    static async Task<string[]> UsageLines(WorkspaceSymbolIndex index, DeclarationReferenceSearchOptions search)
    {
        // Start begins the search and Completion ends when it is done; Usages is read only after
        // that.
        var workflow = new UsagesQueryWorkflow(index, search, CancellationToken.None, null);
        workflow.Start();
        await workflow.Completion;
        // Each usage is cast to an external reference link and cut down to its source line, then
        // sorted ordinally so the result does not depend on search order. A link of another kind
        // would throw at the cast.
        return workflow.Usages.Select(u => ((Link.ExternalReferenceLink)u).Item.Source.Value).OrderBy(s => s, StringComparer.Ordinal).ToArray();
    }

    [Fact]
    public async Task AKeysUsagesNameItsFieldsAndATriggersUsagesRunIt()
    {
        var index = WorkspaceSymbolIndex.LoadFolder(root);
        var table = index.Lookup(ObjectType.Table, "Usage Item").Single();
        var item = index.Object(table);
        // Wraps each local declaration in an external reference to the table, so one helper serves
        // both keys and triggers.
        Task<string[]> Usages(DeclarationReference local) => UsageLines(index, new DeclarationReferenceSearchOptions(
            DeclarationTarget.NewSingle(DeclarationReference.NewExternalReference(index.Dereference(table), local)), FSharpValueOption<int>.ValueNone,
            SearchObjectFilter.All, FSharpValueOption<bool>.ValueNone, new AnyLink()));

        // ByDescription is used by SetCurrentKey in the codeunit and by sorting in the list page;
        // SetCurrentKey("No.") names the PK key, not this one.
        Assert.Equal(new[] { "Item.SetCurrentKey(Description);", "SourceTableView = sorting(Description);" },
            await Usages(DeclarationReference.NewKeyDeclarationReference(item.Keys.Single(k => k.Name == "ByDescription").Identifier)));
        // The "No." field's OnValidate trigger is reached only through Validate("No.", ...);
        // Validate(Description, ...) is aimed at another field.
        Assert.Equal(new[] { "Item.Validate(\"No.\", '1');" },
            await Usages(DeclarationReference.NewTriggerDeclarationReference(item.Fields.Single(f => f.Index == 1).Triggers.Single().Item2)));
        // Only Insert(true) runs the table's OnInsert trigger; Insert(false), Modify and FindSet
        // are not listed.
        Assert.Equal(new[] { "Item.Insert(true);" },
            await Usages(DeclarationReference.NewTriggerDeclarationReference(item.Triggers.Single().Identifier)));
    }

    [Fact]
    public async Task AProcedureCalledFromAPageActionAndAReportDataItemIsFoundAtBoth()
    {
        // These files are written before LoadFolder, so the index includes them; Dispose removes
        // them with the folder.
        File.WriteAllText(Path.Combine(root, "Notifier.Codeunit.al"),
            "codeunit 50308 \"Usage Notifier\"\n{\n    procedure Notify()\n    begin\n    end;\n}\n");
        File.WriteAllText(Path.Combine(root, "ItemCard.Page.al"),
            "page 50309 \"Usage Item Card\"\n{\n    SourceTable = \"Usage Item\";\n\n    actions\n    {\n        area(Processing)\n        {\n" +
            "            action(Send)\n            {\n                trigger OnAction()\n                var\n                    Notifier: Codeunit \"Usage Notifier\";\n" +
            "                begin\n                    Notifier.Notify();\n                end;\n            }\n        }\n    }\n}\n");
        File.WriteAllText(Path.Combine(root, "ItemReport.Report.al"),
            "report 50310 \"Usage Item Report\"\n{\n    dataset\n    {\n        dataitem(Item; \"Usage Item\")\n        {\n            column(No; \"No.\") { }\n\n" +
            "            trigger OnAfterGetRecord()\n            begin\n                Notifier.Notify();\n            end;\n        }\n    }\n\n" +
            "    var\n        Notifier: Codeunit \"Usage Notifier\";\n}\n");
        var index = WorkspaceSymbolIndex.LoadFolder(root);
        var codeunit = index.Lookup(ObjectType.Codeunit, "Usage Notifier").Single();
        var target = DeclarationReference.NewExternalReference(index.Dereference(codeunit),
            DeclarationReference.NewProcedureDeclarationReference(index.Object(codeunit).Procedures.Single().Node.Item1));
        var workflow = new UsagesQueryWorkflow(index, new DeclarationReferenceSearchOptions(DeclarationTarget.NewSingle(target), FSharpValueOption<int>.ValueNone,
            SearchObjectFilter.All, FSharpValueOption<bool>.ValueNone, new AnyLink()), CancellationToken.None, null);
        workflow.Start();
        await workflow.Completion;

        // Each is at its object, then its element, then its trigger, on its file line.
        string Place(Link usage)
        {
            var info = ((Link.ExternalReferenceLink)usage).Item;
            // Skips the first entry of the resolution path, which is the object, and puts the
            // object's name from the index in its place, then adds the file line and source. For
            // the page this gives "Usage Item Card / Send / OnAction / 15".
            return string.Join(" / ", info.Resolution.Skip(1).Select(r => r.TryGetIdentifier.Value.Name).Prepend(index.Name(usage.ContextFreeObjectSymbol(index))))
                + " / " + info.LineNo.Value + ": " + info.Source.Value;
        }
        // Lines count from the top of each file: in ItemCard.Page.al the call is the 15th line,
        // and in the report it is the 11th.
        Assert.Equal(new[]
        {
            "Usage Item Card / Send / OnAction / 15: Notifier.Notify();",
            "Usage Item Report / Item / OnAfterGetRecord / 11: Notifier.Notify();",
        }, workflow.Usages.Select(Place).OrderBy(s => s, StringComparer.Ordinal));
    }

    [Fact]
    public async Task ABuiltInFunctionSearchFindsItsCallsInTheObject()
    {
        var index = WorkspaceSymbolIndex.LoadFolder(root);
        var codeunit = index.Lookup(ObjectType.Codeunit, "Usage Item Mgt.").Single();
        // Names FindSet and Modify as calls inside the dereferenced codeunit, and the object
        // filter limits the search to that same codeunit.
        var search = new DeclarationReferenceSearchOptions(
            DeclarationTarget.NewBuiltInFunctions(Microsoft.FSharp.Collections.ListModule.OfArray(new[] { "FindSet", "Modify" }), index.Dereference(codeunit)),
            FSharpValueOption<int>.ValueNone, SearchObjectFilter.NewSingle(codeunit), FSharpValueOption<bool>.ValueNone, new AnyLink());

        // GetTargetObject gives back the codeunit the built-in target was built from.
        Assert.Equal(codeunit, search.GetTargetObject(index));
        Assert.Equal(new[] { "Item.Modify(true);", "if Item.FindSet() then;" }, await UsageLines(index, search));
    }

    [Fact]
    public async Task FieldUsagesAreFoundAndGroupedByObjectAndDeclaration()
    {
        var index = WorkspaceSymbolIndex.LoadFolder(root);
        var table = index.Lookup(ObjectType.Table, "Usage Customer").Single();
        var field = index.Object(table).TryGetField("Credit Limit").Value;
        // The field is wrapped as an external reference to its table, the same form a usage
        // elsewhere resolves to.
        var target = DeclarationReference.NewExternalReference(index.Dereference(table), DeclarationReference.NewFieldDeclarationReference(field.TypedIdentifier));
        // Every object is searched, so usages in objects the candidate selection leaves out would show.
        var search = new DeclarationReferenceSearchOptions(DeclarationTarget.NewSingle(target), FSharpValueOption<int>.ValueNone,
            SearchObjectFilter.All, FSharpValueOption<bool>.NewValueSome(false), new AnyLink());

        var workflow = new UsagesQueryWorkflow(index, search, CancellationToken.None, null);
        workflow.Start();
        await workflow.Completion;

        // After Completion the stage is idle again, and progress has counted every object in the
        // index.
        Assert.True(workflow.Stage.IsIdle);
        Assert.Empty(workflow.NonCandidateUsageObjects);
        Assert.Equal(index.ObjectCount, (int)workflow.Progress.Index);
        string Place(Link usage)
        {
            var info = ((Link.ExternalReferenceLink)usage).Item;
            return $"{index.Name(usage.ContextFreeObjectSymbol(index))} / {info.Resolution[^1].TryGetIdentifier.Value.Name} / {info.LineNo.Value}: {info.Source.Value}";
        }
        // Six usages are expected: two on OnInsert's line, one in the Limit key, two in Check and
        // one on the page field. The PK key, Unrelated's local and Vend's field are not among
        // them.
        Assert.Equal(new[]
        {
            "Usage Customer / OnInsert / 16: if \"Credit Limit\" < 0 then \"Credit Limit\" := 0;",
            "Usage Customer / OnInsert / 16: if \"Credit Limit\" < 0 then \"Credit Limit\" := 0;",
            "Usage Customer / Limit / 11: key(Limit; \"Credit Limit\") { }",
            "Usage Credit Check / Check / 10: if Cust.\"Credit Limit\" = 0 then",
            "Usage Credit Check / Check / 12: Cust.SetRange(\"Credit Limit\", 0, 100);",
            "Usage Customer Card / CreditLimit / 9: field(CreditLimit; Rec.\"Credit Limit\") { }",
        }.OrderBy(s => s), workflow.Usages.Select(Place).OrderBy(s => s));
        Assert.Equal(6, workflow.UsageCount);

        // The tree: objects, then the declarations the usages stand in, then their lines (two
        // usages on one line are one node).
        var forest = UsageForest.Group(index, workflow.Usages);
        // Object nodes are keyed by object name and other nodes by their local sort key. shape
        // maps each object to the number of line nodes under each of its declarations.
        string Shape(UsageForest.Key key) =>
            key.IsObject ? index.Name(key.ObjectSymbol) : key.LocalSortKey.ToString();
        var shape = forest.Topology.Trees.ToDictionary(Shape, o => forest.Topology.ChildrenOf(o).Select(d => forest.Topology.ChildrenOf(d).Length).ToArray());
        Assert.Equal(3, forest.Topology.Trees.Length);
        // OnInsert and the Limit key each have one line node, because the two OnInsert usages
        // share a line.
        Assert.Equal(new[] { 1, 1 }, shape["Usage Customer"]);
        // Check has its two usages on two different lines, so one declaration holds two line
        // nodes.
        Assert.Equal(new[] { 2 }, shape["Usage Credit Check"]);
        Assert.Equal(new[] { 1 }, shape["Usage Customer Card"]);
    }
}
