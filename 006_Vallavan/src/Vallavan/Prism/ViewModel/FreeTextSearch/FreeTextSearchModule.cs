using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel.FreeTextSearch
{
    using SearchNodeView = Vallavan.Prism.ViewModel.TreeNodeView<FtsDataViewModel>;

    /// <summary>
    /// The free text search's functions over its view model and result tree (what its closures in
    /// h/ae/FreeTextSearch.cs and FreeTextSearchViewModel*.cs call): the preview's line lookups, the
    /// type filter, the clipboard text, and the search's progress and end.
    /// </summary>
    public static class FreeTextSearchModule
    {
        /// <summary>The line node at or above the node (the node itself when it is a line); none above the lines.</summary>
        public static FSharpOption<ObservableTreeNode> findLineNode(ObservableTreeNode node)
        {
            for (var at = node; at != null; at = at.Parent)
            {
                if (at.Data is LineFtsDataViewModel)
                    return FSharpOption<ObservableTreeNode>.Some(at);
            }
            return null;
        }

        /// <summary>The nodes above the node, the nearest first.</summary>
        public static FSharpList<SearchNodeView> ancestors(SearchNodeView view)
        {
            var list = new List<SearchNodeView>();
            for (var at = view.Node.Parent; at != null; at = at.Parent)
                list.Add(new SearchNodeView(at));
            return ListModule.OfSeq(list);
        }

        /// <summary>The declaration the line stands in, as the preview's breadcrumb shows it after the object ("Procedure Post"); none when it stands in no declaration.</summary>
        public static FSharpOption<string> breadcrumbInfo(FSharpList<SearchNodeView> ancestors)
        {
            foreach (var view in ancestors)
            {
                if (view.Data is DeclarationFtsDataViewModel declaration)
                    return FSharpOption<string>.Some(declaration.Kind + " " + declaration.Name);
            }
            return null;
        }

        /// <summary>The source positions of the line nodes under the node (the node's own first), which the preview marks as other matches.</summary>
        public static IEnumerable<int> collectHighlightLines(SearchNodeView view) =>
            new h.ae.FreeTextSearch.LinePositionSequence(view, null, null, 0, 0);

        /// <summary>True when the chip of the object type is unchecked (its objects are hidden).</summary>
        public static bool isTypeHidden(FreeTextSearchViewModel viewModel, ObjectType objectType) =>
            viewModel.typeChips.Any(chip => chip.objectType == objectType && !chip.isChecked);

        /// <summary>The shown results as text, one line a node, each level indented below its parent.</summary>
        public static string resultsAsText(FreeTextSearchViewModel viewModel, Unit unitVar)
        {
            var text = new PrettyTextBuilder();
            var copyNode = new h.ae.FreeTextSearch.CopyNodeToClipboard(text);
            foreach (var root in viewModel.forest.rootNodes.ToList())
                copyNode.Invoke(null, new SearchNodeView(root));
            return text.ToString();
        }

        /// <summary>Hands each of the nodes to the copy (the children of a copied node).</summary>
        public static void copyNodes(FSharpFunc<Unit, FSharpFunc<SearchNodeView, Unit>> copyNode, IEnumerable<SearchNodeView> nodes, Unit unitVar)
        {
            foreach (var node in nodes.ToList())
                FSharpFunc<Unit, SearchNodeView>.InvokeFast(copyNode, null, node);
        }

        /// <summary>The line (from 1) that holds the position of the source.</summary>
        public static int lineOfPosition(string source, int position)
        {
            int line = 1;
            int stop = Math.Clamp(position, 0, source.Length);
            for (int i = 0; i < stop; i++)
                if (source[i] == '\n') line++;
            return line;
        }

        /// <summary>A tick of the running search (on the UI thread): its progress and line count are shown.</summary>
        public static void progressTick<T>(FreeTextSearchViewModel viewModel, CancellationToken cancellationToken, T tick)
        {
            if (viewModel.runningSearch == null || cancellationToken.IsCancellationRequested)
                return;
            var query = viewModel.runningSearch.Value.inner;
            viewModel.Progress = query.Progress;
            viewModel.LineCount = Math.Min(query.LineCount, viewModel.maxLineCount);
            viewModel.UpdateBindings();
        }

        /// <summary>
        /// The search ended (done or cancelled): the lines it found (up to the limit) become the view
        /// model's results, with their object and module counts and a chip per object type, and the
        /// search is finished on the UI thread.
        /// </summary>
        public static void finishSearch(FreeTextSearchViewModel viewModel, CancellationToken cancellationToken)
        {
            UIThread.Safe(() =>
            {
                if (viewModel.runningSearch != null)
                {
                    var query = viewModel.runningSearch.Value.inner;
                    var symbols = viewModel.workspaceService.Symbols;
                    var lines = query.CollectedLines.Take(viewModel.maxLineCount).ToList();
                    viewModel.flatResults = lines.Select(line => line.Item1).ToList();
                    viewModel.lineTexts = lines.ToDictionary(line => line.Item1, line => Tuple.Create(line.Item2, line.Item3));
                    viewModel.isTruncated = query.LineCount > viewModel.maxLineCount;
                    viewModel.droppedLineCount = query.DroppedLineCount;
                    viewModel.lineCount = lines.Count;
                    var objects = viewModel.flatResults.Select(link => link.ContextFreeObjectSymbol(symbols)).ToList();
                    viewModel.objectCount = objects.Distinct().Count();
                    viewModel.moduleCount = objects.Select(symbols.ModuleId).Distinct().Count();
                    viewModel.typeChips.Clear();
                    foreach (var group in objects.GroupBy(symbol => symbols.Object(symbol).ObjectType).OrderBy(group => group.Key.SortOrder()))
                    {
                        viewModel.typeChips.Add(new ObjectTypeChipViewModel(new h.ae.FreeTextSearch.RefreshResults { @this = viewModel })
                        {
                            objectType = group.Key,
                            count = group.Count(),
                            isChecked = true,
                        });
                    }
                }
                new h.ae.FreeTextSearch.FinishSearch { @this = viewModel, cancellationToken = cancellationToken }.Invoke(null);
            }, null);
        }
    }
}

namespace Vallavan.Semantics
{
    /// <summary>What the free text search's rows ask of a declaration reference.</summary>
    public static partial class DeclarationReferenceSearchExtensions
    {
        /// <summary>
        /// Whether usages can be searched for the declaration: it must be resolved (an unresolvable
        /// reference, or an object's reference to one, names nothing to search for).
        /// </summary>
        public static bool IsUsageSearchable(DeclarationReference declaration)
        {
            var local = declaration is DeclarationReference.ExternalReference external ? external.Item2 : declaration;
            return local != null && !local.IsUnresolvableReference;
        }
    }
}
