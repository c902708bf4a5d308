using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Drawing;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Services.WorkspaceQuery;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Vallavan.Prism.Mvvm.Interfaces;

namespace Vallavan.Prism
{
    public static partial class AppWorkspaceDialogs
    {
        internal const double ShortcutColumn = 150.0;

        internal const double ValueColumn = 230.0;

        public static void usagesWindow(AppWorkspaceDialogContext ctx, DeclarationReferenceSearch declRefSearch)
        {
            bool? refreshDataSource = null;

            // Only the first reference in the search drives the window. A search with no
            // references throws here.
            var declRef = declRefSearch.DeclarationReferences.First();

            ObjectReference declRefObj;
            // The object reference comes from the reference's own case. Only when it is neither an
            // object nor an external reference is the search's declaration object used, and with
            // neither available this is an error.
            if (declRef is DeclarationReference.ObjectReference objectCase)
                declRefObj = objectCase.Item;
            else if (declRef is DeclarationReference.ExternalReference externalCase)
                declRefObj = externalCase.Item1;
            else if (declRefSearch.DeclarationObject != null)
                declRefObj = declRefSearch.DeclarationObject.Value;
            else
                throw new Exception($"Unexpected discriminator: {declRef}");

            var itself = declRef.Localize.IsItself;
            // Local references count only when the referenced object is a table.
            var locals = declRef.Localize.IsLocalReferences && declRefObj.IsTable;

            var wsIndex = ctx.Session.Workspace;

            // Collected by the operation and handed the owner's dispatcher, so rows produced on
            // the background operation can reach the UI thread.
            var rows = new List<UsageViewModel>();
            var dispch = ctx.OwnerWindow.Dispatcher;

            var operation = ctx.Session.Application.Operations.StartAndMonitor(
                op => usagesCommand(ctx, declRefSearch, declRef, declRefObj, itself, locals, wsIndex, rows, dispch, op),
                null,
                null,
                refreshDataSource);
        }

        public static void systemFunctionSearchWindow(AppWorkspaceDialogContext ctx, ObjectReference target)
        {
            var calledWnd = ctx.WindowFactory.GetWindow(WindowKind.NavigationWindow, null);

            calledWnd.Owner = ctx.OwnerWindow;

            var nameOption = ctx.Session.SymbolIndex.SearchObjectName(target);
            string targetObjectName = nameOption != null ? nameOption.Value : null;

            var result = new ObjectReferenceViewModel(ctx.Session, target, targetObjectName);

            var dataCtx = new SystemFunctionSearchViewModel(ctx.Session, result);
            calledWnd.DataContext = dataCtx;

            ctx.Session.WindowManager.Manage(WeakWindowRef.NewGeneric(new WeakReference<Window>(calledWnd)));

            ctx.WindowFactory.NavigateWindowToPage(calledWnd, PageID.SSV, FSharpOption<object>.Some(dataCtx));

            calledWnd.Show();
        }

        /// <summary>
        /// Returns the chosen table, or null (no value) when the dialog is cancelled or closed. The
        /// excluded table is left out of the list, for example so a table cannot be related to
        /// itself.
        /// </summary>
        public static FSharpOption<ObjectReference> openTablePicker(AppWorkspaceDialogContext ctx, string windowTitle, ObjectReference excludeTable)
        {
            // Gather tables.
            var fromAllTables = ctx.Session.SymbolIndex.ParsedObjects
                .Where(x => x.IsTable && !x.Equals(excludeTable));

            var wnd = ctx.WindowFactory.GetWindow(WindowKind.TablePickerWindow, null);

            wnd.Owner = ctx.OwnerWindow;

            var data = new TablePickerViewModel(ctx.Session, windowTitle);
            data.Initialize(fromAllTables);
            wnd.DataContext = data;

            var res = wnd.ShowDialog();
            // ShowDialog returns null or false for cancel. Only an explicit true accepts the
            // selection.
            if (res.HasValue && res.Value)
                return data.Result;

            return null;
        }

