/*
 * Parses AL objects and folds them with Folder.FRecurse, collecting each node path the context
 * builder reports and joining the identifiers the fold meets. The tests check where procedures,
 * parameters, variables, statements and request page changes sit in those paths, and that a
 * no-code recursion skips bodies. They also check that a context index finds a table by name or
 * number, and that a page field's table relation resolves from its property's path.
 */
using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Index.Snapshot;
using Vallavan.Index.Symbol;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Language.Tests;

/// <summary>Folding an object over its syntax, with the node path of each node as its context.</summary>
public class FoldTests
{
    /// <summary>
    /// Folds obj with the given recursion and returns the node paths in the order the builder
    /// reports them; result receives the names the fold joined, separated by single spaces.
    /// </summary>
    static List<NodePath> Paths(AlObject obj, RecursionControl recursion, out string result)
    {
        var paths = new List<NodePath>();
        // The last option is a callback run for each node path the builder makes, so paths.Add
        // records every one of them.
        var builder = NodePathContextBuilderModule.NodePathContextBuilder(new NodePathContextBuilderModule.NodePathContextBuilderOptions(
            true, true, true, false, null, FSharpOption<FSharpFunc<NodePath, Unit>>.Some(FuncConvert.FromAction<NodePath>(paths.Add))));
        // The default combiners join what their children give; a leaf gives its node's name when
        // it is an identifier, so the fold's result lists the names in source order.
        var names = SuperCombiner.Defaults<NodePath, string>("", (a, b) => a.Length == 0 ? b : b.Length == 0 ? a : a + " " + b);
        // Only the identifier combiner (the fourth argument) is replaced; every other combiner
        // comes from the defaults. The join treats an empty part as nothing: "" with "Name" gives
        // "Name", and "A" with "B" gives "A B".
        var ex = names.ExpCombiners;
        var withIdentifiers = new Combiners<NodePath, string>(names.StmtCombiners,
            new ExpCombiners<NodePath, string>(ex.fExpressionEmpty, ex.fIdentifierSequence, ex.fExpressionTuple,
                FuncConvert.FromFunc<NodePath, FSharpFunc<Identifier, string>>(c => FuncConvert.FromFunc<Identifier, string>(id => id.Name)),
                ex.fQualifiedName, ex.fBigIntegerLiteral, ex.fParenthesized, ex.fMemberCall, ex.fDateLiteral, ex.fDateTimeLiteral, ex.fFalse,
                ex.fIntegerLiteral, ex.fUnaryOp, ex.fBinaryOp, ex.fConditional, ex.fIndex, ex.fRange, ex.fDecimalLiteral, ex.fTextLiteral, ex.fTimeLiteral, ex.fTrue),
            names.CodeCombiners, names.PropertyCombiners, names.PageCombiners, names.ReportCombiners, names.TableCombiners,
            names.QueryCombiners, names.XmlPortCombiners, names.EnumCombiners, names.DotNetCombiners, names.ObjectCombiners);
        // NodePath.Top is the starting context and "" the fold's starting value; the callback
        // fills paths during this call, so the list is complete only after it returns.
        result = Vallavan.Folder.Folder.FRecurse(obj, NodePath.Top, builder, recursion, SystemFields.None, "", withIdentifiers);
        return paths;
    }

