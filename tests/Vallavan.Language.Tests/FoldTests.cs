using Microsoft.FSharp.Core;
using Vallavan.Folder;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Language.Tests;

/// <summary>Folding an object over its syntax, with the node path of each node as its context.</summary>
public class FoldTests
{
    static List<NodePath> Paths(AlObject obj, RecursionControl recursion, out string result)
    {
        var paths = new List<NodePath>();
        var builder = NodePathContextBuilderModule.NodePathContextBuilder(new NodePathContextBuilderModule.NodePathContextBuilderOptions(
            true, true, true, false, null, FSharpOption<FSharpFunc<NodePath, Unit>>.Some(FuncConvert.FromAction<NodePath>(paths.Add))));
        // The default combiners join what their children give; a leaf gives its node's name when
        // it is an identifier, so the fold's result lists the names in source order.
        var names = SuperCombiner.Defaults<NodePath, string>("", (a, b) => a.Length == 0 ? b : b.Length == 0 ? a : a + " " + b);
        var ex = names.ExpCombiners;
        var withIdentifiers = new Combiners<NodePath, string>(names.StmtCombiners,
            new ExpCombiners<NodePath, string>(ex.fExpressionEmpty, ex.fIdentifierSequence, ex.fExpressionTuple,
                FuncConvert.FromFunc<NodePath, FSharpFunc<Identifier, string>>(c => FuncConvert.FromFunc<Identifier, string>(id => id.Name)),
                ex.fQualifiedName, ex.fBigIntegerLiteral, ex.fParenthesized, ex.fMemberCall, ex.fDateLiteral, ex.fDateTimeLiteral, ex.fFalse,
                ex.fIntegerLiteral, ex.fUnaryOp, ex.fBinaryOp, ex.fConditional, ex.fIndex, ex.fRange, ex.fDecimalLiteral, ex.fTextLiteral, ex.fTimeLiteral, ex.fTrue),
            names.CodeCombiners, names.PropertyCombiners, names.PageCombiners, names.ReportCombiners, names.TableCombiners,
            names.QueryCombiners, names.XmlPortCombiners, names.EnumCombiners, names.DotNetCombiners, names.ObjectCombiners);
        result = Vallavan.Folder.Folder.FRecurse(obj, NodePath.Top, builder, recursion, SystemFields.None, "", withIdentifiers);
        return paths;
    }

    [Fact]
    public void EachNodeIsFoldedInItsPathAndBodiesOnlyWhenCodeIsFollowed()
    {
        var obj = AlParser.ParseCompilationUnit(WorkspaceFolder.CodeunitText, "Codeunit.al").Objects.Head;

        var paths = Paths(obj, RecursionControlModule.FullyRecursive, out var names);
        var rename = paths.OfType<NodePath.ProcedureStep>().Single(p => p.Item.Node is ProcedureDeclaration.Procedure { Item1.Item3.Name: "Rename" });
        Assert.IsType<NodePath.ObjectStep>(rename.Item.Parent);
        // The procedure's parameters and its local variables sit under it.
        Assert.Contains(paths, p => p is NodePath.ParameterStep s && s.Item.Parent == rename && ((ParameterDeclaration.Parameter)s.Item.Node).Item2.Name == "NewName");
        Assert.Contains(paths, p => p is NodePath.VariableStep v && v.Item.Node.Identifier.Name == "Handled" && v.Item.Parent.Up == rename);
        Assert.Contains(paths, p => p is NodePath.StatementStep);
        // The identifiers the body names, in the order they are written (a call gives its
        // arguments' names: the default combiners join folded parts only).
        Assert.StartsWith("Customer NewName Handled Customer CustomerNo", names);

        // Without code, the bodies are not gone into: no statements and no names from them.
        var declarations = Paths(obj, RecursionControlModule.NoAl, out var declared);
        Assert.DoesNotContain(declarations, p => p is NodePath.StatementStep);
        Assert.Contains(declarations, p => p is NodePath.ParameterStep);
        Assert.Equal("", declared);
    }
}
