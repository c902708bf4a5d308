/*
 * Runs a text-constant search as an F# async and shows its results on the UI thread. LoadResults
 * builds a query whose per-object finder passes each match to a consumer, which appends a result
 * view model to the caller's list. A progress reporter posts status updates to the operation view
 * model through the dispatcher. When the dataflow's observed task ends, whether it completes or
 * fails, a finally step runs on the dispatcher. It copies the collected results into the view
 * model, rebuilds the tree roots and clears the searching flag. Line formats one tab-separated
 * row.
 */
namespace Vallavan.Prism;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Threading;

static partial class FindTextConstants
{
    /// <summary>
    /// Returns a delayed async, so nothing runs until it is started, and the cancellation token
    /// comes from the async context that runs it.
    /// </summary>
    internal static FSharpAsync<Unit> LoadResults(FindTextConstantsViewModel @this, TextConstantSearch searchDescriptor, List<TextConstantSearchResultViewModel> searchResults, Dispatcher dispatcher, OperationViewModel op)
    {
        FSharpAsyncBuilder builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
        return builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_arg1 =>
            builder.Bind(FSharpAsync.CancellationToken, FSharpFunc<CancellationToken, FSharpAsync<Unit>>.FromConverter(ct =>
            {
                op.GeneralTitle = "Searching for text constants";
                IProgress<ProgressInfo> progressReporter = new DispatcherProgress(dispatcher, op);
                // Each match is a link paired with its text; the consumer only appends to
                // searchResults, and the UI sees them later when publishResults copies them.
                FSharpFunc<Tuple<Link, string>, Unit> consumeResult = FSharpFunc<Tuple<Link, string>, Unit>.FromConverter(result =>
                    {
                        var result1 = new TextConstantSearchResultViewModel(@this.context, result.Item1, result.Item2);
                        TextConstantSearchResultViewModel item = result1;
                        searchResults.Add(item);
                        return null;
                    });
                ObjectIndexStore store = @this.context.Workspace;
                WorkspaceSymbolIndex index = @this.context.SymbolIndex;
                string valuePattern = searchDescriptor.valuePattern;
                // Gathers the scope filter, per-object finder, consumer, progress reporter, logger
                // and token into the options the dataflow runs on.
                var query = new TextQueryOptions(
                    @this.context.Workspace,
                    @this.context.SymbolIndex,
                    // The search's scope names objects by module; an object the index does not
                    // know is out of scope.
                    FSharpFunc<ObjectReference, bool>.FromConverter(oref =>
                        index.TryPickup(oref) is { } qoref && searchDescriptor.ObjectScope.Invoke(qoref.Value)),
                    FSharpFunc<ObjectReference, FSharpList<Tuple<Link, string>>>.FromConverter(oref => FindDeclarations.findTextConstantsInObject(store, index, valuePattern, oref)),
                    consumeResult,
                    progressReporter,
                    @this.context.Application.Logger,
                    ct
                    );
                TextQueryDataflow dataflow = new TextQueryDataflow(query);
                FSharpAsync<Unit> awaitObserved = builder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_arg2 =>
                    {
                        // Reads completion's value before awaiting observed, so completion is
                        // evaluated first.
                        _ = dataflow.completion.Value;
                        return builder.Bind(FSharpAsync.AwaitTask((Task)dataflow.observed.Value), FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_arg3 =>
                            builder.Return<Unit>(null)));
                    }));
                FSharpFunc<Unit, Unit> publishResults = FSharpFunc<Unit, Unit>.FromConverter(unitVar =>
                    {
                        dispatcher.Invoke(new Action(() =>
                        {
                            // Takes a snapshot of the collected results, and the same array feeds
                            // both the flat results list and the tree rows.
                            var array = searchResults.ToArray();
                            for (int tmp = 0; tmp < array.Length; ++tmp)
                            {
                                TextConstantSearchResultViewModel item = array[tmp];
                                @this.results.Add(item);
                            }

                            // Clears the roots before adding, so a repeated search replaces the
                            // tree rows rather than appending to them.
                            @this.forest.rootNodes.Clear();
                            FSharpList<ObservableTreeNode> l = TextConstantRows.objectRows(@this.context, array);
                            // Walks the F# list until the terminal empty node, whose tail is null.
                            // For [a; b] it adds a, then b, then stops, and an empty list adds
                            // nothing.
                            for (FSharpList<ObservableTreeNode> tmp = l.TailOrNull; tmp != null; tmp = l.TailOrNull)
                            {
                                ObservableTreeNode item = l.HeadOrDefault;
                                @this.forest.rootNodes.Add(item);
                                l = tmp;
                            }

                            @this.resultsView.Refresh();
                            @this.searching = false;
                            @this.UpdateBindings();
                        }));
                        return null;
                    });
                // TryFinally runs publishResults whether the awaited dataflow succeeds, throws or
                // is cancelled, so searching is reset and any partial results still appear.
                return builder.TryFinally(awaitObserved, publishResults);
            }))));
    }

    /// <summary>
    /// Appends a, a tab, b and a line break, so Line(sb, "x", "y") adds x, a tab, y and a newline.
    /// </summary>
    internal static void Line(StringBuilder sb, string a, string b)
    {
        _ = sb.Append(a).Append('\t').Append(b).AppendLine();
    }

    sealed class DispatcherProgress : IProgress<ProgressInfo>
    {
        readonly Dispatcher dispatcher;
        readonly OperationViewModel op;

        internal DispatcherProgress(Dispatcher dispatcher, OperationViewModel op)
        {
            this.dispatcher = dispatcher;
            this.op = op;
        }

        void IProgress<ProgressInfo>.Report(ProgressInfo info)
        {
            // BeginInvoke queues the update and returns at once, so the searching thread never
            // blocks waiting on the UI thread.
            DispatcherOperation dispatcherOperation =
                dispatcher.BeginInvoke(new Action(() =>
                {
                    op.Title = $"Searching for text constants: {info.Title}";
                    op.DetailTitle = info.Title;
                    op.Progress = info.Progress;
                }));
        }
    }
}