    [Fact]
    public void EachNodeIsFoldedInItsPathAndBodiesOnlyWhenCodeIsFollowed()
    {
        var obj = AlParser.ParseCompilationUnit(WorkspaceFolder.CodeunitText, "Codeunit.al").Objects.Head;

        var paths = Paths(obj, RecursionControlModule.FullyRecursive, out var names);
        // Single fails the test if no procedure step, or more than one, is named Rename; its
        // parent being the object step shows procedures hang directly under the object.
        var rename = paths.OfType<NodePath.ProcedureStep>().Single(p => p.Item.Node is ProcedureDeclaration.Procedure { Item1.Item3.Name: "Rename" });
        Assert.IsType<NodePath.ObjectStep>(rename.Item.Parent);
        // The procedure's parameters and its local variables sit under it.
        Assert.Contains(paths, p => p is NodePath.ParameterStep s && s.Item.Parent == rename && ((ParameterDeclaration.Parameter)s.Item.Node).Item2.Name == "NewName");
        // A local variable sits two steps below its procedure (its Parent.Up is the procedure
        // step), while a parameter's parent is the procedure step itself.
        Assert.Contains(paths, p => p is NodePath.VariableStep v && v.Item.Node.Identifier.Name == "Handled" && v.Item.Parent.Up == rename);
        Assert.Contains(paths, p => p is NodePath.StatementStep);
        // The identifiers the body names, in the order they are written (a call gives its
        // arguments' names: the default combiners join folded parts only).
        Assert.StartsWith("Customer NewName Handled Customer CustomerNo", names);

        // Without code, the bodies are not gone into: no statements and no names from them.
        var declarations = Paths(obj, RecursionControlModule.NoAl, out var declared);
        Assert.DoesNotContain(declarations, p => p is NodePath.StatementStep);
        // NoAl still folds declarations, so parameters appear while the result stays the fold's
        // starting "".
        Assert.Contains(declarations, p => p is NodePath.ParameterStep);
        Assert.Equal("", declared);
    }

    [Fact]
    public void AReportExtensionsRequestPageIsReadAndFoldedAtItsOwnStep()
    {
        var obj = AlParser.ParseCompilationUnit(
            "reportextension 50100 X extends Y { requestpage { layout { addafter(General) { field(F; V) { } } } " +
            "actions { addlast(Processing) { action(Run) { } } } var V: Integer; procedure P(A: Integer) begin A := 1; end; } }", "X.al").Objects.Head;

        // Its layout and actions are read as a page extension's changes.
        var requestPage = obj.RequestPageExtension.Value;
        // The request page's second item holds the layout changes and its third the action
        // changes; each unwraps from a change item to an Add naming its anchor (General,
        // Processing) and, for the layout, the field F it adds.
        var addControls = Assert.IsType<ConcreteControlChange.Add>(Assert.IsType<ControlChange.ControlChangeItem>(requestPage.Item2.Value.Item1).Item1);
        Assert.Equal(("General", "F"), (addControls.Item2.Name, Assert.IsType<ConcretePageControl.PageField>(Assert.IsType<PageControl.Control>(addControls.Item3).Item1).Item1.Name));
        var addActions = Assert.IsType<ConcreteActionChange.Add>(Assert.IsType<ActionChange.ActionChangeItem>(requestPage.Item3.Value.Item1).Item1);
        Assert.Equal("Processing", addActions.Item2.Name);

        // Its procedure (with its parameter) and its changes sit under its request page step.
        var paths = Paths(obj, RecursionControlModule.NoAl, out _);
        var procedure = paths.OfType<NodePath.ProcedureStep>().Single();
        var step = Assert.IsType<NodePath.RequestPageStep>(procedure.Item.Parent);
        Assert.Contains(paths, p => p is NodePath.ParameterStep s && s.Item.Parent == procedure);
        Assert.Contains(paths, p => p is NodePath.PageControlChangeStep s && s.Item.Parent == step);
        Assert.Contains(paths, p => p is NodePath.PageActionChangeStep s && s.Item.Parent == step);
    }

