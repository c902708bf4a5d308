/*
 * Acts as the controller for one open workspace. It ties an object store, its symbol index, one
 * window and an AppWorkspaceViewModel together. Initialize must run first: it creates the view
 * model and navigator, sizes and centres the window, and subscribes to its closing, closed and
 * focus events. Show then binds the view model and displays the window. Show(selection) renders an
 * object's source and, when it parsed, builds a per-object index and a projected view model;
 * navigation methods resolve text positions or PrismPaths and report failures through dialogs or
 * notifications. The declarations map and currentObjectReference are shared state: Show resets and
 * sets them, RegisterLink fills the map, and TryGlobalize reads the reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

using Serilog;

using Vallavan.Basis;
using Vallavan.Controls.Extensions.Table;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Index.ObjectIndexNode;
using Vallavan.Prism.Code;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Serialization;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.ViewModel.Abstract;
using Vallavan.Semantics;
using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using Vallavan.Workspace;

using static Vallavan.Prism.Mvvm.ViewModels.Operation.OperationProcessing;
using Vallavan.Syntax.PrismPath;
using Vallavan.Semantics.PrismPath;

using Vallavan.Prism.Mvvm.Interfaces;
using Key = System.Windows.Input.Key;

namespace Vallavan.Prism;

[Serializable]
public partial class AppWorkspace : ViewModel.ViewModel, IAppWorkspace
{
    internal IWindowService windowService;
    internal ObjectStorePath objectStorePath;
    internal ObjectStore objectStore;
    internal ObjectIndexStore objectIndexStore;
    internal WorkspaceSymbolIndex objectIndex;
    internal IApp application;
    internal ILogger logger;
    internal Nito.AsyncEx.AsyncLock navigationLock;
    internal bool navigationLocked;
    internal INavigator navigator;
    internal string source;
    /// <summary>
    /// Set by Show when it receives a selection, including one that failed to parse; TryGlobalize
    /// returns None while this is unset.
    /// </summary>
    internal FSharpOption<ObjectReference> currentObjectReference;
    /// <summary>
    /// Index node of the object shown in the structured view; Show sets it to null when the object
    /// has a parse error.
    /// </summary>
    internal ObjectIndexNode<NodePath> objectIndexNode;
    internal WindowManager windowManager;
    internal AppWorkspaceViewModel viewModel;
    internal Window window;
    internal WorkspaceId workspaceId;
    /// <summary>
    /// When true, the Closing handler lets the window close without calling Close or asking for
    /// confirmation.
    /// </summary>
    internal bool forceClose;
    /// <summary>
    /// Tree nodes keyed by link key. Show clears the map at the start of each non-empty selection,
    /// and RegisterLink fills it, refusing duplicate keys and key 0.
    /// </summary>
    internal Dictionary<int, ITreeNode> declarations;
    /// <summary>
    /// Evaluated only on the first read of the ApplicationVersion interface property, then cached.
    /// </summary>
    internal Lazy<FSharpOption<ApplicationVersion>> applicationVersion;
    internal WorkspaceDialogService workspaceDialogService;

    #region public member functions

    /// <summary>
    /// Closes each window the window manager reports alive. An exception is logged rather than
    /// rethrown, and it also ends the loop, so windows after the failing one stay open.
    /// </summary>
    public void CloseOpenWindows()
    {
        try
        {
            FSharpList<Window> windowsAlive = windowManager.WindowsAlive;
            SeqModule.Iterate(
                FuncConvert.FromAction<Window>(x => x.CloseFinally()),
                windowsAlive);
        }
        catch (Exception e)
        {
            logger.Error(e, "error trying to close windows associated " +
                            "with object store");
        }
    }
    /// <summary>
    /// Returns this instance typed as the interface, so members reached through Context run the
    /// explicit implementations such as Source, SymbolIndex and Navigator.
    /// </summary>
    public IAppWorkspace Context => this;
    public AppWorkspaceViewModel ViewModel => viewModel;
    /// <summary>
    /// A new context is built on every call, capturing the current window, store and view model.
    /// </summary>
    internal AppWorkspaceDialogContext DialogContext() =>
        new AppWorkspaceDialogContext(this.Context, window, windowService, objectStore, viewModel);

    #endregion
    #region internal member functions

    internal void Show(FSharpOption<ObjectReference> selection)
    {
        // A None selection only clears the current object; the source text, declarations and
        // current reference keep their previous values.
        if (selection == null)
        {
            viewModel.CurrentObject = null;
            return;
        }
        var oref = selection.Value;
        var store = objectStore;
        // Cleared before the new object is projected, so links registered for the previous object
        // cannot clash with keys from this one.
        declarations.Clear();

        var code = store.Get(oref);
        // The source text is rendered before the parse check, so the source view has content even
        // when the object cannot be shown structurally.
        var t = SetSource(code);
        var node = objectIndex.Pickup(oref);
        // A parse error switches to the source view and drops the index node, but still records
        // the reference so the header names the object. It returns before Load is called.
        if (node.ParseError)
        {
            viewModel.CurrentObject = null;
            viewModel.SetViewChoice(PrismViewChoice.SourceView);
            objectIndexNode = null;
            viewModel.CurrentObjectReference = new ObjectReferenceViewModel(this, oref, node.Name);
            currentObjectReference = selection;
            return;
        }
        viewModel.CurrentObjectReference = new ObjectReferenceViewModel(this, oref, node.Name);
        currentObjectReference = selection;
        viewModel.SetViewChoice(PrismViewChoice.PrismView);
        var obj = store.Load(oref);
        // A fresh index holding only this object, rooted at NodePath.Top, whose context is built
        // from the workspace symbol index.
        var prismObjectIndex =
            new ContextWorkspaceSymbolIndex<NodePath>(
                new IndexControl(false, true),
                NodePath.Top,
                NodePathContextBuilderModule
                    .NodePathContextBuilder(this.Context.SymbolIndex),
                true);
        prismObjectIndex.Add(obj);
        var prismObject = prismObjectIndex.Pickup(oref);
        objectIndexNode = prismObject;
        // The projected view model is assigned last, after the reference, view choice and index
        // node for this object have been set.
        viewModel.CurrentObject = ViewModelProjection.ViewModelProjection(this, viewModel, obj);
    }

    /// <summary>
    /// Source is updated even when the text box cannot be found, in which case None is returned.
    /// The code is written as one paragraph holding one run, which the offset arithmetic in
    /// GoToPosition relies on.
    /// </summary>
    internal FSharpOption<RichTextBox> SetSource(string code)
    {
        Context.Source = code;
        var box = window.FindInFrame<RichTextBox>("RootContentFrame", "SourceText");
        if (box == null) return null;
        // A very wide page keeps long source lines from wrapping in the RichTextBox.
        box.Document.PageWidth = 4000;
        box.Document.Blocks.Clear();
        box.Document.Blocks.Add(new Paragraph(new Run(code)));
        return FSharpOption<RichTextBox>.Some(box);
    }

    /// <summary>
    /// Returns true when the scroll viewer or text box is missing, since there is nothing to move
    /// to. Returns false only after a dialog rejects an out-of-range position.
    /// </summary>
    public bool GoToPosition(int position)
    {
        var sourceScrollViewer =
            window.FindInFrame<ScrollViewer>(
                "RootContentFrame",
                "SourceScrollViewer");
        if (sourceScrollViewer == null) return true;
        // Valid positions run from 0 to Length - 1; for a 10-character source, 0 to 9 are accepted
        // and 10 is rejected. With an empty source, last is -1, so every position is rejected.
        var last = Context.Source.Length - 1;
        if (position < 0 || position > last)
        {
            application.InformationDialog(
                "Position out of range",
                $"Enter a position between {0} and {last}.",
                null);
            return false;
        }
        // Rewriting the source also clears any highlight left by an earlier call before the new
        // one is applied.
        var box = SetSource(Context.Source);
        if (box == null) return true;
        var r = box.Value;
        viewModel.SetViewChoice(PrismViewChoice.SourceView);
        // The document offsets count element boundaries as well as characters, so the text
        // position is shifted by two, for the paragraph and run start tags, before the position
        // is looked up. The highlighted range covers exactly one character.
        var markIndex = position + 2;
        var start = r.Document.ContentStart.GetPositionAtOffset(markIndex);
        var end = r.Document.ContentStart.GetPositionAtOffset(markIndex + 1);
        var range = new TextRange(start, end);
        range.ApplyPropertyValue(TextElement.BackgroundProperty, SkinResources.lookupAs<SolidColorBrush>("SystemFillColorCautionBrush"));
        // The rectangle of the highlighted character is the anchor for the scroll target.
        var c = start.GetCharacterRect(LogicalDirection.Forward);
        var x = c.X;
        // The target starts half a viewport above the character and is one viewport tall, so the
        // character lands near the vertical middle. With a viewer 600 high and the character at y
        // 1000, the target spans 700 to 1300.
        var y = c.Y - sourceScrollViewer.ActualHeight / 2;
        var width = c.Width;
        var height = sourceScrollViewer.ActualHeight;
        var targetPoint = new Rect(x, y, width, height);
        r.BringIntoView(targetPoint);
        return true;
    }

    /// <summary>
    /// Resolves the path against the workspace and symbol index. A resolved declaration is
    /// navigated to by its link. A path that resolves without a declaration falls back to the
    /// object reference it names, which is navigated to as an external object link. Every failure
    /// becomes a title plus optional detail text.
    /// </summary>
    public FSharpResult<
        Unit,
        Tuple<
            string,
            FSharpOption<string>>
        > TryGoToPrismPath(
        PrismPath path)
    {
        var resolved = PrismPathResolution.resolve(
            path,
            Context.Workspace,
            Context.SymbolIndex);
        if (resolved.IsOk)
        {
            // ResultValue is an option; None means the path resolved but names no declaration, so
            // the object-reference fallback below is tried.
            if (resolved.ResultValue is { } result)
            {
                var d = result.Value;
                Context.Navigator.GoTo(d.Link, null);
                return FSharpResult<Unit, Tuple<string, FSharpOption<string>>>.NewOk(null);
            }
            var objectReferenceOption =
                PrismPathResolution.tryObjectReference(path);
            var objectIndex = Context.SymbolIndex;
            // TryPickup returns None for an object unknown to the index. That case and a path
            // without an object reference both end in "Object not found".
            var objectReferenceOption2 =
                objectReferenceOption is {} objectReferenceValue
                    ? objectIndex.TryPickup(objectReferenceValue.Value)
                    : null;
            if (objectReferenceOption2 is {} objectReference)
            {
                var oref = objectReference.Value;
                Context.Navigator.GoTo(Link.NewExternalObjectLink(oref), null);
                return FSharpResult<Unit, Tuple<string, FSharpOption<string>>>.NewOk(null);
            }
            return FSharpResult<Unit, Tuple<string, FSharpOption<string>>>
                .NewError(new Tuple<string, FSharpOption<string>>(
                    "Object not found", null));
        }
        var error = resolved.ErrorValue;
        switch (error)
        {
            case PrismPathResolutionError.SyntaxError syntaxError:
                return FSharpResult<Unit, Tuple<string, FSharpOption<string>>>
                    .NewError(new Tuple<string, FSharpOption<string>>(
                        "Path syntax error",
                        FSharpOption<string>
                            .Some(
                                syntaxError
                                    .Item
                                    .Message)));
            case PrismPathResolutionError.ValidationError validationError:
                var errs = validationError.Item;
                switch (errs)
                {
                    // In an F# list, TailOrNull is null only for the empty list, so this matches
                    // any non-empty error list, and only its first error is reported.
                    case var _ when errs.TailOrNull is {}:
                        var head = errs.Head;
                        return FSharpResult<Unit, Tuple<string, FSharpOption<string>>>
                            .NewError(new Tuple<string, FSharpOption<string>>(
                                "Path validation error",
                                FSharpOption<string>
                                    .Some(
                                        head.ToString())));
                    // An empty validation error list is treated as success, without any
                    // navigation.
                    default:
                        return FSharpResult<Unit, Tuple<string, FSharpOption<string>>>
                            .NewOk(null);
                }
            // Ambiguous and NotFound errors are matched by their union flags; any other error kind
            // is reported as "Object not found".
            case var _ when error.IsAmbiguous:
                return FSharpResult<Unit, Tuple<string, FSharpOption<string>>>
                    .NewError(new Tuple<string, FSharpOption<string>>(
                        "Ambiguous",
                        FSharpOption<string>
                            .Some(
                                "Path could not be resolved to a single declaration")));
            case var _ when error.IsNotFound:
                return FSharpResult<Unit, Tuple<string, FSharpOption<string>>>
                    .NewError(new Tuple<string, FSharpOption<string>>(
                        "Declaration not found", null));
            default:
                return FSharpResult<Unit, Tuple<string, FSharpOption<string>>>
                    .NewError(new Tuple<string, FSharpOption<string>>(
                        "Object not found", null));
        }
    }

    /// <summary>
    /// Collapses a parse failure and a resolution failure into one optional (title, detail) pair.
    /// No error returns true. Any error is shown as a short notification, with the detail when
    /// there is one, and returns false.
    /// </summary>
    public bool GoToPrismPath(
        FSharpResult<PrismPath, Exception> path)
    {
        // A parse error takes its detail from the exception message; otherwise the path is
        // resolved and navigated, and only an Error result becomes Some.
        var errOpt =
            path switch
            {
                var parseError when parseError.IsError =>
                    FSharpOption<Tuple<string, FSharpOption<string>>>.Some(
                        new Tuple<string, FSharpOption<string>>(
                            "Path syntax error",
                            FSharpOption<string>.Some(parseError.ErrorValue
                                .Message))),
                _ =>
                    TryGoToPrismPath(
                        path.ResultValue
                    ) switch
                    {
                        var goToError when goToError.IsError =>
                            FSharpOption<Tuple<string, FSharpOption<string>>>.Some(
                                goToError.ErrorValue),
                        _ => null
                    }
            };
        switch (errOpt)
        {
            case null: // we're good there was no error
                return true;
            case {Value.Item2: null } errNoReason:
                Context.Notifications.NotifyShortInfo(errNoReason.Value.Item1, null, null);
                return false;
            case {Value.Item2: { } errReason } errReason2:
                Context.Notifications.NotifyShortInfo(errReason2.Value.Item1, errReason.Value, null);
                return false;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// When the store is a PrioritizedUnionObjectStore, only its Store1 is saved; any other store
    /// is saved whole. The save runs as a monitored application operation and is not awaited here.
    /// </summary>
    public void SaveTo(
        ObjectStore targetStore,
        IScheduler _scheduler
        )
    {
        var os = objectStore;
        var source =
            os is PrioritizedUnionObjectStore
                {
                    Store1: var store1
                }
                ? store1
                : objectStore;
        _ = application
            .Operations
            .StartAndMonitor(
                operation => Async.saveTo(_scheduler, targetStore, source));
    }

    #endregion
    #region IAppWorkspace Members

    IApp IAppWorkspace.Application => application;
    Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationCollectionViewModel
        IAppWorkspace.Notifications => viewModel.Notifications;
    Window IAppWorkspace.Window => window;

    void IAppWorkspace.Initialize()
    {
        // The view model is created first because the messenger registration, the mirror status
        // and the window's DataContext all use it.
        viewModel =
            new AppWorkspaceViewModel(this);
        PrismMessenger
            .Workspace(workspaceId)
            .Register(viewModel);
        navigator = new Navigator(this);
        // None when the store cannot be updated; otherwise it reports whether the mirror has
        // updates.
        viewModel.MirrorUpdateStatus =
            objectStore.SupportsUpdating
                ? objectStore.UpdatesAvailable
                    ? FSharpOption<MirrorUpdateStatus>.Some(
                        MirrorUpdateStatus.MirrorHasUpdates)
                    : FSharpOption<MirrorUpdateStatus>.Some(MirrorUpdateStatus
                        .MirrorIsUpToDate)
                : null;
        window = windowService.GetWindow(WindowKind.WorkspaceWindow, null);
        // Captured from the window's dispatcher, so it refers to that window's UI thread.
        uiContext = window.Dispatcher.Context();
        // Lifting the maximum size lets the explicit width and height set below take effect.
        window.SetCurrentValue(FrameworkElement.MaxWidthProperty, double.PositiveInfinity);
        window.SetCurrentValue(FrameworkElement.MaxHeightProperty, double.PositiveInfinity);
        // On primary screens wider than 1700, the window is 1650 wide and 100 shorter than the
        // maximized height; on smaller screens it keeps the size the window service gave it.
        if (SystemParameters.FullPrimaryScreenWidth > 1700)
        {
            window.SetCurrentValue(FrameworkElement.WidthProperty, 1650d);
            window.SetCurrentValue(FrameworkElement.HeightProperty, SystemParameters.MaximizedPrimaryScreenHeight - 100);
        }

        var area = SystemParameters.WorkArea;
        // Centres the window in the work area. For a work area 1920 wide starting at 0 and a
        // window 1650 wide, Left becomes 135.
        window.SetCurrentValue(Window.LeftProperty, (area.Width - window.Width) / 2 + area.Left);
        window.SetCurrentValue(Window.TopProperty, (area.Height - window.Height) / 2 + area.Top);
        if (PrismSettings.Instance.OpenWorkspaceWindowMaximized)
        {
            window.SetCurrentValue(Window.WindowStateProperty, WindowState.Maximized);
        }

        // Unless forceClose is set, closing goes through Close with the confirmation setting.
        // Cancel is set only when Close returns false, which keeps the window open.
        Observable
            .FromEventPattern<CancelEventHandler, CancelEventArgs>(
                h => window.Closing += h,
                h => window.Closing -= h)
            .Select(e => e.EventArgs)
            .Subscribe(et =>
            {
                if (forceClose)
                {
                    return;
                }
                if (Close(PrismSettings.Instance.ConfirmClosingObjectStore))
                {
                    return;
                }
                et.Cancel = true;
            });
        // After the window has closed, every entry the window service still holds for this context
        // is logged as not closed.
        Observable
            .FromEventPattern(
                h => window.Closed += h,
                h => window.Closed -= h)
            .Subscribe(_ =>
            {
                var data = DialogContext();
                foreach (var dps in windowService.GetStore(data))
                {
                    logger.Debug($"{dps.FullName} did not close");
                }
            });
        // Focus changes feed document navigation only while its shortcut setting is enabled. The
        // direction passed is 0 without Tab, 1 with Tab when focus leaves a ListBox, ComboBox or
        // TextBox, and -1 with Tab otherwise.
        Observable
            .FromEventPattern<KeyboardFocusChangedEventHandler, KeyboardFocusChangedEventArgs>(
                h => window.PreviewKeyboardFocusChanged += h,
                h => window.PreviewKeyboardFocusChanged -= h)
            .Select(e => e.EventArgs)
            .Subscribe(eventArgs =>
            {
                if (PrismSettings.Instance.DocumentNavigationShortcutsEnabled)
                {
                    _ = DocumentNavigationSession.HandleKeyEvent(
                    application,
                    this.Context,
                    null,
                    DocumentNavigationSession.KeyEventSource.Window,
                    DocumentNavigationSession.KeySelectionRevertingOnRelease.Pressed,
                    FSharpOption<int>.Some(Keyboard.IsKeyDown(Key.Tab)
                        ? eventArgs.OldFocus switch {
                            ListBox or ComboBox or TextBox => 1,
                            _ => -1,
                        }
                        : 0),
                    eventArgs.OldFocus, null);
                }
            });
    }

    void IAppWorkspace.Show()
    {
        // The DataContext is set before Show so bindings resolve for the first render.
        window.DataContext = viewModel;
        window.Show();
    }

    void IAppWorkspace.Activate()
    {
        // A null window means there is nothing to bring forward, so the call only logs.
        if (window is null)
        {
            logger.Debug("Object store window has been closed; nothing to activate");
            return;
        }
        // Marshalled through UIThread.Safe because window state and handles must be touched on the
        // UI thread.
        UIThread.Safe(FuncConvert.FromAction(() =>
        {
            switch (window.WindowState)
            {
                case WindowState.Minimized:
                    // A minimized window is restored first; maximized and normal windows keep
                    // their state.
                    window.WindowState = WindowState.Normal;
                    break;
                case WindowState.Maximized:
                case WindowState.Normal:
                default:
                    break;
            }
            try
            {
                // EnsureHandle creates the native handle if it does not exist yet; any failure
                // here is logged, not thrown.
                IntPtr handle = new WindowInteropHelper(window).EnsureHandle();
                NativeMethods.SetForegroundWindow(handle);
            }
            catch (Exception e)
            {
                logger.Error(e, "Could not activate window");
            }
        }), null);
    }

    void IAppWorkspace.Reopen()
    {
        // Confirmation is asked only when the setting requires it; declining leaves the workspace
        // open.
        if (!PrismSettings.Instance.ConfirmClosingObjectStore ||
            application.ConfirmDialog("Reload workspace?",
                "Reloading will close and re-open this workspace. Open tabs and view state will be lost."))
        {
            // The parser encoding is read before closing so the reopened store uses the same
            // encoding.
            var encoding = objectStore.Parser.Encoding;
            // Passing false avoids a second confirmation after the reload was already confirmed.
            _ = Close(false);
            application.OpenStore(objectStorePath, encoding);
        }
    }

    void IAppWorkspace.Close()
    {
        _ = Close(PrismSettings.Instance.ConfirmClosingObjectStore);
    }
    void IAppWorkspace.ForceClose()
    {
        _ = Close(false);
    }

    INavigator IAppWorkspace.Navigator => navigator;

    void IAppWorkspace.Dereference(
        Link link)
    {
        // Delay wraps the dereference so it starts only when FSharpAsync.Start runs it; the caller
        // does not wait and gets no result or error back.
        FSharpAsync<Unit> workflow = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
            FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => Async.dereference(this, link)));
        FSharpAsync.Start(workflow, null);
    }

    FSharpAsync<Unit> IAppWorkspace.DereferenceAsync(
        Link link)
    {
        // Returns a cold workflow: nothing runs until the caller starts or awaits it.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
            FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
                Async.dereference(this, link)));
    }


    /// <summary>
    /// A link with no key is ignored. A key already in declarations, or key 0, raises a formatted
    /// failure through the F# printf fail helper. Any other key maps to the node.
    /// </summary>
    void IAppWorkspace.RegisterLink(
        Link link,
        ITreeNode node)
    {
        switch (link.Key)
        {
            case null: return;
            // PrintFormatToStringThenFail throws once applied to its arguments, so the break below
            // is not reached for a duplicate key.
            case var key when declarations.ContainsKey(key.Value):
                FSharpFunc<int, Link>.InvokeFast(
                    PrintfModule.PrintFormatToStringThenFail<
                        FSharpFunc<int, FSharpFunc<Link, Unit>>, Unit>(
                        new PrintfFormat<FSharpFunc<int,
                            FSharpFunc<Link, Unit>>, Unit,
                            string, Unit,
                            Tuple<int, Link>
                        >("Link key '%d' is already registered - link: %A ")),
                    key.Value,
                    link);
                break;
        }
        switch (link.Key)
        {
            case {Value: 0}: 
                PrintfModule.PrintFormatToStringThenFail<FSharpFunc<Link, Unit>, Unit>(
                    new PrintfFormat<
                        FSharpFunc<Link, Unit>, Unit, string,
                        Unit, Link>(
                        "Link key 0 cannot be registered - link: %A ")).Invoke(link);
                break;
        }
        declarations.Add(link.Key.Value, node);
    }

    /// <summary>
    /// Returns Some only when a link is given and an object is currently shown. The link is
    /// globalized against that object with an empty declaration path.
    /// </summary>
    FSharpOption<Link> IAppWorkspace.TryGlobalize(
        [OptionalArgument] FSharpOption<Link> linkOpt)
    {
        var oref = currentObjectReference;
        if (linkOpt is {} link)
        {
            if (oref is {} oref1)
            {
                var oref2 = oref1.Value;
                return FSharpOption<Link>.Some(link.Value.Globalize(oref2, FSharpList<DeclarationReference>.Empty));
            }
        }
        return null;
    }

    void IAppWorkspace.RegisterCodeLineMark(
        ObjectReference oref,
        int absoluteStartIndex,
        bool mark)
    {
        // Marks are kept by the view model, keyed by object reference and absolute start index.
        viewModel.MarkCodeLine(oref, absoluteStartIndex, mark);
    }
    bool IAppWorkspace.IsCodeLineMarkRegistered(
        ObjectReference oref,
        int absoluteStartIndex)
    {
        return viewModel.IsCodeLineMarked(oref, absoluteStartIndex);
    }

    void IAppWorkspace.ClearCodeLineMarkRegistrations(
        FSharpOption<ObjectReference> oref)
    {
        // The option is passed through unchanged to the view model.
        viewModel.ClearCodeLineMarkings(oref);
    }

    string IAppWorkspace.Source
    {
        get => source;
        // Written through the base view model's Set under the name "Source"; SetSource updates it
        // through Context.
        set => Set(ref source, value, "Source");
    }

    FSharpOption<ObjectReference> IAppWorkspace.CurrentObjectReference =>
        currentObjectReference;

    WorkspaceSymbolIndex IAppWorkspace.SymbolIndex => objectIndex;
    ObjectIndexNode<NodePath> IAppWorkspace.SymbolIndexNode => objectIndexNode;
    ObjectIndexStore IAppWorkspace.Workspace => objectIndexStore;
    ObjectFilter IAppWorkspace.ObjectFilter => viewModel.StorageFilter;
    FSharpOption<ApplicationVersion> IAppWorkspace.ApplicationVersion =>
        applicationVersion.Value;

    void IAppWorkspace.SynchronizationStatusUpdated()
    {
        viewModel.SynchronizationStatusUpdated();
    }

    void IAppWorkspace.UpdateStatusUpdated(
        Mirror mirror,
        MirrorUpdateStatus updateStatus)
    {
        // Status reports for mirrors other than this store's path are ignored.
        if (objectStorePath.IsMirror(mirror))
        {
            viewModel.MirrorUpdateStatus =
                FSharpOption<MirrorUpdateStatus>.Some(updateStatus);
        }
    }

    WindowManager IAppWorkspace.WindowManager => windowManager;

    IWorkspaceDialogService IAppWorkspace.WorkspaceDialogService => workspaceDialogService;
    ObjectStorePath IAppWorkspace.ObjectStorePath => objectStorePath;
    WorkspaceId IAppWorkspace.WorkspaceId => workspaceId;

    #endregion
}
