/*
 * Renders the flow-search result forest of a FlowSearchResultsViewModel as text, keeps its result
 * counts current, and builds breadcrumb strings and async lookups for it. WriteFlows writes a
 * header, maps the forest roots to tree-node views and folds a curried per-node callback over
 * them. AppendNode writes one line per node according to its data type, then folds the same
 * callback over the node's children inside a builder scope, so the text follows the tree. Generic
 * nodes carry extra markers for flow kind, keys, triggers and step numbering.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Vallavan.Basis;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using K = Microsoft.FSharp.Collections.SeqModule;
using K2 = Microsoft.FSharp.Collections.ListModule;
using T = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using FlowsExRep = Vallavan.Prism.Reporting.FlowResultsExcelReport;
#nullable disable

namespace Vallavan.Prism.ViewModel.FlowSearch
{

    /// <summary>
    /// Holds static helpers that take the view model or text builder as explicit parameters rather
    /// than keeping state of their own.
    /// </summary>
    internal static class FlowSearchResults
    {

        /// <summary>
        /// Recomputes both counters on the view model from the forest, so it must be called again
        /// whenever the forest or its filtering changes. The total uses CountData with one
        /// predicate and the visible count uses Count with another.
        /// </summary>
        internal static void UpdateResultCounts(
            Vallavan.Prism.ViewModel.FlowSearchResultsViewModel @this, 
            Unit unitVar0)
        {
            @this.totalResultCount = 
                @this.forest.CountData<GraphDataViewModel>(
                    global::FlowSearchClosures.FlowSearchResults.IsFlowNodeData.Instance);
            @this.visibleResultCount = @this.forest.Count<GraphDataViewModel>(
                global::FlowSearchClosures.FlowSearchResults.IsAcceptedFlowNode.Instance);
        }

        /// <summary>
        /// Wraps a value in » « only when it contains a space, e.g. "My Flow" becomes "»My Flow«"
        /// while "Flow" is returned unchanged. Null and empty input come back as they are.
        /// </summary>
        internal static string? QuoteIfSpaced(
            string? s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            if (s.Contains(' '))
            {
                return "»" + s + "«";
            }
            else
            {
                return s;
            }
        }

        /// <summary>
        /// Adds the " Collapsed" and " Hidden" markers only in the include-invisible listing; the
        /// visible-only listing never shows them.
        /// </summary>
        internal static void AppendVisibilityFlags(
            Vallavan.Basis.PrettyTextBuilder sb, 
            bool includeInvisible, 
            TreeNodeView<GraphDataViewModel> view)
        {
            if (includeInvisible)
            {
                if (!view.node.IsExpanded)
                {
                    sb.Append(" Collapsed");
                }
                if (!view.node.IsVisible)
                {
                    sb.Append(" Hidden");
                }
            }
        }

        /// <summary>
        /// Threads the unit state through loop for each child in order; loop is curried, taking the
        /// state first and then the node.
        /// </summary>
        internal static void FoldChildren(
            FSharpFunc<Unit, FSharpFunc<TreeNodeView<GraphDataViewModel>, Unit>> 
                loop, 
            IEnumerable<TreeNodeView<GraphDataViewModel>> kids, 
            Unit st)
        {
            K.Fold<
                TreeNodeView<GraphDataViewModel>, 
                Unit>(loop, st, kids);
        }

        internal static void AppendStepInfo(
            Vallavan.Basis.PrettyTextBuilder sb, 
            GenericGraphDataViewModel data, 
            Unit unitVar)
        {
            sb.Append(" [");
            sb.Append(
                (data.StepNumber.HasValue
                    ? data.StepNumber.Value.ToString(null, 
                        System.Globalization.CultureInfo.InvariantCulture)
                    : "")
                + "/"
                + (data.StepTotal.HasValue
                    ? data.StepTotal.Value.ToString(null, 
                        System.Globalization.CultureInfo.InvariantCulture)
                    : ""));
            // The flags are nullable, so null and false both skip the marker and only an explicit
            // true appends it.
            if (T.GenericEqualityIntrinsic(
                data.IsFirstStep, new bool?(bool.Parse("true"))))
            {
                sb.Append(" @first");
            }
            if (T.GenericEqualityIntrinsic(
                data.IsLastStep,  new bool?(bool.Parse("true"))))
            {
                sb.Append(" @last");
            }
            sb.Append("]");
        }

        /// <summary>
        /// Callers must pass data already known to be a GenericGraphDataViewModel, since the cast
        /// below fails for any other type.
        /// </summary>
        internal static void AppendGenericNode(
            Vallavan.Basis.PrettyTextBuilder sb, 
            bool includeInvisible, 
            TreeNodeView<GraphDataViewModel> node, 
            GraphDataViewModel matchValue, 
            Unit unitVar)
        {
            GenericGraphDataViewModel data = (GenericGraphDataViewModel)matchValue;
            // Flow nodes get the squiggle arrow and all other generic nodes the plain arrow, so
            // the two kinds stay apart in the text.
            if (data.isFlowNode)
            {
                sb.Append("⤳ ");
            }
            else
            {
                sb.Append("ᐅ ");
            }
            // A line reads symbol, label, optional name, optional "@key", trigger markers, step
            // info, then visibility flags, e.g. "⤳ Label »My Flow« @3 ⚡ [1/4 @first]".
            sb.Append(data.Label.ToString());
            if (!(data.Name == null))
            {
                sb.Append(" " + QuoteIfSpaced(data.Name));
            }
            if (data.LocalKey != null)
            {
                sb.Append(" @" 
                    + data.LocalKey.Value.ToString(null, 
                        System.Globalization.CultureInfo.InvariantCulture));
            }
            // For dispatch nodes a space is written even when neither trigger flag is true, which
            // leaves a trailing space.
            if (data.IsDispatch)
            {
                sb.Append(" ");
                if (T.GenericEqualityIntrinsic(
                    data.CanCodeTrigger, 
                    new bool?(bool.Parse("true"))))
                {
                    sb.Append("⚡");
                }
                if (T.GenericEqualityIntrinsic(
                    data.CanUserTrigger, 
                    new bool?(bool.Parse("true"))))
                {
                    sb.Append("🙈");
                }
            }
            // Step info is shown only when StepNumber is set; a node with only StepTotal gets no
            // bracket.
            if (data.StepNumber  != null)
            {
                AppendStepInfo(sb, data, null);
            }
            AppendVisibilityFlags(sb, includeInvisible, node);
        }

        /// <summary>
        /// Writes the line for one node and then its subtree, in that order. Module, object and
        /// generic data each have their own format; any other data type throws.
        /// </summary>
        internal static void AppendNode(
            Vallavan.Basis.PrettyTextBuilder sb, 
            bool includeInvisible, 
            FSharpFunc<Unit, FSharpFunc<TreeNodeView<GraphDataViewModel>, Unit>> 
                loop, 
            TreeNodeView<GraphDataViewModel> node, 
            Unit unitVar)
        {
            GraphDataViewModel xobj = node.Data;

            if (xobj is ModuleGraphDataViewModel xm)
            {
                // A null Version yields null from QuoteIfSpaced, which string concatenation treats
                // as empty, so the line then ends with a bare space.
                sb.Append(
                    "🧩 " + xm.Label.ToString()
                    +
                    " " 
                    + xm.moduleId.ToString(null,
                        System.Globalization.CultureInfo.InvariantCulture)
                    +
                    " " 
                    + FlowSearchResults.QuoteIfSpaced(xm.details.Publisher) 
                    + 
                    " " 
                    + FlowSearchResults.QuoteIfSpaced(xm.details.Name) 
                    + 
                    " " 
                    + FlowSearchResults.QuoteIfSpaced(xm.details.Version?.ToString()));
                AppendVisibilityFlags(sb, includeInvisible, node);
            }
            else if (xobj is ObjectGraphDataViewModel xo)
            {
                sb.Append(
                    "☉ " + xo.Label.ToString()
                    +
                    " "
                    + xo.qoref.Object.Type.ToString()
                    +
                    " " + FlowSearchResults.QuoteIfSpaced(xo.Name) );
                AppendVisibilityFlags(sb, includeInvisible, node);
            }
            else if (xobj is GenericGraphDataViewModel)
            {
                 AppendGenericNode(sb, includeInvisible, node, xobj, null);
            }
            else
            {
                // Stops the whole rendering on the first node whose data type has no format here.
                throw new System.Exception("Unknown data type");
            }
            
            // Children are written only after the node's own line, inside a builder scope, by the
            // same loop that reached this node.
            sb.Scope(
                new global::FlowSearchClosures.FlowSearchResults.AppendChildren(loop, node), null);
        }

        /// <summary>
        /// The header's underline has as many "=" as its title has characters, 11 for "Flows (all)"
        /// and 15 for "Flows (visible)".
        /// </summary>
        internal static void WriteFlows(
            Vallavan.Prism.ViewModel.FlowSearchResultsViewModel viewModel, 
            Vallavan.Basis.PrettyTextBuilder sb, 
            bool includeInvisible)
        {
            if (includeInvisible)
            {
                sb.AppendLine("Flows (all)");
                sb.AppendLine("===========");
            }
            else
            {
                sb.AppendLine("Flows (visible)");
                sb.AppendLine("===============");
            }
            sb.AppendLine("");
            ObservableForest forest = viewModel.forest;
            // Roots are mapped lazily, so the views are created only as the fold below walks them.
            IEnumerable<TreeNodeView<GraphDataViewModel>>
                roots = K.Map<ObservableTreeNode, TreeNodeView<GraphDataViewModel>>(
                    global::FlowSearchClosures.FlowSearchResults.ToTreeNodeView.Instance, 
                    forest.rootNodes);
            FSharpFunc<Unit, FSharpFunc<TreeNodeView<GraphDataViewModel>, Unit>> loop
                = new global::FlowSearchClosures.FlowSearchResults.AppendVisibleNode(sb, includeInvisible);
            // Starts the recursive walk from every root with a null unit state; each node then
            // folds the same loop over its own children.
            K.Fold<
                TreeNodeView<GraphDataViewModel>, 
                Unit>(loop, null, roots);
        }

        /// <summary>
        /// The path holds the innermost node first, so it is reversed to print from outermost to
        /// innermost, e.g. "Flow » Step" style joined by " ▸ ".
        /// </summary>
        internal static string FormatPath(
            FSharpRef<FSharpList<GenericGraphDataViewModel>> currentPath, 
            Unit unitVar0)
        {
            StringBuilder sb = new System.Text.StringBuilder();
            FSharpList<GenericGraphDataViewModel> path = 
                K2.Reverse<GenericGraphDataViewModel>(
                    currentPath.contents);
            FSharpList<GenericGraphDataViewModel> rest 
                = path.TailOrNull;
            // TailOrNull is null only on the empty list, so the loop handles every element and
            // stops at the end; an empty path yields "".
            while (rest != null)
            {
                GenericGraphDataViewModel item = path.HeadOrDefault;
                // The separator goes before every item except the first, judged by whether
                // anything has been written yet.
                if (sb.Length > 0)
                {
                    StringBuilderOperators.op_AdditionAssignment<string>(sb, " ▸ ");
                }
                StringBuilderOperators.op_AdditionAssignment<string>(sb, item.Label.ToString());
                if (!(item.Name == null))
                {
                    // Names here use StringExtensions.quote with Quoting.quot, not QuoteIfSpaced,
                    // so they are quoted whether or not they contain spaces.
                    StringBuilderOperators.op_AdditionAssignment<string>(sb, " " + StringExtensions.quote(
                        item.Name, Quoting.quot, null));
                }
                if (item.IsDispatch)
                {
                    StringBuilderOperators.op_AdditionAssignment<char>(sb, ' ');
                    if (T.GenericEqualityIntrinsic(
                        item.CanCodeTrigger, 
                        new bool?(bool.Parse("true"))))
                    {
                        StringBuilderOperators.op_AdditionAssignment<char>(sb, '⚡');
                    }

                    if ( T.GenericEqualityIntrinsic(
                        item.CanUserTrigger, 
                        new bool?(bool.Parse("true"))))
                    {
                        // Path text marks user-triggerable dispatch nodes with 👤, whereas the tree
                        // listing uses 🙈 for the same flag.
                        StringBuilderOperators.op_AdditionAssignment<string>(sb, "👤");
                    }
                }
                path = rest;
                rest = path.TailOrNull;
            }

            return ((object)sb).ToString();
        }

        /// <summary>
        /// Threads the unit state through the curried loop over each child, in the same way as
        /// FoldChildren.
        /// </summary>
        internal static void FoldNestedChildren(
            FSharpFunc<Unit, FSharpFunc<TreeNodeView<GraphDataViewModel>, Unit>> 
                loop, 
            IEnumerable<TreeNodeView<GraphDataViewModel>> kids, 
            Unit st)
        {
             K.Fold<
                TreeNodeView<GraphDataViewModel>, 
                Unit>(loop, st, kids);
        }

        /// <summary>
        /// Returns a delayed async, so nothing is looked up until the caller starts it; the work
        /// lives in the TryPrismPathAsync closure built from the view model and reference.
        /// </summary>
        internal static FSharpAsync<FSharpOption<Vallavan.Syntax.PrismPath.PrismPath>> GetDeclarationPath(
            Vallavan.Prism.ViewModel.FlowSearchResultsViewModel @this, 
            Vallavan.Semantics.DeclarationReference declRef)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpOption<Vallavan.Syntax.PrismPath.PrismPath>>(
                new global::FlowSearchClosures.FlowSearchResults.TryPrismPathAsync(@this, declRef));
        }

        /// <summary>
        /// Like GetDeclarationPath, the description is built only when the returned async runs, by
        /// the DescribeNode closure holding the view model and descriptor.
        /// </summary>
        internal static FSharpAsync<
            FlowsExRep.NodeDescriptor> DescribeNode(
            Vallavan.Prism.ViewModel.FlowSearchResultsViewModel @this, 
            Vallavan.Prism.NodeDescriptor desc)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FlowsExRep.NodeDescriptor>(
                new global::FlowSearchClosures.FlowSearchResults.DescribeNode(@this, desc));
        }

    }

}
