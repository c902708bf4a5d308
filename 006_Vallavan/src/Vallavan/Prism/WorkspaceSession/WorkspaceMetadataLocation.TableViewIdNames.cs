/*
 * Returns, as an F# list, the identifiers that the syntax folder reports in the NewId.IDView of
 * its result after folding a structured object under a node path. The method builds a
 * FoldingFunctions<Unit> in which each callback yields F# unit, either as a literal null or by
 * passing on an accumulator's Result, which is itself typed Unit. The folder's own user-defined
 * result therefore carries nothing, and only the identifier view in its returned value is read.
 * The callbacks are created first and then passed by position into the folder, which is the one
 * call made.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Semantics;
using Vallavan.Folder;
using Vallavan.Syntax;
using Vallavan.Workspace;
using System.Collections.Immutable;
namespace Vallavan.Prism.WorkspaceSession;
public static partial class WorkspaceMetadataLocation
{
    /// <summary>
    /// The context and object are handed unchanged to the folder, so any empty or null handling
    /// comes from the folder and not from this method.
    /// </summary>
    public static FSharpList<Identifier> GetTableViewIdNames(NodePath ctx, StructuredObject m)
    {
        // FuncConvert.FromFunc turns each C# lambda into a curried FSharpFunc. Returning null is
        // how C# produces F# unit, so this callback ignores its identifier and property
        // accumulators.
        var f = FuncConvert.FromFunc<NodePath, Folded<Identifier, Unit>, Folded<Property, Unit>, Unit>(
            (context, idAcc, pAcc) => null
        );
        // This callback has the same signature as onAnalysisView. Swapping the two in the
        // constructor call below would still compile, so their places there must be checked by
        // hand.
        var idAccFun = FuncConvert.FromFunc<NodePath, Positioning, Folded<FSharpOption<Identifier>, Unit>, Folded<FSharpList<Identifier>, Unit>, Identifier, Unit>(
            (
                context,
                pos,
                idOptAcc,
                viewAcc,
                keywordId
            ) => null
        );
        // Several context callbacks share the NodePath-to-Unit shape, including onView, emptyCtx,
        // emptyColumnsCtx, emptyCtxNoOp, noOpReportLayoutContext and noOpLabelContext. Only their
        // argument position tells them apart.
        var onView = FuncConvert.FromFunc<NodePath, Unit>((context) => null);
        var concatViews = FuncConvert.FromFunc<NodePath, Folded<ViewChange, Unit>, Folded<ViewChange, Unit>, Unit>(
            (context, view1Acc, view2Acc) => null
        );
        // A finishing callback that passes on the accumulated Result instead of writing null.
        // Because that Result is Unit, the outcome is the same.
        var finallyViews = FuncConvert.FromFunc<NodePath, Folded<ViewChange, Unit>, Unit>((context, viewAcc) =>
            viewAcc.Result);
        var onKeyword = FuncConvert.FromFunc<NodePath, Positioning, Folded<FSharpOption<Identifier>, Unit>, Folded<FSharpList<AnalysisView>, Unit>, Identifier, Unit>(
            (context, pos, idOptAcc, avsAcc, keywordId) => null
        );
        var onTableView = FuncConvert.FromFunc<NodePath, Folded<Identifier, Unit>, Folded<Property, Unit>, ImmutableArray<Position>, Unit>(
            (context, idAcc, pAcc, pos) => null
        );
        var onAnalysisView = FuncConvert.FromFunc<NodePath, Positioning, Folded<FSharpOption<Identifier>, Unit>, Folded<FSharpList<Identifier>, Unit>, Identifier, Unit>(
            (context, pos, idOptAcc, avsAcc, keyword) => null
        );
        var concatAVs = FuncConvert.FromFunc<NodePath, Folded<AnalysisViewChange, Unit>, Folded<FSharpList<AnalysisViewChange>, Unit>, Unit>(
            (context, aviews1Acc, avAccs2) => null
        );
        var finallyAV = FuncConvert.FromFunc<NodePath, Folded<FSharpList<AnalysisViewChange>, Unit>, Unit>((
            context,
            avsAcc
        ) => avsAcc.Result);
        // Returns the folded data items' Result and ignores the positions. With Unit as the result
        // type, this is again just unit.
        var onDataItems = FuncConvert.FromFunc<NodePath, Folded<ReportDataItems, Unit>, ImmutableArray<Position>, Unit>(
            (context, dsiElts, pos) => dsiElts.Result
        );
        var emptyCtx = FuncConvert.FromFunc<NodePath, Unit>((context) => null);
        var concatDataItems = FuncConvert.FromFunc<NodePath, Folded<ReportDataItems, Unit>, Folded<ReportDataItems, Unit>, Unit>(
            (context, dsi1Acc, dsi2Acc) => null
        );
        // This callback is curried in two stages. It first takes the item's id, reference and
        // accumulators, then returns a function of positions, and that inner function also yields
        // null.
        var onDataItem = FuncConvert.FromFunc<NodePath, Identifier, ObjectReference, Folded<ReportDataItemElement, Unit>, Folded<Property, Unit>, FSharpFunc<ImmutableArray<Position>, Unit>>(
            (context, id, tRef, eltAcc, pAcc) => FuncConvert.FromFunc<ImmutableArray<Position>, Unit>((pos) => null)
        );
        var emptyColumnsCtx = FuncConvert.FromFunc<NodePath, Unit>((context) => null);
        var concatCs = FuncConvert.FromFunc<NodePath, Folded<ReportColumns, Unit>, Folded<ReportColumns, Unit>, Unit>((
            context,
            dsi1Acc,
            dsi2Acc
        ) => null);
        // The same two-stage shape as onDataItem. The expression position ePos and the later
        // position array are both dropped.
        var onField = FuncConvert.FromFunc<NodePath, Identifier, Folded<Expression, Unit>, Folded<Property, Unit>, Position, FSharpFunc<ImmutableArray<Position>, Unit>>(
            (context, id, eAcc, pAcc, ePos) => FuncConvert.FromFunc<ImmutableArray<Position>, Unit>((pos) => null)
        );
        var emptyCtxNoOp = FuncConvert.FromFunc<NodePath, Unit>((context) => null);
        var joinRDIEs = FuncConvert.FromFunc<NodePath, Folded<ReportDataItemElement, Unit>, Folded<ReportDataItemElement, Unit>, Unit>(
            (context, di1Acc, di2Acc) => null
        );
        var finallyReportElement = FuncConvert.FromFunc<NodePath, Folded<ReportElement, Unit>, Unit>(
            (context, reAcc) => reAcc.Result
        );
        var finallyRLElt = FuncConvert.FromFunc<NodePath, Folded<ReportLayout, Unit>, Unit>((
            context,
            rlAcc
        ) => rlAcc.Result);
        var noOpReportLayoutContext = FuncConvert.FromFunc<NodePath, Unit>((context) => null);
        var concatRLElts = FuncConvert.FromFunc<NodePath, Folded<ReportLayout, Unit>, Folded<ReportLayout, Unit>, Unit>((
            context,
            rl1Acc,
            rl2Acc
        ) => null);
        var finallyLabelText = FuncConvert.FromFunc<NodePath, Identifier, Folded<Property, Unit>, Unit>((
            context,
            lid,
            pAcc
        ) => pAcc.Result);
        var finallyLabelElt = FuncConvert.FromFunc<NodePath, Folded<ReportLabel, Unit>, ImmutableArray<Position>, Unit>(
            (context, rlAcc, pos) => rlAcc.Result
        );
        var noOpLabelContext = FuncConvert.FromFunc<NodePath, Unit>((context) => null);
        var concatLabelElts = FuncConvert.FromFunc<NodePath, Folded<ReportLabel, Unit>, Folded<ReportLabel, Unit>, Unit>(
            (context, lblAcc1, lblAcc2) => null
        );
        // Arguments bind to the constructor strictly by position. The order here must match the
        // FoldingFunctions parameter order, especially where neighbouring callbacks share a type.
        FoldingFunctions<Unit> folder =
            new(
                f,
                idAccFun,
                onView,
                concatViews,
                finallyViews,
                onKeyword,
                onTableView,
                onAnalysisView,
                concatAVs,
                finallyAV,
                onDataItems,
                emptyCtx,
                concatDataItems,
                onDataItem,
                emptyColumnsCtx,
                concatCs,
                onField,
                emptyCtxNoOp,
                joinRDIEs,
                finallyReportElement,
                finallyRLElt,
                noOpReportLayoutContext,
                concatRLElts,
                finallyLabelText,
                finallyLabelElt,
                noOpLabelContext,
                concatLabelElts
            );
        // foldIdentifiersStructuredObject is called once with the no-op folder. ListModule.OfSeq
        // copies the IDView sequence into an F# list in enumeration order, so an empty view gives
        // an empty list.
        return ListModule.OfSeq(SyntaxFolder.foldIdentifiersStructuredObject(folder, ctx, m).NewId.IDView);
    }
}