        /// <summary>
        /// Takes 85% of the owner's current size, at least 1000 by 700, but never more than the
        /// screen work area. For example, an owner of 1400 by 900 gives 1190 by 765, while an owner
        /// of 800 by 600 gives 1000 by 700.
        /// </summary>
        internal static void sizeToOwner(Window window, Window owner)
        {
            var screen = SystemParameters.WorkArea;
            window.Width = Math.Min(screen.Width, Math.Max(1000.0, owner.ActualWidth * 0.85));
            window.Height = Math.Min(screen.Height, Math.Max(700.0, owner.ActualHeight * 0.85));
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        internal static void openCodeLines(AppWorkspaceDialogContext ctx, bool currentObject, FSharpOption<string> text)
        {
            var data = new FindCodeLinesViewModel(ctx.Session, "Vallavan - Prism - Code Lines");

            if (currentObject)
                data.SearchScope = SearchScopeEnum.CurrentObject;

            // A null option means no preset text. The window then opens empty and no search runs.
            if (text != null)
                data.SearchText = text.Value;

            var codeLinesWindow = ctx.WindowFactory.GetWindow(WindowKind.NavigationWindow, null);

            codeLinesWindow.Owner = ctx.OwnerWindow;
            codeLinesWindow.DataContext = data;

            ctx.Session.WindowManager.Manage(WeakWindowRef.NewGeneric(new WeakReference<Window>(codeLinesWindow)));

            sizeToOwner(codeLinesWindow, ctx.OwnerWindow);
            ctx.WindowFactory.NavigateWindowToPage(codeLinesWindow, PageID.CL, FSharpOption<object>.Some(data));
            codeLinesWindow.Show();

            // The search runs only after the page is navigated and shown, so results go to a view
            // that already exists.
            if (text != null)
                data.Search();
        }

        /// <summary>
        /// Caches one palette-build task per symbol index. The table holds its key weakly, so an
        /// entry goes away once its index is no longer referenced and a replaced workspace index
        /// does not keep stale palette arrays alive.
        /// </summary>
        internal static ConditionalWeakTable<WorkspaceSymbolIndex, Task<Tuple<PaletteObject[], PaletteMember[]>>> paletteIndexes { get; } =
            new ConditionalWeakTable<WorkspaceSymbolIndex, Task<Tuple<PaletteObject[], PaletteMember[]>>>();

        /// <summary>
        /// Matches text of the form "object:anything(x)" with an optional second number, capturing
        /// the object name and the numbers as "object", "x" and "y". The optional group needs the
        /// literal characters ":;" before the second number, and the pattern is anchored only at
        /// the start, so trailing text after the closing parenthesis is allowed.
        /// </summary>
        internal static Regex lineQuery { get; } = new Regex(@"^(?<object>.+):([^(]*)[(](?<x>\d+)([:];(?<y>\d+))?[)]");

#if OTHER_VERSION // another version of itemCommands; the built copy is in AppWorkspaceDialogs.PaletteIndex.cs
        /// <summary>
        /// Produces (separator-joined path, header, item) tuples for a menu item and its
        /// descendants, in the form that itemCommandsSequence yields.
        /// </summary>
        internal static IEnumerable<Tuple<string, string, MenuItem>> itemCommands(string separator, FSharpList<string> path, MenuItem item)
        {
            return itemCommandsSequence(separator, path, item);
        }
#endif

        public static void exploreTableRelations(AppWorkspaceDialogContext ctx, ObjectReference origin)
        {
            ctx.Session.Application.BusyCursor.Cycle();

            // Every subscription made below is added here, and the closed handler receives this
            // same collection, so all event hookups for this window live and end together.
            var disposables = new CompositeDisposable();

            var calledWnd = ctx.WindowFactory.GetWindow(WindowKind.ExploreTableRelationsWindow, null);

            disposables.Add(
                Observable.FromEventPattern(h => calledWnd.Closed += h, h => calledWnd.Closed -= h)
                    .Subscribe(x => onExploreWindowClosed(disposables, x.EventArgs)));

            // The graph control is held through a weak reference and resolved again at each use,
            // so the handlers and view model do not hold it strongly.
            var graphCtrlWeakRef =
                new WeakReference<PrismGraphControl>((PrismGraphControl)calledWnd.FindName("GraphCtrl"));

            var dataContext = new ExploreTableRelationsViewModel(
                ctx.Session,
                "Explore table relations",
                ctx.WindowFactory,
                origin,
                MemoryManagement.target(graphCtrlWeakRef),
                FuncConvert.FromAction(() => calledWnd.Close())); // Close the window.

            // Subscribed before Show, because Loaded fires during showing and a later subscription
            // would miss it.
            disposables.Add(
                Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(h => calledWnd.Loaded += h, h => calledWnd.Loaded -= h)
                    .Subscribe(x => onExploreWindowLoaded(origin, dataContext, x.EventArgs)));

            var graphContextMenu = (ContextMenu)calledWnd.FindName("GraphContextMenu");

            disposables.Add(
                Observable.FromEventPattern<KeyboardFocusChangedEventHandler, KeyboardFocusChangedEventArgs>(
                        h => calledWnd.LostKeyboardFocus += h,
                        h => calledWnd.LostKeyboardFocus -= h)
                    .Subscribe(x => onExploreWindowLostKeyboardFocus(calledWnd, x.EventArgs)));

            var includedObjectsListView =
                TypeCasting.castAs<ListView>(calledWnd.FindName("IncludedObjectsListView"));

            var excludedObjectsListView =
                TypeCasting.castAs<ListView>(calledWnd.FindName("ExcludedObjectsListView"));

            disposables.Add(
                Observable.FromEventPattern<SelectionChangedEventHandler, SelectionChangedEventArgs>(
                        h => includedObjectsListView.SelectionChanged += h,
                        h => includedObjectsListView.SelectionChanged -= h)
                    .Subscribe(x => onIncludedObjectsSelectionChanged(dataContext, x.EventArgs)));

            disposables.Add(
                Observable.FromEventPattern<SelectionChangedEventHandler, SelectionChangedEventArgs>(
                        h => excludedObjectsListView.SelectionChanged += h,
                        h => excludedObjectsListView.SelectionChanged -= h)
                    .Subscribe(x => onExcludedObjectsSelectionChanged(dataContext, x.EventArgs)));

            initGraphContextMenu(dataContext, graphContextMenu, null);

            // Shared mutable flag set on mouse down and read on mouse up, so a release counts only
            // when a press on the graph preceded it.
            var mousePressed = new FSharpRef<bool>(false);

            var mouseDownViewer = MemoryManagement.target(graphCtrlWeakRef).GraphViewer;
            disposables.Add(
                Observable.FromEventPattern<MsaglMouseEventArgs>(h => mouseDownViewer.MouseDown += h, h => mouseDownViewer.MouseDown -= h)
                    .Subscribe(x => onGraphMouseDown(mousePressed, x.EventArgs)));

            var mouseUpViewer = MemoryManagement.target(graphCtrlWeakRef).GraphViewer;
            disposables.Add(
                Observable.FromEventPattern<MsaglMouseEventArgs>(h => mouseUpViewer.MouseUp += h, h => mouseUpViewer.MouseUp -= h)
                    .Subscribe(x => onGraphMouseUp(calledWnd, graphCtrlWeakRef, dataContext, graphContextMenu, mousePressed, x.EventArgs)));

            var graphControl = MemoryManagement.target(graphCtrlWeakRef);
            disposables.Add(
                Observable.FromEventPattern(h => graphControl.LayoutUpdated += h, h => graphControl.LayoutUpdated -= h)
                    .Subscribe(x => onGraphLayoutUpdated(graphCtrlWeakRef, dataContext, graphContextMenu, x.EventArgs)));

            var cursorViewer = MemoryManagement.target(graphCtrlWeakRef).GraphViewer;
            disposables.Add(
                Observable.FromEventPattern<ObjectUnderMouseCursorChangedEventArgs>(
                        h => cursorViewer.ObjectUnderMouseCursorChanged += h,
                        h => cursorViewer.ObjectUnderMouseCursorChanged -= h)
                    .Subscribe(x => onObjectUnderCursorChanged(dataContext, x.EventArgs)));

            // The data context is assigned only after all handlers are wired and just before Show,
            // so bindings first evaluate against a fully set up view model.
            calledWnd.DataContext = dataContext;

            calledWnd.Show();

            // Registered after Show, unlike the other windows here, which register before they are
            // shown.
            ctx.Session.WindowManager.Manage(WeakWindowRef.NewGeneric(new WeakReference<Window>(calledWnd)));
        }

        /// <summary>
        /// Shows a save dialog and, unless cancelled, runs the given report writer as a monitored
        /// operation. The writer gets the app, the chosen file, the object store, the symbol index
        /// and a progress sink.
        /// </summary>
        internal static void saveCsvReportDialog<TEnumerable, TRow>(
            AppWorkspaceDialogContext ctx,
            string subject,
            FSharpFunc<Tuple<IApp, FileInfo, ObjectStore, WorkspaceSymbolIndex, IProgress<ProgressInfo>>, TEnumerable> save)
            where TEnumerable : IAsyncEnumerable<TRow>
        {
            var outputFile = ctx.Session.Application.SaveFileDialog($"Save {subject}", ".csv", "CSV file (*.csv)|*.csv");
            // A null option means the user cancelled, so no operation starts.
            if (outputFile == null)
                return;

            var file = outputFile.Value;

            bool? refreshDataSource = null;
            var operation = ctx.Session.Application.Operations.StartAndMonitor(
                op => csvReportCommand<TEnumerable, TRow>(ctx, subject, save, file, op),
                null,
                null,
                refreshDataSource);
        }

        public static void saveObjectDependenciesDialog(AppWorkspaceDialogContext ctx)
        {
            saveCsvReportDialog<IAsyncEnumerable<Unit>, Unit>(
                ctx,
                "Object Dependencies",
                FuncConvert.FromFunc<Tuple<IApp, FileInfo, ObjectStore, WorkspaceSymbolIndex, IProgress<ProgressInfo>>, IAsyncEnumerable<Unit>>(
                    args => ObjectDependencies.save(args.Item1, args.Item2, args.Item3, args.Item4, args.Item5)));
        }

        public static void saveUnreferencedObjectsDialog(AppWorkspaceDialogContext ctx)
        {
            saveCsvReportDialog<IAsyncEnumerable<Unit>, Unit>(
                ctx,
                "Unreferenced Objects",
                FuncConvert.FromFunc<Tuple<IApp, FileInfo, ObjectStore, WorkspaceSymbolIndex, IProgress<ProgressInfo>>, IAsyncEnumerable<Unit>>(
                    args => UnreferencedObjects.save(args.Item1, args.Item2, args.Item3, args.Item4, args.Item5)));
        }

        public static void saveDuplicateIdViolationsDialog(AppWorkspaceDialogContext ctx)
        {
            saveCsvReportDialog<IAsyncEnumerable<Unit>, Unit>(
                ctx,
                "Duplicate Id Violations",
                FuncConvert.FromFunc<Tuple<IApp, FileInfo, ObjectStore, WorkspaceSymbolIndex, IProgress<ProgressInfo>>, IAsyncEnumerable<Unit>>(
                    args => DuplicateIdViolations.save(args.Item1, args.Item2, args.Item3, args.Item4, args.Item5)));
        }

        public static void codeFragmentWindow(AppWorkspaceDialogContext ctx, ITreeNode[] nodes, ITreeNode declNode, string source)
        {
            var command = FuncConvert.FromAction(() =>
            {
                var wnd = ctx.WindowFactory.GetWindow(WindowKind.NavigationWindow, null);

                wnd.Owner = ctx.OwnerWindow;

                var vm = new CodeFragmentViewModel(nodes, declNode, source);
                wnd.DataContext = vm;
                wnd.Show();
            });

            // Dispatched at Send, the highest priority, so the window is created on the owner's UI
            // thread ahead of queued work, and this method may be called from any thread.
            XamlHelpers.InvokeAsync(ctx.OwnerWindow.Dispatcher, command, ctx.Session.Application, DispatcherPriority.Send);
        }

        public static void saveNameResolutionDialog(AppWorkspaceDialogContext ctx)
        {
            var outputFile = ctx.Session.Application.SaveFileDialog("Save Name-resolution", ".xml", "XML file (*.xml)|*.xml");
            // A cancelled dialog returns no file, so no operation starts.
            if (outputFile == null)
                return;

            var file = outputFile.Value;

            bool? refreshDataSource = null;
            var operation = ctx.Session.Application.Operations.StartAndMonitor(
                op => nameResolutionCommand(ctx, file, op),
                null,
                null,
                refreshDataSource);
        }
    }
}
