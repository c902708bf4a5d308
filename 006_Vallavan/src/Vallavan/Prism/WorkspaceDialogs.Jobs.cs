/*
 * Builds the workspace dialogs' jobs and window event wiring as F# function objects that keep
 * their arguments in readonly fields. The report jobs share one pattern: ReportJob.Invoke runs the
 * subclass's Write and, once that completes, shows the written file in the file explorer, while
 * ReportJob.Progress turns the report's progress into the operation's title, detail and progress.
 * Other jobs save one object's syntax tree, dump every object, or start the usage and flow
 * searches. The event classes come in groups of add, remove and delegate factory for a window's
 * Closed and GotKeyboardFocus events and a list view's SelectionChanged, each with a handler that
 * reacts.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Prism.Developer;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Reporting;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.ViewModel.TableRelationsGraph;
using Vallavan.Semantics;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Xform;

/// <summary>
/// The payload of a usage search's telemetry event: how many built-in functions were searched, the
/// syntax type of the declaration searched for, and whether the search came from an AL page.
/// </summary>
[Serializable]
public sealed class UsagesTelemetryPayload<TCount, TSyntaxTypes, TFromAlPage>
{
    /// <summary>
    /// Stores the three values once; the type parameters let each caller choose how the count, the
    /// syntax types and the page flag are represented.
    /// </summary>
    public UsagesTelemetryPayload(TCount builtInFunctionCount, TSyntaxTypes syntaxTypes, TFromAlPage fromAlPage)
    {
        this.BuiltInFunctionCount = builtInFunctionCount;
        this.SyntaxTypes = syntaxTypes;
        this.FromAlPage = fromAlPage;
    }

    /// <summary>
    /// The properties are get-only, so a payload does not change after construction.
    /// </summary>
    public TCount BuiltInFunctionCount { get; }

    public TSyntaxTypes SyntaxTypes { get; }

    public TFromAlPage FromAlPage { get; }
}

namespace Vallavan.Prism
{
    // The jobs and event handlers WorkspaceDialogs.SaveAndShowDialogs.cs hands to the operations list and to its
    // windows' events.
    public static partial class WorkspaceDialogs
    {
        /// <summary>Writes a report to the file, then shows the file in the file explorer.</summary>
        internal abstract class ReportJob : FSharpFunc<OperationViewModel, FSharpAsync<Unit>>
        {
            internal readonly WorkspaceDialogContext ctx;
            internal readonly FileInfo file;

            internal ReportJob(WorkspaceDialogContext ctx, FileInfo file)
            {
                this.ctx = ctx;
                this.file = file;
            }

            /// <summary>
            /// Supplies the report's computation. Invoke binds on it, so the file is not shown
            /// until the computation completes.
            /// </summary>
            internal abstract FSharpAsync<Unit> Write(OperationViewModel operation);

            public override FSharpAsync<Unit> Invoke(OperationViewModel operation)
            {
                var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
                // The reveal sits in Bind's continuation, so it runs only when Write finishes
                // normally; an exception or a cancellation in Write skips it and goes to the
                // caller instead.
                return builder.Bind(this.Write(operation), FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
                {
                    Shell.revealInFileExplorer(this.file.FullName);
                    return builder.Zero();
                }));
            }

            /// <summary>The report's steps shown on the operation, under the title.</summary>
            internal static IProgress<ProgressInfo> Progress(OperationViewModel operation, string title) =>
                UIThread.Progress<ProgressInfo>(FuncConvert.FromAction<ProgressInfo>(info =>
                {
                    // Example: with the title "Saving unreferenced objects (CSV)" and a step
                    // titled "Objects", Title becomes "Saving unreferenced objects (CSV): Objects"
                    // while DetailTitle is just "Objects", and the report's own progress value
                    // replaces the operation's.
                    operation.Title = title + ": " + info.Title;
                    operation.DetailTitle = info.Title;
                    operation.Progress = info.Progress;
                }));
        }

        /// <summary>The declaration usages report; the operation cannot be suspended, so the report waits for nothing.</summary>
        internal sealed class SaveUsagesCsvJob : ReportJob
        {
            internal SaveUsagesCsvJob(WorkspaceDialogContext ctx, FileInfo file) : base(ctx, file) { }

            /// <summary>
            /// The empty async Zero() fills the report's wait parameter, and the operation goes in
            /// as Some so that the report can update it; NewCsv selects both the output format and
            /// the path.
            /// </summary>
            internal override FSharpAsync<Unit> Write(OperationViewModel operation) =>
                Reports.saveDeclarationUsagesAsync(this.ctx.Workspace, Reports.ReportOutput.NewCsv(this.file.FullName), ExtraTopLevelOperators.DefaultAsyncBuilder.Zero(), FSharpOption<OperationViewModel>.Some(operation));
        }

        /// <summary>
        /// Makes the same report as SaveUsagesCsvJob, written through ReportOutput.NewXml instead
        /// of NewCsv.
        /// </summary>
        internal sealed class SaveUsagesXmlJob : ReportJob
        {
            internal SaveUsagesXmlJob(WorkspaceDialogContext ctx, FileInfo file) : base(ctx, file) { }

            internal override FSharpAsync<Unit> Write(OperationViewModel operation) =>
                Reports.saveDeclarationUsagesAsync(this.ctx.Workspace, Reports.ReportOutput.NewXml(this.file.FullName), ExtraTopLevelOperators.DefaultAsyncBuilder.Zero(), FSharpOption<OperationViewModel>.Some(operation));
        }

        /// <summary>The categorized object usages (the objects each object depends on, by kind), as CSV.</summary>
        internal sealed class SaveObjectDependenciesJob : ReportJob
        {
            internal SaveObjectDependenciesJob(WorkspaceDialogContext ctx, FileInfo file) : base(ctx, file) { }

            /// <summary>
            /// The report gets the file path, the workspace's symbol index and a Progress whose
            /// titles all start with the fixed text given here.
            /// </summary>
            internal override FSharpAsync<Unit> Write(OperationViewModel operation) =>
                CategorizedObjectUsagesReport.saveCsvFileAsync(new CategorizedObjectUsagesReport.Options(this.file.FullName, this.ctx.Workspace.Symbols, Progress(operation, "Saving categorized object usages (CSV)")));
        }

        internal sealed class SaveUnreferencedObjectsJob : ReportJob
        {
            internal SaveUnreferencedObjectsJob(WorkspaceDialogContext ctx, FileInfo file) : base(ctx, file) { }

            /// <summary>
            /// Follows the same shape as SaveObjectDependenciesJob, with the unreferenced objects
            /// report and a title of its own.
            /// </summary>
            internal override FSharpAsync<Unit> Write(OperationViewModel operation) =>
                UnreferencedObjectsReport.saveCsvFileAsync(new UnreferencedObjectsReport.Options(this.file.FullName, this.ctx.Workspace.Symbols, Progress(operation, "Saving unreferenced objects (CSV)")));
        }

        /// <summary>
        /// The OnPrem usages report (the calls the code graph finds of procedures scoped OnPrem), as
        /// CSV; it needs the active code graph, and writes nothing without one.
        /// </summary>
        internal sealed class SaveOnPremProcedureUsagesJob : FSharpFunc<OperationViewModel, FSharpAsync<Unit>>
        {
            internal readonly WorkspaceDialogContext ctx;
            internal readonly FileInfo file;

            internal SaveOnPremProcedureUsagesJob(WorkspaceDialogContext ctx, FileInfo file)
            {
                this.ctx = ctx;
                this.file = file;
            }

            public override FSharpAsync<Unit> Invoke(OperationViewModel operation)
            {
                var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
                // ActiveGraphService is an F# option, and None is null in .NET, so this tests for
                // a missing graph.
                var graphService = this.ctx.Workspace.ActiveGraphService;
                if (graphService == null)
                {
                    // Without a graph the job completes at once: no file is created, nothing is
                    // revealed and no notice is shown.
                    return builder.Zero();
                }
                // The file is opened through a factory, so File.Create, which creates or
                // overwrites it, runs only when the report calls it; the workspace logger travels
                // with the options.
                var options = new OnPremUsagesReport.Options(graphService.Value, this.ctx.Workspace.Symbols,
                    FuncConvert.FromFunc(() => (Stream)File.Create(this.file.FullName)), builder.Zero(),
                    ReportJob.Progress(operation, "Saving OnPrem usages (CSV)"), this.ctx.Logger);
                // As in ReportJob, the file is revealed only after saveCsvAsync completes
                // normally.
                return builder.Bind(OnPremUsagesReport.saveCsvAsync(options), FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
                {
                    Shell.revealInFileExplorer(this.file.FullName);
                    return builder.Zero();
                }));
            }
        }

        /// <summary>Saves the syntax tree of one object as XML; a failure becomes an error notice.</summary>
        internal sealed class SaveObjectAstJob : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal readonly WorkspaceDialogContext ctx;
            internal readonly FileInfo file;
            internal readonly int symbol;

            internal SaveObjectAstJob(WorkspaceDialogContext ctx, FileInfo file, int symbol)
            {
                this.ctx = ctx;
                this.file = file;
                this.symbol = symbol;
            }

            /// <summary>
            /// The save happens when Invoke is called, not when the returned async runs; the async
            /// itself does nothing.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit _)
            {
                try
                {
                    XmlXform.ToXml(this.ctx.Workspace.Symbols.Object(this.symbol).Object).Save(this.file);
                }
                catch (Exception ex)
                {
                    // An exception from the lookup, the conversion or the save becomes an error
                    // notification with its message as the detail; the nulls leave the remaining
                    // optional arguments as None, and the job still ends normally.
                    NotificationViewModelMapExtensions.NotifyError(this.ctx.Workspace.Notifications, "Save Object AST failed", FSharpOption<string>.Some(ex.Message), null, null, null, null, null);
                }
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Writes every object of the symbol index as XML, one file each, into the dump folder, then
        /// shows the folder.
        /// </summary>
        internal sealed class DumpSymbolIndexJob : FSharpFunc<OperationViewModel, FSharpAsync<Unit>>
        {
            internal readonly WorkspaceDialogContext ctx;
            internal readonly WorkspaceSymbolIndexDumpInfo dumpInfo;

            internal DumpSymbolIndexJob(WorkspaceDialogContext ctx, WorkspaceSymbolIndexDumpInfo dumpInfo)
            {
                this.ctx = ctx;
                this.dumpInfo = dumpInfo;
            }

            /// <summary>
            /// The whole dump runs synchronously inside Invoke, before the returned empty async
            /// starts. An exception stops the loop, leaves the files already written in place, and
            /// reaches Invoke's caller.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(OperationViewModel operation)
            {
                operation.GeneralTitle = "Dump symbol index";
                var symbols = this.ctx.Workspace.Symbols;
                // CreateDirectory also returns a folder that already exists, so running the dump
                // again writes into the same folder.
                var folder = Directory.CreateDirectory(this.dumpInfo.OutputDirectory);
                var invalid = Path.GetInvalidFileNameChars();
                int total = symbols.ObjectCount;
                foreach (var symbol in symbols.ObjectSymbols)
                {
                    var node = symbols.Object(symbol);
                    // Each character that Path.GetInvalidFileNameChars rejects becomes '_': a
                    // Table named "Sales/Lines" gives "Table Sales_Lines".
                    var name = new string((node.ObjectType + " " + node.Name).Select(c => invalid.Contains(c) ? '_' : c).ToArray());
                    // The symbol number, written in the invariant culture, comes first and keeps
                    // two objects of the same type and name in separate files, e.g. "18 Table
                    // Customer.xml".
                    XmlXform.ToXml(node.Object).Save(new FileInfo(Path.Combine(folder.FullName, symbol.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + name + ".xml")));
                    // Progress shows symbol + 1 out of the object count: symbol 4 of 10 objects
                    // shows 5 of 10.
                    operation.Progress = new ProgressIndex((uint)(symbol + 1), FSharpValueOption<uint>.NewValueSome((uint)total));
                }
                // The folder is revealed only after the loop has written every object.
                Shell.revealInFileExplorer(folder.FullName);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>Finds the declaration's usages and shows them (FindUsagesWizardAsync).</summary>
        internal sealed class ShowUsagesJob : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal readonly WorkspaceDialogContext ctx;
            internal readonly DeclarationReferenceSearchOptions declRefSearch;
            internal readonly FSharpOption<Window> ownerWindow;
            internal readonly DeclarationReference declReference;
            internal readonly TelemetryEventKind telemetryEventKind;

            internal ShowUsagesJob(WorkspaceDialogContext ctx, DeclarationReferenceSearchOptions declRefSearch, FSharpOption<Window> ownerWindow, DeclarationReference declReference, TelemetryEventKind telemetryEventKind)
            {
                this.ctx = ctx;
                this.declRefSearch = declRefSearch;
                this.ownerWindow = ownerWindow;
                this.declReference = declReference;
                this.telemetryEventKind = telemetryEventKind;
            }

            /// <summary>
            /// Each run gets a new CancellationTokenSource of its own; AwaitTask turns a faulted or
            /// cancelled task into an exception or a cancellation of this async.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit _) =>
                FSharpAsync.AwaitTask(FindUsagesWizardAsync(this.ctx, this.declRefSearch, this.ownerWindow, this.declReference, this.telemetryEventKind, new CancellationTokenSource()));
        }

        /// <summary>Finds the flows the options ask for and shows them (runDeclarationFlows).</summary>
        internal sealed class ShowFlowsJob : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal readonly WorkspaceDialogContext ctx;
            internal readonly FlowOptions options;
            internal readonly NotificationCollectionViewModel notifications;
            internal readonly CancellationTokenSource cancellation;

            internal ShowFlowsJob(WorkspaceDialogContext ctx, FlowOptions options, NotificationCollectionViewModel notifications, CancellationTokenSource cancellation)
            {
                this.ctx = ctx;
                this.options = options;
                this.notifications = notifications;
                this.cancellation = cancellation;
            }

            /// <summary>
            /// Hands the stored values to runDeclarationFlows, so each Invoke builds a new
            /// computation over the same cancellation source.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit _) => runDeclarationFlows(this.ctx, this.options, this.notifications, this.cancellation);
        }

        /// <summary>
        /// The procedural flow graph of a declaration, as an operation: the active code graph's
        /// search from the declaration (at most limit steps, 1000 without one), handed to
        /// HandleFlowResults, which shows the graph or says that there is no flow (AwaitProceduralSearchScope, RunProceduralSearchInScope). Telemetry as in
        /// performTelemetryFeatureOperation: the start, and a cancelled search's outcome.
        /// </summary>
        internal static FSharpFunc<T, FSharpAsync<Unit>> findProceduralGraph<T>(WorkspaceDialogContext ctx, FSharpOption<int> limit, Vallavan.License.FlowDirection direction, int declNodeId, TelemetryEventKind telemetryEventKind)
        {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            // The argument is ignored. Delay moves the start telemetry and the search into the run
            // of the async, so applying the function alone reports nothing, and each run reports
            // again.
            return FuncConvert.FromFunc<T, FSharpAsync<Unit>>(_ => builder.Delay(FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(__ =>
            {
                FeatureTelemetry.Trigger(telemetryEventKind, FSharpOption<Vallavan.Workspace.WorkspaceId>.Some(ctx.WorkspaceId), null, null);
                // The cancel outcome handler is made here for the same event kind and workspace
                // and is passed along with the search's arguments.
                return AsyncPrimitives.MakeAsync(new AwaitProceduralSearchScope(ctx, limit, direction, declNodeId, telemetryEventKind,
                    FeatureTelemetry.TriggerOutcomeOnCancel(telemetryEventKind, FSharpOption<Vallavan.Workspace.WorkspaceId>.Some(ctx.WorkspaceId))));
            })));
        }

        /// <summary>The main menu among a node's logical children (tryFindMainMenu for each child).</summary>
        internal sealed class MainMenuSearch : FSharpFunc<object, FSharpOption<Menu>>
        {
            internal static readonly MainMenuSearch Instance = new MainMenuSearch();

            /// <summary>
            /// The class is stateless and shared; each node goes straight to tryFindMainMenu.
            /// </summary>
            public override FSharpOption<Menu> Invoke(object node) => tryFindMainMenu(node);
        }

        /// <summary>Closes the window (the table relations view's close action).</summary>
        internal sealed class CloseWindow : FSharpFunc<Unit, Unit>
        {
            internal readonly Window window;

            internal CloseWindow(Window window) => this.window = window;

            public override Unit Invoke(Unit _)
            {
                this.window.Close();
                // F# unit is null in .NET, so returning null is the unit result; the other
                // handlers below do the same.
                return null;
            }
        }

        // The window's Closed event, as an F# event: add, remove, and the delegate made from a handler.
        internal sealed class WindowEventAdd : FSharpFunc<EventHandler, Unit>
        {
            internal readonly Window window;

            internal WindowEventAdd(Window window) => this.window = window;

            /// <summary>
            /// Subscribes the handler to Closed; WindowEventRemove removes the same delegate again.
            /// </summary>
            public override Unit Invoke(EventHandler handler)
            {
                this.window.Closed += handler;
                return null;
            }
        }

        internal sealed class WindowEventRemove : FSharpFunc<EventHandler, Unit>
        {
            internal readonly Window window;

            internal WindowEventRemove(Window window) => this.window = window;

            public override Unit Invoke(EventHandler handler)
            {
                this.window.Closed -= handler;
                return null;
            }
        }

        internal sealed class WindowEventHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            internal static readonly WindowEventHandler Instance = new WindowEventHandler();

            /// <summary>
            /// InvokeFast applies the curried F# handler to sender and args in one call, which lets
            /// the F# function serve as a .NET EventHandler.
            /// </summary>
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> handler) =>
                (sender, args) => FSharpFunc<object, EventArgs>.InvokeFast(handler, sender, args);
        }

        /// <summary>When the window closes, every subscription made for it goes.</summary>
        internal sealed class OnWindowEvent : FSharpFunc<EventArgs, Unit>
        {
            internal readonly CompositeDisposable disposables;

            internal OnWindowEvent(CompositeDisposable disposables) => this.disposables = disposables;

            public override Unit Invoke(EventArgs _)
            {
                // Disposing the CompositeDisposable disposes every item it holds, and any item
                // added to it later is disposed at once.
                this.disposables.Dispose();
                return null;
            }
        }

        // The window's GotKeyboardFocus event.
        internal sealed class FocusEventAdd : FSharpFunc<KeyboardFocusChangedEventHandler, Unit>
        {
            internal readonly Window window;

            internal FocusEventAdd(Window window) => this.window = window;

            public override Unit Invoke(KeyboardFocusChangedEventHandler handler)
            {
                // Subscribes to GotKeyboardFocus; FocusEventRemove takes the same delegate off
                // again.
                this.window.GotKeyboardFocus += handler;
                return null;
            }
        }

        internal sealed class FocusEventRemove : FSharpFunc<KeyboardFocusChangedEventHandler, Unit>
        {
            internal readonly Window window;

            internal FocusEventRemove(Window window) => this.window = window;

            public override Unit Invoke(KeyboardFocusChangedEventHandler handler)
            {
                this.window.GotKeyboardFocus -= handler;
                return null;
            }
        }

        internal sealed class FocusEventHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<KeyboardFocusChangedEventArgs, Unit>>, KeyboardFocusChangedEventHandler>
        {
            internal static readonly FocusEventHandler Instance = new FocusEventHandler();

            /// <summary>
            /// Wraps the handler in the same way as WindowEventHandler, for the focus event's
            /// delegate type.
            /// </summary>
            public override KeyboardFocusChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<KeyboardFocusChangedEventArgs, Unit>> handler) =>
                (sender, args) => FSharpFunc<object, KeyboardFocusChangedEventArgs>.InvokeFast(handler, sender, args);
        }

        /// <summary>Brings the window to the front when it gets the keyboard focus.</summary>
        internal sealed class OnFocusChanged : FSharpFunc<KeyboardFocusChangedEventArgs, Unit>
        {
            internal readonly Window window;

            internal OnFocusChanged(Window window) => this.window = window;

            public override Unit Invoke(KeyboardFocusChangedEventArgs _)
            {
                // Activate brings the window to the front and makes it the active window.
                this.window.Activate();
                return null;
            }
        }

        // A list view's SelectionChanged event.
        internal sealed class IncludedSelectionAdd : FSharpFunc<SelectionChangedEventHandler, Unit>
        {
            internal readonly ListView listView;

            internal IncludedSelectionAdd(ListView listView) => this.listView = listView;

            public override Unit Invoke(SelectionChangedEventHandler handler)
            {
                // Subscribes to the included objects list view's SelectionChanged;
                // IncludedSelectionRemove unsubscribes the same delegate.
                this.listView.SelectionChanged += handler;
                return null;
            }
        }

        internal sealed class IncludedSelectionRemove : FSharpFunc<SelectionChangedEventHandler, Unit>
        {
            internal readonly ListView listView;

            internal IncludedSelectionRemove(ListView listView) => this.listView = listView;

            public override Unit Invoke(SelectionChangedEventHandler handler)
            {
                this.listView.SelectionChanged -= handler;
                return null;
            }
        }

        internal sealed class IncludedSelectionHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<SelectionChangedEventArgs, Unit>>, SelectionChangedEventHandler>
        {
            internal static readonly IncludedSelectionHandler Instance = new IncludedSelectionHandler();

            /// <summary>
            /// Wraps the curried handler as a SelectionChangedEventHandler, in the same way as the
            /// window handlers.
            /// </summary>
            public override SelectionChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<SelectionChangedEventArgs, Unit>> handler) =>
                (sender, args) => FSharpFunc<object, SelectionChangedEventArgs>.InvokeFast(handler, sender, args);
        }

        /// <summary>Hands the included objects list's selection changes to the view model.</summary>
        internal sealed class OnIncludedSelectionChanged : FSharpFunc<SelectionChangedEventArgs, Unit>
        {
            internal readonly ExploreTableRelationsViewModel viewModel;

            internal OnIncludedSelectionChanged(ExploreTableRelationsViewModel viewModel) => this.viewModel = viewModel;

            public override Unit Invoke(SelectionChangedEventArgs e)
            {
                // The event args go to the view model unchanged; the sender is not passed on.
                this.viewModel.OnIncludedObjectsSelectionChanged(e);
                return null;
            }
        }

        internal sealed class ExcludedSelectionAdd : FSharpFunc<SelectionChangedEventHandler, Unit>
        {
            internal readonly ListView listView;

            internal ExcludedSelectionAdd(ListView listView) => this.listView = listView;

            public override Unit Invoke(SelectionChangedEventHandler handler)
            {
                // Subscribes to the excluded objects list view, the counterpart of
                // IncludedSelectionAdd.
                this.listView.SelectionChanged += handler;
                return null;
            }
        }

        internal sealed class ExcludedSelectionRemove : FSharpFunc<SelectionChangedEventHandler, Unit>
        {
            internal readonly ListView listView;

            internal ExcludedSelectionRemove(ListView listView) => this.listView = listView;

            public override Unit Invoke(SelectionChangedEventHandler handler)
            {
                this.listView.SelectionChanged -= handler;
                return null;
            }
        }

        internal sealed class ExcludedSelectionHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<SelectionChangedEventArgs, Unit>>, SelectionChangedEventHandler>
        {
            internal static readonly ExcludedSelectionHandler Instance = new ExcludedSelectionHandler();

            public override SelectionChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<SelectionChangedEventArgs, Unit>> handler) =>
                (sender, args) => FSharpFunc<object, SelectionChangedEventArgs>.InvokeFast(handler, sender, args);
        }

        /// <summary>Hands the excluded objects list's selection changes to the view model.</summary>
        internal sealed class OnExcludedSelectionChanged : FSharpFunc<SelectionChangedEventArgs, Unit>
        {
            internal readonly ExploreTableRelationsViewModel viewModel;

            internal OnExcludedSelectionChanged(ExploreTableRelationsViewModel viewModel) => this.viewModel = viewModel;

            public override Unit Invoke(SelectionChangedEventArgs e)
            {
                // The event args go unchanged to the view model's handler for the excluded list.
                this.viewModel.OnExcludedObjectsSelectionChanged(e);
                return null;
            }
        }
    }
}
