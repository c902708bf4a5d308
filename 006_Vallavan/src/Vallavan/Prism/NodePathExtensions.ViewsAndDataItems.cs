/*
 * Builds the combining functions that a fold over view and data-item syntax uses to carry a
 * node-path search result up the tree. Each combiner receives the fold context and the
 * already-folded results of a node's children, and returns one of those results: the first one if
 * it holds a value, otherwise the second. A match found in an earlier child therefore wins over a
 * match found in a later one. The initial… functions supply the starting value for nodes that have
 * nothing to combine. Context, positions and keyword identifiers are accepted to match the fold's
 * signatures, but no combiner reads them.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Syntax;
using Vallavan.Folder;
using Cod = Vallavan.Semantics;

namespace Vallavan.Prism;

public static partial class NodePathExtensions {
    /// <summary>
    /// Tag 1 is ValueSome on FSharpValueOption, so the identifier's result wins whenever it holds a
    /// path. Otherwise the property's result is returned as is, even when it is ValueNone. For
    /// example, (ValueNone, ValueSome q) gives q, and (ValueSome p, ValueSome q) gives p.
    /// </summary>
    internal static Func<Cod.NodePath, Folded<Identifier, FSharpValueOption<Cod.NodePath>>, Folded<Property, FSharpValueOption<Cod.NodePath>>, FSharpValueOption<Cod.NodePath>> identifierOrProperty() {
        return (Cod.NodePath ctx, Folded<Identifier, FSharpValueOption<Cod.NodePath>> idacc, Folded<Property, FSharpValueOption<Cod.NodePath>> pacc)
        => {
            FSharpValueOption<Cod.NodePath> result = idacc.Result;
            FSharpValueOption<Cod.NodePath> result2 = pacc.Result;
            if (result.Tag == 1) {
                return result;
            }
            return result2;
        };
    }

    /// <summary>
    /// Prefers the optional identifier's folded result over the view identifier list's result. The
    /// position and the keyword identifier belong to the node's shape but play no part in the
    /// choice.
    /// </summary>
    internal static Func<Cod.NodePath, Vallavan.Syntax.Positioning, Folded<FSharpOption<Identifier>, FSharpValueOption<Cod.NodePath>>, Folded<FSharpList<Identifier>, FSharpValueOption<Cod.NodePath>>, Identifier, FSharpValueOption<Cod.NodePath>> identifierOrViewIdentifiers() {
        return (Cod.NodePath ctx, Vallavan.Syntax.Positioning p, Folded<FSharpOption<Identifier>, FSharpValueOption<Cod.NodePath>> idOptAcc,
            Folded<FSharpList<Identifier>, FSharpValueOption<Cod.NodePath>> viewacc, Vallavan.Syntax.Identifier keywordId) => {
            FSharpValueOption<Cod.NodePath> result = idOptAcc.Result;
            FSharpValueOption<Cod.NodePath> result2 = viewacc.Result;
            if (result.Tag == 1) {
                return result;
            }
            return result2;
        };
    }

    /// <summary>
    /// Seeds the fold with a fixed starting value and ignores the context. Every call returns the
    /// same initial value, so a different seed needs a new function from this factory.
    /// </summary>
    internal static Func<Cod.NodePath, FSharpValueOption<Cod.NodePath>> initialResult(FSharpValueOption<Cod.NodePath> initial) {
        return (Cod.NodePath ctx) => initial;
    }

    /// <summary>
    /// When both views yield a path, the first view's path is returned and the second view's path
    /// is dropped. If neither yields a path, the result is ValueNone.
    /// </summary>
    internal static Func<Cod.NodePath, Folded<ViewChange, FSharpValueOption<Cod.NodePath>>, Folded<ViewChange, FSharpValueOption<Cod.NodePath>>, FSharpValueOption<Cod.NodePath>> firstOrSecondView() {
        return (Cod.NodePath ctx, Folded<ViewChange, FSharpValueOption<Cod.NodePath>> view1acc, Folded<ViewChange, FSharpValueOption<Cod.NodePath>> view2acc) => {
            FSharpValueOption<Cod.NodePath> result = view1acc.Result;
            FSharpValueOption<Cod.NodePath> result2 = view2acc.Result;
            if (result.Tag == 1) {
                return result;
            }
            return result2;
        };
    }

    /// <summary>
    /// Passes a single view's folded result through unchanged, including ValueNone. The context
    /// does not affect it.
    /// </summary>
    internal static Func<Cod.NodePath, Folded<ViewChange, FSharpValueOption<Cod.NodePath>>, FSharpValueOption<Cod.NodePath>> viewResult() {
        return (Cod.NodePath ctx, Folded<ViewChange, FSharpValueOption<Cod.NodePath>> viewacc) => {
            return viewacc.Result;
        };
    }

    /// <summary>
    /// The optional identifier's result is checked before the result folded over the analysis view
    /// list. A path found in the identifier therefore hides any path found in the list.
    /// </summary>
    internal static Func<Cod.NodePath, Vallavan.Syntax.Positioning, Folded<FSharpOption<Identifier>, FSharpValueOption<Cod.NodePath>>, Folded<FSharpList<AnalysisView>, FSharpValueOption<Cod.NodePath>>, Identifier, FSharpValueOption<Cod.NodePath>> identifierOrAnalysisViews() {
        return (Cod.NodePath ctx, Vallavan.Syntax.Positioning p, Folded<FSharpOption<Identifier>, FSharpValueOption<Cod.NodePath>> idOptAcc,
            Folded<FSharpList<AnalysisView>, FSharpValueOption<Cod.NodePath>> avsacc, Vallavan.Syntax.Identifier keywordId) => {
            FSharpValueOption<Cod.NodePath> result = idOptAcc.Result;
            FSharpValueOption<Cod.NodePath> result2 = avsacc.Result;
            if (result.Tag == 1) {
                return result;
            }
            return result2;
        };
    }

    /// <summary>
    /// Same first-present-wins rule as identifierOrProperty, applied to an analysis view's
    /// identifier and property. The identifier's path takes priority.
    /// </summary>
    internal static Func<Cod.NodePath, Folded<Identifier, FSharpValueOption<Cod.NodePath>>, Folded<Property, FSharpValueOption<Cod.NodePath>>, FSharpValueOption<Cod.NodePath>> analysisViewIdentifierOrProperty() {
        return (Cod.NodePath ctx, Folded<Identifier, FSharpValueOption<Cod.NodePath>> idacc, Folded<Property, FSharpValueOption<Cod.NodePath>> pacc)
        => {
            FSharpValueOption<Cod.NodePath> result = idacc.Result;
            FSharpValueOption<Cod.NodePath> result2 = pacc.Result;
            if (result.Tag == 1) {
                return result;
            }
            return result2;
        };
    }

    /// <summary>
    /// Prefers the optional identifier's path over the path folded from the identifier list. The
    /// position and the keyword are accepted but not read.
    /// </summary>
    internal static Func<Cod.NodePath, Vallavan.Syntax.Positioning, Folded<FSharpOption<Identifier>, FSharpValueOption<Cod.NodePath>>, Folded<FSharpList<Identifier>, FSharpValueOption<Cod.NodePath>>, Identifier, FSharpValueOption<Cod.NodePath>> analysisViewIdentifierOrIdentifiers() {
        return (Cod.NodePath ctx, Vallavan.Syntax.Positioning p, Folded<FSharpOption<Identifier>, FSharpValueOption<Cod.NodePath>> idOptAcc,
            Folded<FSharpList<Identifier>, FSharpValueOption<Cod.NodePath>> avsacc, Vallavan.Syntax.Identifier keyword) => {
            FSharpValueOption<Cod.NodePath> result = idOptAcc.Result;
            FSharpValueOption<Cod.NodePath> result2 = avsacc.Result;
            if (result.Tag == 1) {
                return result;
            }
            return result2;
        };
    }

    /// <summary>
    /// The standalone analysis view change is checked before the folded list of changes. A hit in
    /// the single change is returned even if the list also produced one.
    /// </summary>
    internal static Func<Cod.NodePath, Folded<AnalysisViewChange, FSharpValueOption<Cod.NodePath>>, Folded<FSharpList<AnalysisViewChange>, FSharpValueOption<Cod.NodePath>>, FSharpValueOption<Cod.NodePath>> analysisViewOrList() {
        return (Cod.NodePath ctx, Folded<AnalysisViewChange, FSharpValueOption<Cod.NodePath>> aview1acc, Folded<FSharpList<AnalysisViewChange>, FSharpValueOption<Cod.NodePath>> aview2acc) => {
            FSharpValueOption<Cod.NodePath> result = aview1acc.Result;
            FSharpValueOption<Cod.NodePath> result2 = aview2acc.Result;
            if (result.Tag == 1) {
                return result;
            }
            return result2;
        };
    }

    /// <summary>
    /// Returns the result already folded over the list of analysis view changes, with no further
    /// choice made here.
    /// </summary>
    internal static Func<Cod.NodePath, Folded<FSharpList<AnalysisViewChange>, FSharpValueOption<Cod.NodePath>>, FSharpValueOption<Cod.NodePath>> analysisViewsResult() {
        return (Cod.NodePath ctx, Folded<FSharpList<AnalysisViewChange>, FSharpValueOption<Cod.NodePath>> avsacc) => {
            return avsacc.Result;
        };
    }

    /// <summary>
    /// Ignores the position array and returns the data items' folded result as it stands.
    /// </summary>
    internal static Func<Cod.NodePath, Folded<ReportDataItems, FSharpValueOption<Cod.NodePath>>, ImmutableArray<Position>, FSharpValueOption<Cod.NodePath>> dataItemsResult() {
        return (Cod.NodePath ctx, Folded<ReportDataItems, FSharpValueOption<Cod.NodePath>> dsiacc, ImmutableArray<Vallavan.Syntax.Position> p)
        => dsiacc.Result;
    }

    /// <summary>
    /// Starting value for data-item folds. It returns the given initial value for any context.
    /// </summary>
    internal static Func<Cod.NodePath, FSharpValueOption<Cod.NodePath>> initialDataItemsResult(FSharpValueOption<Cod.NodePath> initial) {
        return (Cod.NodePath ctx) => initial;
    }

    /// <summary>
    /// Two data-item results are combined with the first-present-wins rule. The second result
    /// matters only when the first is ValueNone.
    /// </summary>
    internal static Func<Cod.NodePath, Folded<ReportDataItems, FSharpValueOption<Cod.NodePath>>, Folded<ReportDataItems, FSharpValueOption<Cod.NodePath>>, FSharpValueOption<Cod.NodePath>> firstOrSecondDataItems() {
        return (Cod.NodePath ctx, Folded<ReportDataItems, FSharpValueOption<Cod.NodePath>> dsi1acc,
            Folded<ReportDataItems, FSharpValueOption<Cod.NodePath>> dsi2acc) => {
            FSharpValueOption<Cod.NodePath> result = dsi1acc.Result;
            FSharpValueOption<Cod.NodePath> result2 = dsi2acc.Result;
            if (result.Tag == 1) {
                return result;
            }
            return result2;
        };
    }

    /// <summary>
    /// Returns a function that still waits for positions, so neither Result is read until that
    /// inner function is called. Each call then prefers the element's path over the property's. The
    /// identifier, the object reference and the positions do not influence the choice.
    /// </summary>
    internal static Func<Cod.NodePath, Identifier, ObjectReference, Folded<ReportDataItemElement, FSharpValueOption<Cod.NodePath>>,
        Folded<Property, FSharpValueOption<Cod.NodePath>>, Func<ImmutableArray<Position>, FSharpValueOption<Cod.NodePath>>> elementOrProperty() {
        return (Cod.NodePath ctx, Vallavan.Syntax.Identifier id, ObjectReference tref,
            Folded<ReportDataItemElement, FSharpValueOption<Cod.NodePath>> eltacc, Vallavan.Folder.Folded<Property, FSharpValueOption<Cod.NodePath>> pacc) => {
            return (ImmutableArray<Vallavan.Syntax.Position> p) => {
                FSharpValueOption<Cod.NodePath> result = eltacc.Result;
                FSharpValueOption<Cod.NodePath> result2 = pacc.Result;
                if (result.Tag == 1) {
                    return result;
                }
                return result2;
            };
        };
    }

    /// <summary>
    /// Starting value for element folds. The same initial value comes back for every context.
    /// </summary>
    internal static Func<Cod.NodePath, FSharpValueOption<Cod.NodePath>> initialElementResult(FSharpValueOption<Cod.NodePath> initial) {
        return (Cod.NodePath ctx) => initial;
    }

    /// <summary>
    /// Combines two column results: the first is returned when it holds a path, otherwise the
    /// second is returned, even if it is ValueNone.
    /// </summary>
    internal static Func<Cod.NodePath, Folded<ReportColumns, FSharpValueOption<Cod.NodePath>>, Folded<ReportColumns, FSharpValueOption<Cod.NodePath>>, FSharpValueOption<Cod.NodePath>> firstOrSecondColumns() {
        return (Cod.NodePath ctx, Folded<ReportColumns, FSharpValueOption<Cod.NodePath>> dsi1acc, Folded<ReportColumns, FSharpValueOption<Cod.NodePath>> dsi2acc) => {
            FSharpValueOption<Cod.NodePath> result = dsi1acc.Result;
            FSharpValueOption<Cod.NodePath> result2 = dsi2acc.Result;
            if (result.Tag == 1) {
                return result;
            }
            return result2;
        };
    }
}
