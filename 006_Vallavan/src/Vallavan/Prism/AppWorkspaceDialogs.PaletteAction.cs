/*
 * Supplies the command-palette action cases and the callback objects behind an asynchronous Find
 * Usages run. AwaitUsages awaits the search's completion task and binds the result to
 * ShowUsagesAfterCompletion through BindCompletion. That step marshals ShowUsages onto the UI
 * dispatcher, which either shows a "No usages found" toast or hands all results to dpi.
 * DispatcherProgress queues ApplyProgress onto the same dispatcher so progress reports update the
 * operation view model on its own thread. TryWithErrorHandler wraps a workflow so that any
 * exception it raises is routed through HandleError to dpj.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using static Vallavan.Syntax.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using OperationViewModel = Vallavan.Prism.Mvvm.ViewModels.Operation.OperationViewModel;
using Vallavan.Syntax.PrismPath;

namespace Vallavan.Prism;

public static partial class AppWorkspaceDialogs
{
    internal abstract partial class PaletteAction
    {
        /// <summary>
        /// True only for the FindUsages case; GoToLine and CopyPath both yield false.
        /// </summary>
        internal bool IsFindUsages => this is FindUsages;

        /// <summary>
        /// Carries the target line as given; no range or sign check is made here.
        /// </summary>
        internal sealed class GoToLine : PaletteAction
        {
            internal readonly int _line;

            internal GoToLine(int _line)
            {
                this._line = _line;
            }

            internal int line => _line;
        }

        internal sealed class CopyPath : PaletteAction
        {
            internal readonly PrismPath _path;

            internal CopyPath(PrismPath _path)
            {
                this._path = _path;
            }

            internal PrismPath path => _path;
        }

        internal sealed class FindUsages : PaletteAction
        {
            internal readonly DeclarationReferenceSearch _search;

            internal FindUsages(DeclarationReferenceSearch _search)
            {
                this._search = _search;
            }

            internal DeclarationReferenceSearch search => _search;
        }

        /// <summary>
        /// Each proxy exposes its case's payload through a public property that reads the wrapped
        /// object's internal field directly, so it always reflects that object.
        /// </summary>
        internal sealed class GoToLineProxy
        {
            internal PaletteAction.GoToLine _obj;

            public GoToLineProxy(PaletteAction.GoToLine obj)
            {
                _obj = obj;
            }

            public int line => _obj._line;
        }

        internal sealed class CopyPathProxy
        {
            internal PaletteAction.CopyPath _obj;

            public CopyPathProxy(PaletteAction.CopyPath obj)
            {
                _obj = obj;
            }

            public PrismPath path => _obj._path;
        }

        internal sealed class FindUsagesProxy
        {
            internal PaletteAction.FindUsages _obj;

            public FindUsagesProxy(PaletteAction.FindUsages obj)
            {
                _obj = obj;
            }

            public DeclarationReferenceSearch search => _obj._search;
        }
    }

    /// <summary>
    /// Copies the reported title and progress onto the operation view model. It is run through the
    /// dispatcher so the view model is only touched on the dispatcher's thread.
    /// </summary>
    internal sealed class ApplyProgress
    {
        public OperationViewModel op;

        public ProgressInfo info;

        public ApplyProgress(
            OperationViewModel op,
            ProgressInfo info)
        {
            this.op = op;
            this.info = info;
        }

        internal void Invoke()
        {
            op.DetailTitle = info.Title;
            op.Progress = info.Progress;
        }
    }

    /// <summary>
    /// Report does not wait: BeginInvoke queues the update and returns at once. Each report gets
    /// its own ApplyProgress holding its own info, so a later report cannot overwrite an earlier
    /// one that is still queued. Both public fields must be set before the first Report, because a
    /// null dispatcher throws NullReferenceException.
    /// </summary>
    internal sealed class DispatcherProgress : IProgress<ProgressInfo>
    {
        public System.Windows.Threading.Dispatcher dispatcher;

        public OperationViewModel op;

        void IProgress<ProgressInfo>.Report(ProgressInfo info)
            => dispatcher.BeginInvoke(
                (Action)new ApplyProgress(op, info).Invoke);
    }

    /// <summary>
    /// Bundles the context and object reference so that navigation can be passed around as a
    /// parameterless Invoke.
    /// </summary>
    internal sealed class NavigateToObject
    {
        public AppWorkspaceDialogContext ctx;

        public ObjectReference oref;

        public NavigateToObject(
            AppWorkspaceDialogContext ctx,
            ObjectReference oref)
        {
            this.ctx = ctx;
            this.oref = oref;
        }

        internal void Invoke()
        {
            // The reference is wrapped as an external object link before it reaches the navigator;
            // null is passed as the second argument.
            ctx.workspace.Navigator.GoTo(Semantics.Link.NewExternalObjectLink(oref), null);
        }
    }

    /// <summary>
    /// A stateless function, so one shared Instance serves every call. The cast throws
    /// InvalidCastException if a group's symbol index is not a
    /// ContextWorkspaceSymbolIndex&lt;Unit&gt;.
    /// </summary>
    internal sealed class FormatUsageGroup : FSharpFunc<UsageGroupViewModel, string>
    {
        internal static readonly FormatUsageGroup Instance = new FormatUsageGroup();

        public override string Invoke(UsageGroupViewModel g)
            => ((Vallavan.Index.ContextWorkspaceSymbolIndex<Unit>)g.context.SymbolIndex).Format(g.usageObject);
    }

    /// <summary>
    /// Projects a usage onto the group it belongs to, for F# code that takes a function value.
    /// </summary>
    internal sealed class GetUsageGroup : FSharpFunc<UsageViewModel, UsageGroupViewModel>
    {
        internal static readonly GetUsageGroup Instance = new GetUsageGroup();

        public override UsageGroupViewModel Invoke(UsageViewModel vm) => vm.UsageGroup;
    }

    internal sealed class GetDeclarationName : FSharpFunc<DeclarationReference, string>
    {
        internal static readonly GetDeclarationName Instance = new GetDeclarationName();

        /// <summary>
        /// The name text comes from passing the declaration's Identifier through that helper;
        /// nothing else on the reference is read.
        /// </summary>
        public override string Invoke(DeclarationReference d) => SyntaxExtensions.__n9d3aebed79002da700a06ee0(d.Identifier);
    }

    /// <summary>
    /// Holds everything the usages dialog needs, so it can run later on the dispatcher thread from
    /// a parameterless Invoke.
    /// </summary>
    internal sealed class ShowUsages
    {
        public AppWorkspaceDialogContext ctx;

        public DeclarationReferenceSearch declRefSearch;

        public DeclarationReference declRef;

        public ObjectReference targetOref;

        public bool isFieldSearch;

        public bool isRecordSystemFunctionSearch;

        public List<UsageViewModel> usagesList;

        public FindUsagesDataflow dataflow;

        public ShowUsages(
            AppWorkspaceDialogContext ctx,
            DeclarationReferenceSearch declRefSearch,
            DeclarationReference declRef,
            ObjectReference targetOref,
            bool isFieldSearch,
            bool isRecordSystemFunctionSearch,
            List<UsageViewModel> usagesList,
            FindUsagesDataflow dataflow)
        {
            this.ctx = ctx;
            this.declRefSearch = declRefSearch;
            this.declRef = declRef;
            this.targetOref = targetOref;
            this.isFieldSearch = isFieldSearch;
            this.isRecordSystemFunctionSearch = isRecordSystemFunctionSearch;
            this.usagesList = usagesList;
            this.dataflow = dataflow;
        }

        internal void Invoke()
        {
            // Get all usages from the dataflow result
            IReadOnlyList<Tuple<Semantics.Link, string>> usages = dataflow.Usages;

            // When there are zero results the user only sees an informational toast and no dialog
            // is opened, which is why the method returns here.
            if (usages.Count == 0)
            {
                ctx.workspace.Application.Toast("Find Usages", "No usages found", MessageBoxImage.Information);
                return;
            }

            // Open the dialog for all usages
            dpi(ctx, declRefSearch, declRef, targetOref, isFieldSearch, isRecordSystemFunctionSearch, usagesList, usages, null);
        }
    }

    /// <summary>
    /// Continuation that runs after the search completes. dispatcher.Invoke is synchronous, so this
    /// async step does not finish until ShowUsages.Invoke has returned on the UI thread.
    /// </summary>
    internal sealed class ShowUsagesAfterCompletion : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public AppWorkspaceDialogContext ctx;

        public DeclarationReferenceSearch declRefSearch;

        public DeclarationReference declRef;

        public ObjectReference targetOref;

        public bool isFieldSearch;

        public bool isRecordSystemFunctionSearch;

        public List<UsageViewModel> usagesList;

        public System.Windows.Threading.Dispatcher dispatcher;

        public FindUsagesDataflow dataflow;

        internal ShowUsagesAfterCompletion(
            AppWorkspaceDialogContext ctx,
            DeclarationReferenceSearch declRefSearch,
            DeclarationReference declRef,
            ObjectReference targetOref,
            bool isFieldSearch,
            bool isRecordSystemFunctionSearch,
            List<UsageViewModel> usagesList,
            System.Windows.Threading.Dispatcher dispatcher,
            FindUsagesDataflow dataflow)
        {
            this.ctx = ctx;
            this.declRefSearch = declRefSearch;
            this.declRef = declRef;
            this.targetOref = targetOref;
            this.isFieldSearch = isFieldSearch;
            this.isRecordSystemFunctionSearch = isRecordSystemFunctionSearch;
            this.usagesList = usagesList;
            this.dispatcher = dispatcher;
            this.dataflow = dataflow;
        }

        public override FSharpAsync<Unit> Invoke(Unit _arg2)
        {
            // Results available - show dialog
            dispatcher.Invoke((Action)new ShowUsages(ctx, declRefSearch, declRef, targetOref, isFieldSearch, isRecordSystemFunctionSearch, usagesList, dataflow).Invoke);

            // Zero yields an already-completed Async<unit>, so the bound workflow ends right after
            // the UI call.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    /// <summary>
    /// Bind runs computation within the caller's activation (same cancellation token and
    /// continuations), then passes its unit result to binder. This matches `let! () = computation`
    /// followed by the binder's workflow.
    /// </summary>
    internal sealed class BindCompletion : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public FSharpAsync<Unit> computation;

        public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

        internal BindCompletion(
            FSharpAsync<Unit> computation,
            FSharpFunc<Unit, FSharpAsync<Unit>> binder)
        {
            this.computation = computation;
            this.binder = binder;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            => AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
    }

    /// <summary>
    /// Body of the Find Usages workflow. All search state is captured in fields so that awaiting
    /// the search and later showing the dialog can share it.
    /// </summary>
    internal sealed class AwaitUsages : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public AppWorkspaceDialogContext ctx;

        public DeclarationReferenceSearch declRefSearch;

        public DeclarationReference declRef;

        public ObjectReference targetOref;

        public bool isFieldSearch;

        public bool isRecordSystemFunctionSearch;

        public List<UsageViewModel> usagesList;

        public System.Windows.Threading.Dispatcher dispatcher;

        public FindUsagesDataflow dataflow;

        internal AwaitUsages(
            AppWorkspaceDialogContext ctx,
            DeclarationReferenceSearch declRefSearch,
            DeclarationReference declRef,
            ObjectReference targetOref,
            bool isFieldSearch,
            bool isRecordSystemFunctionSearch,
            List<UsageViewModel> usagesList,
            System.Windows.Threading.Dispatcher dispatcher,
            FindUsagesDataflow dataflow)
        {
            this.ctx = ctx;
            this.declRefSearch = declRefSearch;
            this.declRef = declRef;
            this.targetOref = targetOref;
            this.isFieldSearch = isFieldSearch;
            this.isRecordSystemFunctionSearch = isRecordSystemFunctionSearch;
            this.usagesList = usagesList;
            this.dispatcher = dispatcher;
            this.dataflow = dataflow;
        }

        public override FSharpAsync<Unit> Invoke(Unit unitVar)
        {
            Task<Unit> completion = dataflow.completion.Value;
            // The task is cast to non-generic Task and awaited through AwaitTask, so its Unit
            // result is dropped. A faulted or cancelled task surfaces as an exception inside the
            // workflow.
            FSharpAsync<Unit> arg = FSharpAsync.AwaitTask((Task)dataflow.completion.Value);
            // The continuation gets the same dispatcher and dataflow, so it reads dataflow.Usages
            // only after the awaited task has finished.
            FSharpFunc<Unit, FSharpAsync<Unit>> binder = new ShowUsagesAfterCompletion(ctx, declRefSearch, declRef, targetOref, isFieldSearch, isRecordSystemFunctionSearch, usagesList, dispatcher, dataflow);
            // MakeAsync defers all of this until the returned async is started; building it
            // neither awaits nor shows anything.
            return AsyncPrimitives.MakeAsync<Unit>(new BindCompletion(arg, binder));
        }
    }

    /// <summary>
    /// Wraps op.Cancel in a parameterless Invoke so cancellation can be passed as a plain Action.
    /// </summary>
    internal sealed class CancelOperation
    {
        public OperationViewModel op;

        public CancelOperation(OperationViewModel op)
        {
            this.op = op;
        }

        internal void Invoke()
        {
            op.Cancel();
        }
    }

    /// <summary>
    /// Always returns Some, so TryWith treats every exception as handled and runs the async
    /// workflow built by dpj instead of rethrowing.
    /// </summary>
    internal sealed class HandleError : FSharpFunc<Exception, FSharpOption<FSharpAsync<Unit>>>
    {
        public AppWorkspaceDialogContext ctx;

        public System.Windows.Threading.Dispatcher dispatcher;

        public OperationViewModel op;

        internal HandleError(
            AppWorkspaceDialogContext ctx,
            System.Windows.Threading.Dispatcher dispatcher,
            OperationViewModel op)
        {
            this.ctx = ctx;
            this.dispatcher = dispatcher;
            this.op = op;
        }

        public override FSharpOption<FSharpAsync<Unit>> Invoke(Exception x)
            => FSharpOption<FSharpAsync<Unit>>.Some(dpj(ctx, dispatcher, op, x));
    }

    /// <summary>
    /// Runs computation under TryWith, so exceptions raised inside the workflow are routed to a
    /// fresh HandleError built from the same context, dispatcher and operation.
    /// </summary>
    internal sealed class TryWithErrorHandler : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
        public AppWorkspaceDialogContext ctx;

        public System.Windows.Threading.Dispatcher dispatcher;

        public OperationViewModel op;

        public FSharpAsync<Unit> computation;

        internal TryWithErrorHandler(
            AppWorkspaceDialogContext ctx,
            System.Windows.Threading.Dispatcher dispatcher,
            OperationViewModel op,
            FSharpAsync<Unit> computation)
        {
            this.ctx = ctx;
            this.dispatcher = dispatcher;
            this.op = op;
            this.computation = computation;
        }

        public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            => AsyncPrimitives.TryWith<Unit>(ctxt, computation, new HandleError(ctx, dispatcher, op));
    }
}
