/*
 * Runs a regex search over code lines and builds a grouped result tree from the matches. runSearch
 * returns a deferred async; once started, it takes the run's cancellation token, compiles the line
 * pattern, and gives a dataflow a per-object line finder and a per-match handler. Each match
 * becomes a UsageViewModel posted to the dispatcher, where addUsage files it under an object root
 * node and a declaration row. Progress and the final status are posted the same way, and the
 * finish step sits in a finally, so it runs after success, failure or cancellation. All closures
 * of one search share objectNodes, declNodes, objectOrder and the path cache.
 */
namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Cal.NodePath;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;

using CodeSearch = Vallavan.Prism.FindCode.CodeSearch;

internal static partial class FindCodeLines
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static int init;

    /// <summary>
    /// Fills the shared scope option list, in the order shown, before any member of FindCodeLines
    /// is first used.
    /// </summary>
    static FindCodeLines()
    {
        SearchScopeOption.all = ListModule.OfArray<SearchScopeOption>(
            [
                new("This", "The object open in the workspace (Ctrl+3)", SearchScopeEnum.CurrentObject),
                new("Filtered", "The objects the object index shows (Ctrl+2)", SearchScopeEnum.CurrentObjectFilter),
                new("All", "Every object in the store (Ctrl+1)", SearchScopeEnum.AllObjects)
            ]);

        SearchScopeOption.init = 3;
    }

    /// <summary>
    /// Files one usage into the result tree; its only shown caller is AddUsageOnUi, which the
    /// dispatcher runs, so the dictionaries and lists passed in are touched from that thread alone.
    /// </summary>
    internal static void addUsage(FindCodeLinesViewModel @this, Dictionary<string, Tuple<ObservableTreeNode, UsageGroupViewModel>> objectNodes, Dictionary<string, ObservableTreeNode> declNodes, List<ObjectReference> objectOrder, WorkspaceSymbolIndex symIndex, UsageViewModel vm)
    {
        UsageGroupViewModel a = vm.UsageGroup;
        // The formatted object name is the key, so all usages from one object share a root node,
        // and two references that format to the same text share one too.
        var b = a.context.SymbolIndex.Format(a.usageObject);
        Tuple<ObservableTreeNode, UsageGroupViewModel> c;
        Tuple<ObservableTreeNode, UsageGroupViewModel> d = null;
        ObservableTreeNode h;
        ObservableTreeNode i;

        // Only the first usage seen for an object takes the else branch and creates its root node;
        // later usages reuse the stored node and group.
        if (objectNodes.TryGetValue(b, out d))
        {
            c = d;
        }
        else
        {
            var e = a.usageObject;
            NodePathStepViewModel f = NodePathBuilder.objectStep(e, symIndex);
            var g = new Action(new NavigateToObject(@this, e).Invoke);

            i = new ObservableTreeNode();

            i.Data = new UsageObjectGroupData(
                f, b, g,
                FSharpOption<System.Windows.Input.ICommand>.Some(UsageGroupFindUsages.forObject(@this.context, e)));

            h = i;
            var k = new Tuple<ObservableTreeNode, UsageGroupViewModel>(h, a);
            objectNodes[b] = k;

            // Keeps objectOrder sorted by ObjectReferenceComparer. BinarySearch returns the index
            // of an equal element, or the bitwise complement of the insertion point. Example: with
            // [A, C], searching for B returns -2, and ~(-2) is 1, so B lands between them.
            var m = objectOrder.BinarySearch(e, ObjectReferenceComparer.Instance);
            int r;

            if (m < 0)
            {
                r = ~m;
            }
            else
            {
                // An equal reference already present is not replaced; the new one is inserted at
                // its index, before it.
                r = m;
            }

            var n = r;
            objectOrder.Insert(n, e);
            // Records each root node's type sort order, keyed by the node itself.
            @this.rootTypes[h] = e.TypeSortOrder;

            // A new root starts hidden when its object type's chip is unchecked, so a filter
            // already in effect also covers late arrivals.
            h.IsVisible = @this.chipFor(e).IsChecked;

            // Using the same index n as in objectOrder keeps forest.rootNodes in step with it;
            // changing one list without the other would make later insert positions land in the
            // wrong place.
            @this.forest.rootNodes.Insert(n, h);
            c = k;
        }

        h = c.Item1;
        // i is reused here for the declaration row under the object node; rowFor receives
        // declNodes so it can find an existing row for the same declaration groups.
        i = UsageDeclarationRows.rowFor(@this.context, declNodes, h, a.DeclarationGroups);

        ObservableTreeNode o;
        var p = new ObservableTreeNode();
        p.Data = vm;
        o = p;
        // The usage itself becomes a leaf whose Data is the view model.
        i.AddChild(o);

        ObjectTypeChipViewModel q = @this.chipFor(a.usageObject);
        // The chip counts usages, not objects: five matches in one object add five.
        q.Count = q.Count + 1;

        // The field is set directly, so the change notification has to be raised by hand.
        @this.statusText = @this.foundText();
        @this.OnPropertyChanged("StatusText");
    }

    /// <summary>
    /// Delay defers everything until the async is started. Each start builds its own dataflow and
    /// picks up the token of that run.
    /// </summary>
    internal static FSharpAsync<Unit> runSearch(FindCodeLinesViewModel @this, CodeSearch searchDescriptor, Dictionary<string, NodePathStepViewModel> cache, Dictionary<string, Tuple<ObservableTreeNode, UsageGroupViewModel>> objectNodes, Dictionary<string, ObservableTreeNode> declNodes, List<ObjectReference> objectOrder, WorkspaceSymbolIndex symIndex, Dispatcher dispatcher, OperationViewModel op)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(
            new DelayedSearch(@this, searchDescriptor, cache, objectNodes, declNodes, objectOrder, symIndex, dispatcher, op));
    }

    internal static void appendRow(StringBuilder sb, string a, string b, string c)
    {
        // Writes three tab-separated cells ending in a newline; the builder is changed in place,
        // so the returned reference is not needed.
        StringBuilder d = sb.Append(a).Append("\t").Append(b).Append("\t").Append(c).AppendLine();
    }

    /// <summary>
    /// Only a count of exactly 1 keeps the word singular. Otherwise the count is formatted with N0
    /// and the word gets an "s": 0 and "line" give "0 lines", and 1234 gives "1,234 lines" with the
    /// current culture's group separator.
    /// </summary>
    internal static string countText(int n, string word)
    {
        if (n == 1)
        {
            return "1 " + word;
        }

        return PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Tuple<int, string>>("%P(N0) %P()s", [n, word], null));
    }

    /// <summary>
    /// Returns the zero-based line of position pos by counting '\n' characters before it, with pos
    /// clamped to the source length. Example: in "ab\ncd" with pos 4, indices 0 to 3 are scanned,
    /// one newline is found at 2, and the result is 1.
    /// </summary>
    internal static int lineIndexAt(string source, int pos)
    {
        var a = 0;
        int b;
        var c = 0;
        var d = source.Length;
        int e;

        if (pos < d)
        {
            e = pos;

        }
        else
        {
            e = d;
        }

        b = e - 1;

        if (b >= c)
        {
            do
            {
                if (source[c] == '\n')
                {
                    a = a + 1;
                }

                c = c + 1;
            }
            while (c != b + 1);
        }

        return a;
    }

    /// <summary>
    /// Removes exactly indent leading characters when the line has at least that much leading
    /// whitespace, and otherwise trims all of it. Example: with indent 4, six leading spaces before
    /// x leave "  x", and two leading spaces leave "x". An indent of int.MaxValue always falls
    /// through to the trim.
    /// </summary>
    internal static string stripIndent(int indent, string line)
    {
        if (indent < int.MaxValue && line.Length - line.TrimStart().Length >= indent)
        {
            return line.Substring(indent);
        }

        return line.TrimStart();
    }

    [Serializable]
    internal sealed class UsageKey : FSharpFunc<UsageViewModel, FSharpOption<int>>
    {
        [DebuggerNonUserCode]
        internal UsageKey()
        {
        }

        /// <summary>
        /// Key of the usage's link, or None when the link has none.
        /// </summary>
        public override FSharpOption<int> Invoke(UsageViewModel r)
        {
            return r.link.Key;
        }

        internal static readonly UsageKey Instance = new();
    }

    [Serializable]
    internal sealed class UsageInObject : FSharpFunc<UsageViewModel, bool>
    {
        public ObjectReference oref;

        [DebuggerNonUserCode]
        internal UsageInObject(ObjectReference oref)
        {
            this.oref = oref;
        }

        /// <summary>
        /// Picks usages whose group belongs to the given object, compared with the reference's own
        /// Equals.
        /// </summary>
        public override bool Invoke(UsageViewModel r)
        {
            return r.UsageGroup.usageObject.Equals(oref);
        }
    }

    [Serializable]
    internal sealed partial class IsCurrentScope : FSharpFunc<SearchScopeOption, bool>
    {
        public FindCodeLinesViewModel @this;

        /// <summary>
        /// Marks the option matching the view model's current scope.
        /// </summary>
        public override bool Invoke(SearchScopeOption o)
        {
            return o.Scope == (this.@this.searchScope);
        }
    }

    [Serializable]
    internal sealed partial class InSearchScope : FSharpFunc<ObjectReference, bool>
    {
        public FindCodeLinesViewModel @this;

        /// <summary>
        /// Decides whether an object belongs to the current search scope.
        /// </summary>
        public override bool Invoke(ObjectReference oref)
        {
            switch (this.@this.searchScope)
            {
                case SearchScopeEnum.AllObjects:
                    return true;

                case SearchScopeEnum.CurrentObjectFilter:
                    {
                        // Looks up the object's id and name; a reference the symbol index doesn't
                        // know raises an error naming it, via failwithf.
                        FSharpOption<IdAndName> a = this.@this.context.SymbolIndex.IdAndName(oref);

                        if (a == null)
                        {
                            PrintfModule.PrintFormatToStringThenFail<FSharpFunc<ObjectReference, Unit>, Unit>(new PrintfFormat<FSharpFunc<ObjectReference, Unit>, Unit, string, Unit, ObjectReference>("Expected Some of Object Reference: %A")).Invoke(oref);
                        }

                        int b = a.Value.Id;
                        var c = a.Value.Name;

                        // The object passes only if the index filter accepts its id and name.
                        return this.@this.context.ObjectFilter.Accept(b, c, null);
                    }

                case SearchScopeEnum.CurrentObject:
                    // Structural option equality: true only when an object is open and it equals
                    // oref; with no object open the result is false.
                    return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<ObjectReference>>(this.@this.context.CurrentObjectReference, FSharpOption<ObjectReference>.Some(oref));
            }

            // Reached only for a value outside the three cases, and raises an error naming it.
            return PrintfModule.PrintFormatToStringThenFail<FSharpFunc<SearchScopeEnum, bool>, bool>(new PrintfFormat<FSharpFunc<SearchScopeEnum, bool>, Unit, string, bool, SearchScopeEnum>("Unexpected Enum value: %A")).Invoke(this.@this.searchScope);
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class NavigateToObject
    {
        public FindCodeLinesViewModel @this;
        public ObjectReference oref;

        /// <summary>
        /// Opens the object as an external object link built from its qualified name.
        /// </summary>
        internal void Invoke()
        {
            this.@this.context.Navigator.GoTo(new LinkNavigationOptions(Link.NewExternalObjectLink(UsageGroupViewModel.qualified(this.@this.context, oref)), null, null));
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class ShowProgress
    {
        public FindCodeLinesViewModel @this;
        public OperationViewModel op;
        public CancellationToken ct;
        public ProgressInfo info;

        /// <summary>
        /// Skips reports that arrive after cancellation, since posted reports may still be queued
        /// when the search stops.
        /// </summary>
        internal void Invoke()
        {
            if (ct.IsCancellationRequested)
            {

            }
            else
            {
                op.Title = "Searching for code lines: " + info.Title;
                op.DetailTitle = info.Title;
                op.Progress = info.Progress;
                // Progress is mirrored into the view model as well as the operation, with its
                // change raised.
                this.@this.progress = info.Progress;
                this.@this.OnPropertyChanged("Progress");
            }
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class SearchProgress : IProgress<ProgressInfo>
    {
        public FindCodeLinesViewModel @this;
        public Dispatcher dispatcher;
        public OperationViewModel op;
        public CancellationToken ct;

        /// <summary>
        /// Report may be called from any thread. Each report is posted at the dispatcher's default
        /// Normal priority, ahead of Background-priority work.
        /// </summary>
        void IProgress<ProgressInfo>.Report(ProgressInfo info)
        {
            var a = dispatcher.BeginInvoke(new Action(new ShowProgress(@this, op, ct, info).Invoke), Array.Empty<object>());
        }

    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class AddUsageOnUi
    {
        public FindCodeLinesViewModel @this;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Dictionary<string, Tuple<ObservableTreeNode, UsageGroupViewModel>> objectNodes;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Dictionary<string, ObservableTreeNode> declNodes;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public List<ObjectReference> objectOrder;
        public WorkspaceSymbolIndex symIndex;
        public CancellationToken ct;
        public UsageViewModel vm;

        /// <summary>
        /// Drops the usage if the search was cancelled before this posted item ran. Otherwise it
        /// adds the usage to the flat results list and the tree, then raises HasResults.
        /// </summary>
        internal void Invoke()
        {
            if (ct.IsCancellationRequested)
            {

            }
            else
            {
                ((Collection<UsageViewModel>)@this.results).Add(vm);
                FindCodeLines.addUsage(@this, objectNodes, declNodes, objectOrder, symIndex, vm);

                @this.OnPropertyChanged("HasResults");
            }
        }
    }

    [Serializable]
    internal sealed partial class HandleMatch : FSharpFunc<Tuple<Link, string>, Unit>
    {
        public FindCodeLinesViewModel @this;
        public Dictionary<string, NodePathStepViewModel> cache;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Dictionary<string, Tuple<ObservableTreeNode, UsageGroupViewModel>> objectNodes;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Dictionary<string, ObservableTreeNode> declNodes;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public List<ObjectReference> objectOrder;
        public WorkspaceSymbolIndex symIndex;
        public Dispatcher dispatcher;
        public CancellationToken ct;

        /// <summary>
        /// Handles one match, a link plus the matched line, by building its view model here and
        /// posting the tree update to the dispatcher.
        /// </summary>
        public override Unit Invoke(Tuple<Link, string> tupledArg)
        {
            Link a = tupledArg.Item1;
            if (a.IsAbsolute)
            {

            }
            else
            {
                // Matches with non-absolute links are logged and dropped, so they never reach the
                // results or the tree.
                this.@this.logger.Error<Link>("Non-absolute link found in scanning code lines {Link}", a);
                return null;
            }
            string b = tupledArg.Item2;
            UsageViewModel c = new UsageViewModel(this.@this.context, a, b, cache);

            // Background priority queues these behind Normal work such as progress updates; items
            // posted at the same priority run in the order posted.
            var d = dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(new AddUsageOnUi(@this, objectNodes, declNodes, objectOrder, symIndex, ct, c).Invoke));
            return null;
        }
    }

    [Serializable]
    internal sealed class FindLinesInObject : FSharpFunc<ObjectReference, FSharpList<Tuple<Link, string>>>
    {
        public WorkspaceSymbolIndex symIndex;
        public Regex regex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ObjectIndexStore store;

        [DebuggerNonUserCode]
        internal FindLinesInObject(WorkspaceSymbolIndex symIndex, Regex regex, ObjectIndexStore store)
        {
            this.symIndex = symIndex;
            this.regex = regex;
            this.store = store;
        }

        /// <summary>
        /// Returns the matching lines of one object as link and line pairs; the same store, index
        /// and regex are used for every object of a search.
        /// </summary>
        public override FSharpList<Tuple<Link, string>> Invoke(ObjectReference oref)
        {
            return FindCode.findCodeLinesInObject(store, symIndex, regex, oref);
        }
    }

    [Serializable]
    internal sealed class ReturnUnit : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerNonUserCode]
        internal ReturnUnit()
        {
        }

        /// <summary>
        /// Completes the async step with unit.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncActivation<Unit>.Success(ctxt, null);
        }

        internal static readonly ReturnUnit Instance = new();
    }

    [Serializable]
    internal sealed class ContinueWithUnit : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        [DebuggerNonUserCode]
        internal ContinueWithUnit()
        {
        }

        /// <summary>
        /// Continuation run once the dataflow task finishes, producing unit.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit _arg3)
        {
            return AsyncPrimitives.MakeAsync<Unit>(ReturnUnit.Instance);
        }

        internal static readonly ContinueWithUnit Instance = new();
    }

    [Serializable]
    internal sealed class BindObserved : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

        [DebuggerNonUserCode]
        internal BindObserved(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
        {
            this.computation = computation;
            this.binder = binder;
        }

        /// <summary>
        /// Runs computation, then passes its unit result to binder.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
        }
    }

    [Serializable]
    internal sealed class AwaitDataflow : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public TextQueryDataflow dataflow;

        [DebuggerNonUserCode]
        internal AwaitDataflow(TextQueryDataflow dataflow)
        {
            this.dataflow = dataflow;
        }

        /// <summary>
        /// The search ends when dataflow.observed completes. AwaitTask rethrows a fault or
        /// cancellation of that task, which then passes through the surrounding try/finally.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            Task<Unit> completion = dataflow.completion.Value;

            FSharpAsync<Unit> computation = FSharpAsync.AwaitTask((Task)dataflow.observed.Value);
            FSharpFunc<Unit, FSharpAsync<Unit>> binder = FindCodeLines.ContinueWithUnit.Instance;

            return AsyncPrimitives.MakeAsync<Unit>(new BindObserved(computation, binder));
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class ShowSearchFinished
    {
        public FindCodeLinesViewModel @this;
        public CancellationToken ct;

        /// <summary>
        /// Clears the searching and cancelling flags, stops the timer, sets the final status text,
        /// and refreshes bindings so command states change.
        /// </summary>
        internal void Invoke()
        {
            this.@this.searching = false;
            this.@this.cancelling = false;
            this.@this.stopwatch.Stop();

            // There are four cases. Cancelled with no results gives "Search cancelled". Cancelled
            // with results appends " · search cancelled" to the found text. Finished with no
            // results gives "No code lines match". Otherwise the found text gets the elapsed
            // seconds with one decimal; 1.26 s shows as "1.3 s".
            @this.statusText = ct.IsCancellationRequested ? (@this.results.Count == 0 ? "Search cancelled" : @this.foundText() + " · search cancelled") : (@this.results.Count == 0 ? "No code lines match" : PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Tuple<string, double>>("%P() · %P(N1) s", [@this.foundText(), @this.stopwatch.Elapsed.TotalSeconds], null)));
            @this.OnPropertyChanged("StatusText");
            @this.UpdateBindings();
        }
    }

    [Serializable]
    internal sealed partial class FinishSearch : FSharpFunc<Unit, Unit>
    {
        public FindCodeLinesViewModel @this;
        public Dispatcher dispatcher;
        public CancellationToken ct;

        /// <summary>
        /// Runs as the finally of the search. Posting at Background priority puts it behind every
        /// AddUsageOnUi item already queued, so the final status counts those usages.
        /// </summary>
        public override Unit Invoke(Unit unitVar)
        {
            var a = dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(new ShowSearchFinished(@this, ct).Invoke));
            return null;
        }
    }

    [Serializable]
    internal sealed class SearchWithCleanup : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<Unit> computation;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<Unit, Unit> compensation;

        [DebuggerNonUserCode]
        internal SearchWithCleanup(FSharpAsync<Unit> computation, FSharpFunc<Unit, Unit> compensation)
        {
            this.computation = computation;
            this.compensation = compensation;
        }

        /// <summary>
        /// Runs computation and then compensation, whether computation succeeds, fails or is
        /// cancelled.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.TryFinally<Unit>(ctxt, computation, compensation);
        }
    }

    [Serializable]
    internal sealed partial class StartSearch : FSharpFunc<CancellationToken, FSharpAsync<Unit>>
    {
        public FindCodeLinesViewModel @this;
        public CodeSearch searchDescriptor;
        public Dictionary<string, NodePathStepViewModel> cache;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Dictionary<string, Tuple<ObservableTreeNode, UsageGroupViewModel>> objectNodes;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Dictionary<string, ObservableTreeNode> declNodes;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public List<ObjectReference> objectOrder;
        public WorkspaceSymbolIndex symIndex;
        public Dispatcher dispatcher;
        public OperationViewModel op;
        /// <summary>
        /// Builds everything for one run. The token ct passed in reaches progress, match handling
        /// and the dataflow, so cancelling the run stops all of them.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(CancellationToken ct)
        {
            op.GeneralTitle = "Searching for code lines";

            IProgress<ProgressInfo> progress = new SearchProgress(@this, dispatcher, op, ct);
            // The line pattern is compiled once per search and shared by every per-object scan.
            Regex regex = new NavPattern(searchDescriptor.LinePattern).RegexCompiled;

            FSharpFunc<Tuple<Link, string>, Unit> procf = new HandleMatch(@this, cache, objectNodes, declNodes, objectOrder, symIndex, dispatcher, ct);

            FSharpFunc<ObjectReference, FSharpList<Tuple<Link, string>>> ofref = new FindLinesInObject(symIndex, regex, this.@this.context.Workspace);

            // Ties the workspace, scope, per-object finder, match handler, progress sink, logger
            // and token into one options value for the dataflow.
            TextQueryOptions options = new TextQueryOptions(this.@this.context.Workspace, symIndex, searchDescriptor.ObjectScope, ofref, procf, progress, this.@this.context.Application.Logger, ct);

            TextQueryDataflow dataflow = new TextQueryDataflow(options);

            FSharpAsync<Unit> computation = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new AwaitDataflow(dataflow));

            FSharpFunc<Unit, Unit> compensation = new FinishSearch(@this, dispatcher, ct);

            // The wait on the dataflow is wrapped so FinishSearch runs after it ends in any way.
            return AsyncPrimitives.MakeAsync<Unit>(new SearchWithCleanup(computation, compensation));
        }
    }

    [Serializable]
    internal sealed class BindCancellationToken : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpAsync<CancellationToken> computation;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<CancellationToken, FSharpAsync<Unit>> binder;

        [DebuggerNonUserCode]
        internal BindCancellationToken(FSharpAsync<CancellationToken> computation, FSharpFunc<CancellationToken, FSharpAsync<Unit>> binder)
        {
            this.computation = computation;
            this.binder = binder;
        }

        /// <summary>
        /// Reads a token, then passes it to binder to continue.
        /// </summary>
        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
        {
            return AsyncPrimitives.Bind<Unit, CancellationToken>(ctxt, computation, binder);
        }
    }

    [Serializable]
    internal sealed partial class DelayedSearch : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public FindCodeLinesViewModel @this;
        public CodeSearch searchDescriptor;
        public Dictionary<string, NodePathStepViewModel> cache;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Dictionary<string, Tuple<ObservableTreeNode, UsageGroupViewModel>> objectNodes;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public Dictionary<string, ObservableTreeNode> declNodes;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public List<ObjectReference> objectOrder;
        public WorkspaceSymbolIndex symIndex;
        public Dispatcher dispatcher;
        public OperationViewModel op;

        /// <summary>
        /// Reads the cancellation token of the running async and passes it to StartSearch, so the
        /// search uses the token the caller started it with.
        /// </summary>
        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            FSharpAsync<CancellationToken> computation = FSharpAsync.CancellationToken;
            FSharpFunc<CancellationToken, FSharpAsync<Unit>> binder = new StartSearch(@this, searchDescriptor, cache, objectNodes, declNodes, objectOrder, symIndex, dispatcher, op);

            return AsyncPrimitives.MakeAsync<Unit>(new BindCancellationToken(computation, binder));
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed partial class SearchOperation
    {
        public FindCodeLinesViewModel @this;
        public CodeSearch searchDescriptor;
        public Dictionary<string, NodePathStepViewModel> cache;
        public Dictionary<string, Tuple<ObservableTreeNode, UsageGroupViewModel>> objectNodes;
        public Dictionary<string, ObservableTreeNode> declNodes;
        public List<ObjectReference> objectOrder;
        public WorkspaceSymbolIndex symIndex;
        public Dispatcher dispatcher;

        /// <summary>
        /// Adapts runSearch to a callback that takes an OperationViewModel.
        /// </summary>
        internal FSharpAsync<Unit> Invoke(OperationViewModel delegateArg0)
        {
            return FindCodeLines.runSearch(this.@this, searchDescriptor, cache, objectNodes, declNodes, objectOrder, symIndex, dispatcher, delegateArg0);
        }
    }

    [Serializable]
    internal sealed partial class CanSearch : FSharpFunc<object, bool>
    {
        public FindCodeLinesViewModel @this;

        /// <summary>
        /// Search is enabled exactly when CanSubmitSearch says so.
        /// </summary>
        public override bool Invoke(object d)
        {
            return this.@this.CanSubmitSearch;
        }
    }

    [Serializable]
    internal sealed partial class DoSearch : FSharpFunc<object, Unit>
    {
        public FindCodeLinesViewModel @this;

        public override Unit Invoke(object e)
        {
            this.@this.Search();
            return null;
        }
    }

    [Serializable]
    internal sealed partial class CanCancel : FSharpFunc<object, bool>
    {
        public FindCodeLinesViewModel @this;

        /// <summary>
        /// Cancel is enabled only while a search runs and no cancel is already pending.
        /// </summary>
        public override bool Invoke(object d)
        {
            if (this.@this.searching)
            {
                return !this.@this.cancelling;
            }

            return false;
        }
    }

    [Serializable]
    internal sealed partial class DoCancel : FSharpFunc<object, Unit>
    {
        public FindCodeLinesViewModel @this;

        public override Unit Invoke(object e)
        {
            this.@this.CancelSearch();
            return null;
        }
    }

    [Serializable]
    internal sealed class AlwaysTrue : FSharpFunc<object, bool>
    {
        [DebuggerNonUserCode]
        internal AlwaysTrue()
        {
        }

        public override bool Invoke(object _arg1)
        {
            return true;
        }

        internal static readonly AlwaysTrue Instance = new();
    }

    [Serializable]
    internal sealed partial class SelectScope : FSharpFunc<object, Unit>
    {
        public FindCodeLinesViewModel @this;

        /// <summary>
        /// Parameters that aren't a SearchScopeEnum are ignored. Assigning the SearchScope
        /// property, not the field, lets its setter run.
        /// </summary>
        public override Unit Invoke(object parameter)
        {
            if (parameter is SearchScopeEnum)
            {
                SearchScopeEnum a = (SearchScopeEnum)parameter;
                this.@this.SearchScope = a;
                return null;
            }
            return null;
        }
    }

    [Serializable]
    internal sealed class AlwaysEnabled : FSharpFunc<object, bool>
    {
        [DebuggerNonUserCode]
        internal AlwaysEnabled()
        {
        }

        public override bool Invoke(object _arg2)
        {
            return true;
        }

        internal static readonly AlwaysEnabled Instance = new();
    }

    [Serializable]
    internal sealed partial class ApplyExpansion : FSharpFunc<object, Unit>
    {
        public FindCodeLinesViewModel @this;

        /// <summary>
        /// Non-ExpansionCommand parameters are ignored; otherwise the command is applied to the
        /// whole result forest.
        /// </summary>
        public override Unit Invoke(object parameter)
        {
            if (parameter is ExpansionCommand)
            {
                ExpansionCommand a = (ExpansionCommand)parameter;
                this.@this.forest.SetExpansion(a, null);
                return null;
            }
            return null;
        }
    }

    [Serializable]
    internal sealed partial class AnyResults : FSharpFunc<object, bool>
    {
        public FindCodeLinesViewModel @this;

        /// <summary>
        /// True once at least one usage has been added.
        /// </summary>
        public override bool Invoke(object d)
        {
            return @this.results.Count > 0;
        }
    }

    [Serializable]
    internal sealed partial class ResultsAction : FSharpFunc<object, Unit>
    {
        public FindCodeLinesViewModel @this;
    }

    [Serializable]
    internal sealed class ChipOrder : FSharpFunc<ObjectTypeChipViewModel, int>
    {
        [DebuggerNonUserCode]
        internal ChipOrder()
        {
        }

        /// <summary>
        /// Sort key for chips: their type sort order.
        /// </summary>
        public override int Invoke(ObjectTypeChipViewModel _arg1)
        {
            return _arg1.TypeSortOrder;
        }

        internal static readonly ChipOrder Instance = new();
    }

    [Serializable]
    internal sealed class ChipUnchecked : FSharpFunc<ObjectTypeChipViewModel, bool>
    {
        [DebuggerNonUserCode]
        internal ChipUnchecked()
        {
        }

        /// <summary>
        /// Selects chips that are switched off.
        /// </summary>
        public override bool Invoke(ObjectTypeChipViewModel c)
        {
            return !c.IsChecked;
        }

        internal static readonly ChipUnchecked Instance = new();
    }

    [Serializable]
    internal sealed class ChipOfType : FSharpFunc<ObjectTypeChipViewModel, bool>
    {
        public ObjectReference oref;

        [DebuggerNonUserCode]
        internal ChipOfType(ObjectReference oref)
        {
            this.oref = oref;
        }

        /// <summary>
        /// Selects the chip whose type sort order equals the object's.
        /// </summary>
        public override bool Invoke(ObjectTypeChipViewModel c)
        {
            return c.TypeSortOrder == (this.oref.TypeSortOrder);
        }
    }

    [Serializable]
    internal sealed partial class ApplyTypeFilter : FSharpFunc<Unit, Unit>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FindCodeLinesViewModel @this;

        /// <summary>
        /// Re-applies the type filter from the current chip states.
        /// </summary>
        public override Unit Invoke(Unit a)
        {
            this.@this.applyTypeFilter();
            return null;
        }
    }

    [Serializable]
    internal sealed class ChipAfterType : FSharpFunc<ObjectTypeChipViewModel, bool>
    {
        public ObjectReference oref;

        [DebuggerNonUserCode]
        internal ChipAfterType(ObjectReference oref)
        {
            this.oref = oref;
        }

        /// <summary>
        /// Selects chips whose type sort order is strictly greater than the object's, so an equal
        /// order does not count.
        /// </summary>
        public override bool Invoke(ObjectTypeChipViewModel c)
        {
            return c.TypeSortOrder > (this.oref.TypeSortOrder);
        }
    }

    [Serializable]
    internal sealed class LineIndexOf : FSharpFunc<int, int>
    {
        public string source;

        [DebuggerNonUserCode]
        internal LineIndexOf(string source)
        {
            this.source = source;
        }

        /// <summary>
        /// Fixes the source text so lineIndexAt can be applied to positions one at a time.
        /// </summary>
        public override int Invoke(int pos)
        {
            return FindCodeLines.lineIndexAt(source, pos);
        }
    }

    [Serializable]
    internal sealed class Smaller : OptimizedClosures.FSharpFunc<int, int, int>
    {
        [DebuggerNonUserCode]
        internal Smaller()
        {
        }

        /// <summary>
        /// Returns the smaller of two ints; on a tie, e2 is returned, which has the same value.
        /// </summary>
        public override int Invoke(int e1, int e2)
        {
            if (e1 < e2)
            {
                return e1;
            }

            return e2;
        }

        internal static readonly Smaller Instance = new();
    }
}