    [Fact]
    public void AContextIndexKeepsAnObjectsDeclarationsInTheirPaths()
    {
        var table = AlParser.ParseCompilationUnit(WorkspaceFolder.TableText, "Table.al").Objects.Head;
        // The context builder is given no symbol index; the test only reads back the one table it
        // adds, with NodePath contexts.
        var index = new Vallavan.Index.ContextWorkspaceSymbolIndex<NodePath>(new Vallavan.Index.IndexControl(false, true), NodePath.Top,
            NodePathContextBuilderModule.NodePathContextBuilder((Vallavan.Index.Symbol.WorkspaceSymbolIndex)null), false);
        index.Add(table);

        // Pickup returns the same node by the table's name or by its number 50100, and throws
        // KeyNotFoundException for a number it never saw.
        var node = index.Pickup(ObjectReference.Of(ObjectType.Table, "Demo Customer"));
        Assert.Same(node, index.Pickup(ObjectReference.Of(ObjectType.Table, 50100)));
        var fields = node.Nodes.OfType<Vallavan.Index.Snapshot.FieldIndexNode<NodePath>>().ToList();
        Assert.Equal(new[] { "No.", "Name", "Blocked" }, fields.Select(f => f.Identifier.Name));
        // Each declaration's context is its own path, under the object's.
        var field = Assert.IsType<NodePath.FieldStep>(fields[1].Context.Value);
        Assert.IsType<NodePath.ObjectStep>(field.Item.Parent);
        Assert.Equal(new[] { "PK", "ByName" }, node.Nodes.OfType<Vallavan.Index.Snapshot.KeyIndexNode<NodePath>>().Select(k => k.Identifier.Name));
        Assert.Equal("OnInsert", Assert.Single(node.Nodes.OfType<Vallavan.Index.Snapshot.TriggerIndexNode<NodePath>>()).Identifier.Name);
        Assert.Contains(node.Nodes.OfType<Vallavan.Index.Snapshot.PropertyIndexNode<NodePath>>(), p => p.Identifier.Name == "DataClassification");
        Assert.Throws<KeyNotFoundException>(() => index.Pickup(ObjectReference.Of(ObjectType.Table, 1)));
    }

    [Fact]
    public void APageFieldsTableRelationIsReadAtItsPropertysPathAndItsTableResolvesFromThere()
    {
        var unit = AlParser.ParseCompilationUnit(
            "table 50100 \"Demo Customer\" { fields { field(1; \"No.\"; Code[20]) { } } }\n" +
            "page 50110 \"Demo Card\"\n" +
            "{\n" +
            "    layout { area(Content) { field(Customer; CustomerNo) { TableRelation = \"Demo Customer\"; } } }\n" +
            "    var CustomerNo: Code[20];\n" +
            "}\n", "Objects.al");
        // A symbol index over one module holding only this unit, so both the page and the table it
        // names can be looked up.
        var module = new Vallavan.Workspace.Module { Id = Guid.NewGuid(), Name = "Demo", Publisher = "" };
        var symbols = WorkspaceSymbolIndex.Create("", new[] { (module, (IEnumerable<ParsedCompilationUnit>)new[] { unit }) });
        var page = unit.Objects.Tail.Head;
        // The declarations as the object page reads them (ObjectContextViewModel.CreateSnapshotIndex).
        var snapshot = new ObjectSnapshotIndexNode<NodePath>(NodePath.NewTop(new ObjectMetadataStep(module.Id, symbols.Lookup(page.NameReference).Single())), page,
            NodePathContextBuilderModule.NodePathContextBuilder(symbols), RecursionControlModule.NoAl, SystemFields.All, true);

        // The snapshot is built without code and with all system fields; the TableRelation
        // property carries exactly one relation, whose path's parent step is the page control that
        // declares the field.
        var property = snapshot.Nodes.OfType<PropertyIndexNode<NodePath>>().Single(p => p.Identifier.Name == "TableRelation");
        var relation = Assert.Single(property.TableRelations);
        Assert.IsType<NodePath.PageControlStep>(relation.Context.Value.StepItem.Parent);
        // As ViewModelProjection.createTableRelation resolves the related table.
        var table = SemanticAnalysis.ResolveObjectReference(relation.Context.Value, ObjectReference.NewTableRef(Reference.NewNameReference(relation.Table.Name)), symbols);
        Assert.Equal(DeclarationReference.NewObjectReference(symbols.Object(symbols.Lookup(unit.Objects.Head.NameReference).Single()).QualifiedNameReference), table);
    }
}
