using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Nito.AsyncEx;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.FileSystem;
using Vallavan.Graph;
using Vallavan.Index.Symbol;
using Vallavan.Index.Xliff;
using Vallavan.License;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.WorkspaceSession;
using Vallavan.Semantics;
using Vallavan.Services.FeatureTelemetry;
using Vallavan.Services.ModelContextProtocol;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Expression = Vallavan.Syntax.Expression;

namespace Vallavan.Prism;

[Serializable]
[Sealed]
public sealed partial class WorkspaceService :
    Vallavan.Prism.Mvvm.ViewModels.ViewModel,
    IMemoryUnsafeWorkspaceService,
    IRecipient<NavigateToHistoryItemMessage>,
    IRecipient<NavigateToLinkMessage>,
    IRecipient<NavigateToNamespaceMessage>,
    IRecipient<OpenNamespaceUsageDetailsMessage>,
    IRecipient<OpenNamespaceToNamespaceObjectUsagesMessage>,
    IRecipient<WorkspaceClosingMessage>,
    IRecipient<ObjectChangingMessage>,
    IAsyncDisposable
{
    internal WorkspaceSourceRef workspaceSourceRef;

    internal WorkspaceId workspaceId;

    internal IWorkspace workspace;

    internal WorkspaceSymbolIndex symbols;

    internal IMcpHostService mcpHostService;

    internal CodeGraphEphemeralSettingsViewModel graphSettings;

    /// <summary>
    /// Parent Prism application service.
    /// </summary>
    internal IPrismService application;

    internal IAppShell appShell;

    internal static Trace<WorkspaceService> trace;

    internal ResourceTracker<WorkspaceService> usage;

    /// <summary>
    /// <b>Description: </b>A logger to use for diagnostic logging.<br />
    /// </summary>
    internal ILogger logger;

    internal CleanupQueue<WorkspaceServiceTag> cleanup;

    internal PrismMessenger messenger;

    internal IMemorySafeWorkspaceService memorySafe;

    internal CompositeDisposable currentObjectResources;

    internal IWindowService xamlResources;

    internal Mvvm.ViewModels.Windows.IDialogService dialogService;

    internal CurrentObjectContext currentObject;

    internal LocalNavigationRegistry localNavRegistry;

    internal AsyncLock navigationLock;

    internal INavigator navigator;

    internal string source;

    internal FSharpList<Tuple<ObjectOpenStage, double>> lastOpenStages;

    internal WorkspaceViewModel viewModel;

    internal WeakReference<Window> windowRef;

    internal bool isClosing;

    internal bool windowClosed;

    internal WorkspaceLanguageTranslationIndexAgent languageTranslationIndexAgent;

    internal WorkspaceMetadataManager workspaceSessionManager;

    internal bool isMemoryCached;

    internal FSharpValueOption<long> memoryCacheSize;

    public static WorkspaceService New(IPrismService application, IAppShell appShell, CodeGraphEphemeralSettingsViewModel graphSettings, WorkspaceSourceRef sourceRef, IWorkspace workspaceAgent, WorkspaceSymbolIndex symbols, IMcpHostService mcpHostService)
    {
        // Each instance gets a fresh ULID-based id, so the workspace-scoped messenger channel
        // below is never shared with another open workspace.
        var workspaceId = WorkspaceId.NewWorkspaceId(Ulid.NewUlid());
        var newWorkspaceService = new WorkspaceService(workspaceId, application, appShell, graphSettings, sourceRef, workspaceAgent, symbols, mcpHostService);
        // Tracking happens before messenger registration so the instance is accounted for even if
        // registration throws.
        GlobalResourceTracker.TrackObject(newWorkspaceService);
        // Registers for every IRecipient message this class implements on this workspace's own
        // channel; the registration is removed again only when a WorkspaceClosingMessage arrives.
        PrismMessenger.Workspace(workspaceId).Register((object)newWorkspaceService);
        return newWorkspaceService;
    }

    /// <summary>
    /// <b>Description: </b>A <c>WorkspaceViewModel</c> is the <c>DataContext</c> of <c>WorkspaceView</c>. A <c>WorkspaceView</c> is a
    /// graphical workspace for working with al-source code.<br />
    /// </summary>
    public WorkspaceViewModel ViewModel => viewModel;

    /// <summary>
    /// <b>Description: </b>Context of dialog event.<br />
    /// </summary>
    internal WorkspaceDialogContext DialogContext()
    {
        // Built fresh on every call, so the context always carries the current window, view model
        // and current object instead of values captured earlier; the last argument reports whether
        // the service is still in use at the moment of the call.
        return new WorkspaceDialogContext(memorySafe, viewModel, MemoryManagement.deref(windowRef), xamlResources, workspace, workspaceSourceRef, workspaceId, application, dialogService, logger, currentObject, localNavRegistry, usage.IsUsing);
    }

    /// <summary>
    /// <b>Description: </b>Derefence link and navigate to target with optionally opening page(s) into which the link leads.<br />
    /// </summary>
    internal FSharpAsync<Unit> DereferenceLinkAsync(LinkNavigationOptions options)
    {
        // FSharpRef cells let the delayed async body read the flags chosen here; they are set
        // before the body runs and not changed afterwards in this method.
        var openView = new FSharpRef<bool>(false);
        var parseExplicitly = new FSharpRef<bool>(false);
        // With no behavior options the link opens its view and is not parsed explicitly; given
        // options replace both defaults.
        if (options.Behavior == null)
        {
            openView.contents = true;
            parseExplicitly.contents = false;
        }
        else
        {
            var behaviorOpt = options.Behavior;
            var behavior = behaviorOpt.Value;
            openView.contents = behavior.EnsureObjectPageShown;
            parseExplicitly.contents = behavior.ReloadPolicy.IsReload;
        }
        // Delay defers all navigation work until the returned async is started, so calling this
        // method alone has no effect.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new DereferenceLinkBody(this, options, openView, parseExplicitly));
    }

    /// <summary>
    /// <b>Description: </b>Display the workspace view, optionally selecting the given object.<br />
    /// </summary>
    internal FSharpAsync<Unit> ShowAsync(FSharpOption<QualifiedObjectReference> selectionOpt)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ShowBody(this, selectionOpt));
    }

    /// <summary>
    /// <b>Description: </b>Close the workspace, optionally asking for confirmation.<br />
    /// </summary>
    internal FSharpAsync<Unit> CloseAsync(bool allowConfirm)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new CloseBody(this, allowConfirm));
    }

    /// <summary>
    /// <b>Description: </b>Get the Source TextBox of Workspace View window.<br />
    /// </summary>
    internal TextBox GetSourceTextBox()
    {
        // Resolves the window through its weak reference each time, since the service holds no
        // strong reference to the window.
        return WorkspaceSourceView.getSourceTextBox(MemoryManagement.deref(windowRef));
    }

    /// <summary>
    /// <b>Description: </b>Try to navigate to the object and optionally the section or symbol at the given path.<br />
    /// </summary>
    /// <param name="path"> Path to position page at.</param>
    /// <param name="options"> Navigation behavior options.</param>
    public FSharpAsync<bool> TryNavigateToPathAsync(Vallavan.Syntax.PrismPath.PrismPath path, [OptionalArgument] FSharpOption<LinkNavigationBehaviorOptions> options)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<bool>(new TryNavigateToPathBody(this, path, options));
    }

    /// <summary>
    /// <b>Description: </b>Go to position in currently opened in source view. The candidate position is clipped to the length of source.<br />
    /// </summary>
    /// <param name="position"> An absolute index in the source text.</param>
    /// <param name="lineNo"> An optional 1-based line number in the source text.</param>
    public FSharpAsync<Unit> GoToPositionInSourceViewAsync(int position, [OptionalArgument] FSharpOption<int> lineNo, [OptionalArgument] FSharpOption<bool> selectLine)
    {
        // Position clipping and line selection are left to the source view helper; this method
        // only supplies a fresh dialog context.
        return WorkspaceSourceView.goToPositionInSourceViewAsync(DialogContext(), position, lineNo, selectLine);
    }

    /// <summary>
    /// <b>Description: </b>Go to range in currently opened in source view.<br />
    /// </summary>
    /// <param name="position"> An absolute index in the source text.</param>
    /// <param name="length"> A length of selection in source view.</param>
    public FSharpAsync<Unit> GoToRangeInSourceViewAsync(int position, int length)
    {
        return WorkspaceSourceView.goToRangeInSourceViewAsync(DialogContext(), position, length);
    }

    ValueTask IAsyncDisposable.DisposeAsync()
    {
        // Disposal runs through the usage tracker, so IsDisposed turns true from that point even
        // while the dispose body is still running.
        return usage.DisposeAsync(new DisposeBody(this), null);
    }

    /// <summary>
    /// <b>Description: </b>Participate in preparation for the execution of a potential object change.<br />
    /// Clear the resources of the current object.<br />
    /// </summary>
    /// <param name="_arg1"> Workspace-level message that an object is changing.</param>
    void IRecipient<ObjectChangingMessage>.Receive(ObjectChangingMessage _arg1)
    {
        // Any object change drops all resources registered for the current object, before the new
        // object can register its own.
        handleObjectOutOfScope();
    }

    /// <summary>
    /// <b>Description: </b>Participate in the workspace closing process by clearing <b>currentObjectResources</b> and unregistring from the messenger system.<br />
    /// </summary>
    /// <param name="_arg2"> Workspace-level message that workspace is closing.</param>
    void IRecipient<WorkspaceClosingMessage>.Receive(WorkspaceClosingMessage _arg2)
    {
        // Resources are released first, then the instance leaves the workspace channel, so no
        // further messages reach it after closing.
        handleObjectOutOfScope();
        PrismMessenger.Workspace(workspaceId).Unregister((object)this);
    }

    /// <summary>
    /// <b>Description: </b>Invoked on receipt of an <c>OpenNamespaceToNamespaceObjectUsagesMessage</c> by <c>WorkspaceService</c> instance.<br />
    /// Opens object usages window.<br />
    /// </summary>
    /// <param name="message"> Received message.</param>
    void IRecipient<OpenNamespaceToNamespaceObjectUsagesMessage>.Receive(OpenNamespaceToNamespaceObjectUsagesMessage message)
    {
        // Both the usage window and its telemetry event run only when the active profile enables
        // FindObjectUsages; otherwise the user gets a feature-unavailable notification instead.
        if (application.ActiveProfile.IsEnabled(PrismFeature.FindObjectUsages))
        {
            FeatureTelemetry.Trigger(TelemetryEventKind.NamespaceToNamespaceObjectUsages, null, null, null);
            var sourceObject = message.SourceObjectSymbol;
            var targetObject = message.TargetObjectSymbol;
            // The search targets the target object's qualified name and is filtered to usages
            // inside the source object only.
            var searchDeclRef = DeclarationReference.NewObjectReference(symbols.Object(targetObject).QualifiedNameReference);
            var options = new DeclarationReferenceSearchOptions(DeclarationTarget.NewSingle(searchDeclRef), FSharpValueOption<int>.NewValueSome(targetObject), SearchObjectFilter.NewSingle(sourceObject), FSharpValueOption<bool>.ValueNone, UsagesLinkFilter.Instance);
            // The window is owned by the parent window of the current WPF application, not by this
            // workspace's window.
            memorySafe.WorkspaceDialogService.UsagesWindow(options, ApplicationWindowExtensions.getParentWindow(System.Windows.Application.Current));
        }
        else
        {
            // The reported feature is the namespace-to-namespace variant, although
            // FindObjectUsages is the flag checked above.
            NotificationViewModelMapExtensions.PrismFeatureUnavailable(viewModel.Notifications, PrismFeature.FindNamespaceToNamespaceObjectUsages);
        }
    }

    /// <summary>
    /// <b>Description: </b>Invoked on receipt of an <c>OpenNamespaceUsageDetailsMessage</c> by <c>WorkspaceService</c> instance.<br />
    /// Opens the namespace usage details dialog for the source and target namespace.<br />
    /// </summary>
    /// <param name="message"> Received message.</param>
    void IRecipient<OpenNamespaceUsageDetailsMessage>.Receive(OpenNamespaceUsageDetailsMessage message)
    {
        // Gated by the same FindObjectUsages flag as the usages window; only the
        // unavailable-feature name differs.
        if (application.ActiveProfile.IsEnabled(PrismFeature.FindObjectUsages))
        {
            memorySafe.WorkspaceDialogService.NamespaceUsageDetailsDialog(message.Source, message.Target);
        }
        else
        {
            NotificationViewModelMapExtensions.PrismFeatureUnavailable(viewModel.Notifications, PrismFeature.FindNamespaceUsageDetails);
        }
    }

    /// <summary>
    /// <b>Description: </b>Invoked on receipt of a <c>NavigateToNamespaceMessage</c> by workspace service.<br />
    /// Browses to namespace identified by message.<br />
    /// </summary>
    /// <param name="message"> Received message.</param>
    void IRecipient<NavigateToNamespaceMessage>.Receive(NavigateToNamespaceMessage message)
    {
        memorySafe.SelectNamespace(message.Namespace);
    }

    /// <summary>
    /// <b>Description: </b>Invoked on receipt of a <c>NavigateToLinkMessage</c> by workspace service.<br />
    /// Hands the link target to the navigator.<br />
    /// </summary>
    /// <param name="message"> Received message.</param>
    void IRecipient<NavigateToLinkMessage>.Receive(NavigateToLinkMessage message)
    {
        // Message-based navigation passes no behavior options, so DereferenceLinkAsync falls back
        // to opening the view without explicit parsing.
        navigator.GoTo(new LinkNavigationOptions(message.Target, null, null));
    }

    /// <summary>
    /// <b>Description: </b>Invoked on receipt of a <c>NavigateToHistoryItemMessage</c> by workspace service.<br />
    /// Navigates to the target of the given history item.<br />
    /// </summary>
    /// <param name="message"> Received message.</param>
    void IRecipient<NavigateToHistoryItemMessage>.Receive(NavigateToHistoryItemMessage message)
    {
        navigator.GoToId(message.Id);
    }

    WorkspaceId IMemoryUnsafeWorkspaceService.Id => workspaceId;

    IPrismService IMemoryUnsafeWorkspaceService.Application => application;

    PrismMessenger IMemoryUnsafeWorkspaceService.Messenger => messenger;

    bool IMemoryUnsafeWorkspaceService.IsMemoryCached => isMemoryCached;

    FSharpValueOption<long> IMemoryUnsafeWorkspaceService.MemoryCacheSize => memoryCacheSize;

    bool IMemoryUnsafeWorkspaceService.IsCurrentModuleSymbolSource => viewModel.IsCurrentModuleSymbolSource;

    Window IMemoryUnsafeWorkspaceService.Window => MemoryManagement.deref(windowRef);

    Mvvm.ViewModels.Windows.IDialogService IMemoryUnsafeWorkspaceService.DialogService => dialogService;

    /// <summary>
    /// A new dialog service is created on each access; it reaches this instance through callbacks
    /// and holds no state of its own.
    /// </summary>
    IWorkspaceDialogService IMemoryUnsafeWorkspaceService.WorkspaceDialogService => new WorkspaceDialogService(new GoToPrismPathCallback(this), new GoToPositionCallback(this), new DialogContextCallback(this));

    IMcpHostService IMemoryUnsafeWorkspaceService.McpHostService => mcpHostService;

    /// <summary>
    /// <b>Description: </b>Get a value indicating whether this instance is disposed. Use vigilantly because value may be obsolete after statement, e.g., <c>match this.IsDisposed with</c> and ensure check occurs atomically.<br />
    /// </summary>
    bool IMemoryUnsafeWorkspaceService.IsDisposed => !usage.IsUsing;

    void IMemoryUnsafeWorkspaceService.ManageCurrentObjectResource(IDisposable resource)
    {
        // Resources added here live only until the next object change or workspace close, when the
        // whole set is disposed.
        currentObjectResources.Add(resource);
    }

    void IMemoryUnsafeWorkspaceService.SelectPage(PrismPageKind kind)
    {
        viewModel.SelectPageByKind(kind, null);
    }

    FSharpOption<PrismPageKind> IMemoryUnsafeWorkspaceService.CurrentPage
    {
        get
        {
            var page = viewModel.CurrentPage;
            if (page == null)
            {
                return null;
            }
            return FSharpOption<PrismPageKind>.Some(page.PageKind);
        }
    }

    void IMemoryUnsafeWorkspaceService.Initialize(IMemorySafeWorkspaceService memorySafeThis)
    {
        memorySafe = memorySafeThis;
        // The memory-safe wrapper is stored before UI initialization, so code run during
        // initialization can already reach it.
        UIThread.Safe<Unit>(new InitializeOnUiThread(this), null);
    }

    FSharpAsync<Unit> IMemoryUnsafeWorkspaceService.NavigateToFileAsync(FilePath filePath, int offset)
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new NavigateToFileBody(this, filePath, offset));
    }

    void IMemoryUnsafeWorkspaceService.Activate()
    {
        // Returns quietly when the window has already been collected or was never created.
        var windowOpt = MemoryManagement.tryDeref(windowRef);
        if (windowOpt == null)
        {
            return;
        }
        var window = windowOpt.Value;
        UIThread.Safe<Unit>(new ActivateWindowOnUiThread(this, window), null);
    }

    Task IMemoryUnsafeWorkspaceService.ShowAsync()
    {
        // Bridges F# async to a Task; the returned task finishes only when the show body completes
        // the source, not when the async merely starts.
        var completion = new TaskCompletionSource();
        var task = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ShowWindowBody(this, completion));
        // Starts the work on the thread pool, so the caller gets the task back without waiting.
        FSharpAsync.Start(task, null);
        return completion.Task;
    }

    FSharpAsync<Unit> IMemoryUnsafeWorkspaceService.CloseAsync()
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new CloseWorkspaceBody(this));
    }

    FSharpAsync<Unit> IMemoryUnsafeWorkspaceService.ForceCloseAsync()
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ForceCloseBody(this));
    }

    FSharpAsync<Unit> IMemoryUnsafeWorkspaceService.ReopenAsync()
    {
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ReopenBody(this));
    }

    /// <summary>
    /// The translation source language is always en-US; only the target language follows the view
    /// model.
    /// </summary>
    LanguageTag IMemoryUnsafeWorkspaceService.TranslationSourceLanguage => new LanguageTag("en-US");

    FSharpValueOption<LanguageTag> IMemoryUnsafeWorkspaceService.TranslationTargetLanguage => viewModel.SelectedTranslationLanguageTag;

    WorkspaceLanguageTranslationIndexAgent IMemoryUnsafeWorkspaceService.LanguageTranslationIndex => languageTranslationIndexAgent;

    FSharpOption<ICodeGraphService> IMemoryUnsafeWorkspaceService.ActiveGraphService
    {
        get
        {
            // The view model may still be null here, so both graph properties return None instead
            // of throwing.
            var workspaceViewModel = viewModel;
            if (workspaceViewModel == null)
            {
                return null;
            }
            var activeService = workspaceViewModel.WorkspaceCodeGraph.ActiveService;
            if (activeService == null)
            {
                return null;
            }
            return FSharpOption<ICodeGraphService>.Some(activeService.Service);
        }
    }

    FSharpOption<ICodeGraphService> IMemoryUnsafeWorkspaceService.McpGraphService
    {
        get
        {
            var workspaceViewModel = viewModel;
            if (workspaceViewModel == null)
            {
                return null;
            }
            return workspaceViewModel.WorkspaceCodeGraph.McpGraphService;
        }
    }

    OperationsViewModel IMemoryUnsafeWorkspaceService.Operations => viewModel.Operations;

    NotificationCollectionViewModel IMemoryUnsafeWorkspaceService.Notifications => viewModel.Notifications;

    INavigator IMemoryUnsafeWorkspaceService.Navigator => navigator;

    PrismViewChoice IMemoryUnsafeWorkspaceService.ViewChoice
    {
        get => viewModel.ViewChoice;
        set => viewModel.ViewChoice = value;
    }

    /// <summary>
    /// <b>Description: </b>Unsafe navigation.<br />
    /// </summary>
    /// <remarks>
    /// <u>This should NOT be called from event handler.</u> Instead a
    /// <see cref="NavigateToLinkMessage" />
    /// should be sent to the workspace's messenger, which will be processed on the UI thread.
    /// </remarks>
    /// <param name="options"> Link navigation options.</param>
    void IMemoryUnsafeWorkspaceService.NavigateToLink(LinkNavigationOptions options)
    {
        // Fire-and-forget: the caller gets no result and no exception from this navigation.
        var task = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new NavigateToLinkBody(this, options));
        FSharpAsync.Start(task, null);
    }

    FSharpAsync<Unit> IMemoryUnsafeWorkspaceService.NavigateToLinkAsync(LinkNavigationOptions options)
    {
        return DereferenceLinkAsync(options);
    }

    FSharpAsync<Unit> IMemoryUnsafeWorkspaceService.NavigateToPathAsync(Vallavan.Syntax.PrismPath.PrismPath path, [OptionalArgument] FSharpOption<LinkNavigationBehaviorOptions> options)
    {
        // The success flag is dropped; callers that need to know whether navigation succeeded use
        // TryNavigateToPathAsync.
        return FSharpAsync.Ignore<bool>(TryNavigateToPathAsync(path, options));
    }

    [CompilationArgumentCounts(new int[]
    {
        1,
        1
    })]
    void IMemoryUnsafeWorkspaceService.RegisterLink(Link link, ITreeNode node)
    {
        localNavRegistry.RegisterLink(link, node);
    }

    bool IMemoryUnsafeWorkspaceService.HasLinkRegistrationErrors => localNavRegistry.HasErrors;

    void IMemoryUnsafeWorkspaceService.ShowLinkRegistrationErrors()
    {
        // Requires a current object: with none, Value on the empty symbol option throws.
        int objectSymbol = currentObject.symbol.Value;
        localNavRegistry.ShowErrors(symbols.Object(objectSymbol).QualifiedNameReference);
    }

    bool IMemoryUnsafeWorkspaceService.IsCodeLineMarkRegistered(int @object, int absoluteStartIndex)
    {
        return viewModel.IsCodeLineMarked(@object, absoluteStartIndex);
    }

    void IMemoryUnsafeWorkspaceService.GoToPositionInSourceView(int position)
    {
        var task = WorkspaceSourceView.goToPositionInSourceViewAsync(DialogContext(), position, null, null);
        // StartImmediate runs the first part of the work synchronously on the calling thread,
        // which should be the UI thread, unlike the Start used for links.
        FSharpAsync.StartImmediate(task, null);
    }

    void IMemoryUnsafeWorkspaceService.GoToRangeInSourceView(int position, int length)
    {
        var task = WorkspaceSourceView.goToRangeInSourceViewAsync(DialogContext(), position, length);
        FSharpAsync.StartImmediate(task, null);
    }

    void IMemoryUnsafeWorkspaceService.GotoLineInVSCode(string filePath, int lineNo)
    {
        WorkspaceSourceView.gotoLineInVSCode(DialogContext(), filePath, lineNo);
    }

    void IMemoryUnsafeWorkspaceService.GotoLineInVSCode(Module moduleDef, ObjectType objType, FSharpValueOption<int> objId, string objName, int lineNo)
    {
        WorkspaceSourceView.gotoModuleInVSCode(DialogContext(), moduleDef, objType, objId, objName, lineNo);
    }

    FSharpList<Tuple<ObjectOpenStage, double>> IMemoryUnsafeWorkspaceService.LastOpenStages => lastOpenStages;

    /// <summary>
    /// <b>Description: </b>Source path used to open the workspace.<br />
    /// </summary>
    string IMemoryUnsafeWorkspaceService.Source
    {
        get => source;
        set => Set(ref source, value, "Source");
    }

    FSharpOption<SourceFileInfo> IMemoryUnsafeWorkspaceService.TryObjectSource(int symbol)
    {
        return currentObject.TrySource(symbol);
    }

    /// <summary>
    /// <b>Description: </b>Current object reference that represents qualified name of object displayed.<br />
    /// </summary>
    FSharpOption<QualifiedObjectReference> IMemoryUnsafeWorkspaceService.CurrentObjectReference
    {
        get
        {
            var symbolOpt = currentObject.symbol;
            if (symbolOpt == null)
            {
                return null;
            }
            var objectSymbol = symbolOpt.Value;
            return FSharpOption<QualifiedObjectReference>.Some(symbols.Object(objectSymbol).QualifiedNameReference);
        }
    }

    /// <summary>
    /// <b>Description: </b>Symbol of the current object in the workspace.<br />
    /// </summary>
    FSharpValueOption<int> IMemoryUnsafeWorkspaceService.CurrentObjectSymbol
    {
        get
        {
            var symbolOpt = currentObject.symbol;
            if (symbolOpt == null)
            {
                return FSharpValueOption<int>.ValueNone;
            }
            return FSharpValueOption<int>.NewValueSome(symbolOpt.Value);
        }
    }

    void IMemoryUnsafeWorkspaceService.SelectModule(Guid moduleId)
    {
        viewModel.SelectModule(moduleId);
    }

    void IMemoryUnsafeWorkspaceService.SelectNamespace(NamespaceName namespaceName)
    {
        viewModel.SelectNamespace(namespaceName);
    }

    FSharpOption<Vallavan.Prism.Mvvm.ViewModels.ViewModel> IMemoryUnsafeWorkspaceService.TryNamespace(NamespaceName namespaceName)
    {
        FSharpOption<INamespaceElementViewModel> namespaceOpt;
        var namespacesPage = viewModel.Namespaces;
        // Forcing the lazy namespaces collection on first lookup builds it if it has not been
        // built yet.
        namespaceOpt = namespacesPage.namespaces.Value.TryGet(namespaceName);
        if (namespaceOpt == null)
        {
            return null;
        }
        var namespaceElement = namespaceOpt.Value;
        // The namespace element is unwrapped to its inner view model, which is cast to the shared
        // ViewModel base type.
        return FSharpOption<Vallavan.Prism.Mvvm.ViewModels.ViewModel>.Some((Vallavan.Prism.Mvvm.ViewModels.ViewModel)namespaceElement.Namespace);
    }

    WorkspaceSymbolIndex IMemoryUnsafeWorkspaceService.Symbols => symbols;

    IWorkspace IMemoryUnsafeWorkspaceService.Workspace => workspace;

    /// <summary>
    /// <b>Description: </b>Get the search filter for the object index.<br />
    /// </summary>
    IdNameFilter IMemoryUnsafeWorkspaceService.ObjectIndexFilter => viewModel.ObjectIndex.Filter.SearchFilter;

    FSharpValueOption<NodePath> IMemoryUnsafeWorkspaceService.TryNodePath(int osym, int localKey, ModuleItem<AlObject> mo)
    {
        return Vallavan.Semantics.PrismPath.PrismPathHelpers.tryNodePath(osym, localKey, mo);
    }

    FSharpAsync<FSharpValueOption<NodePath>> IMemoryUnsafeWorkspaceService.TryNodePathAsync(int osym, int localKey)
    {
        return WorkspacePathUi.tryNodePathByKeyAsync(symbols, osym, localKey);
    }

    FSharpAsync<FSharpValueOption<NodePath>> IMemoryUnsafeWorkspaceService.TryNodePathAsync(DeclarationReference declRef)
    {
        return WorkspacePathUi.tryNodePathAsync(symbols, declRef);
    }

    UIElement IMemoryUnsafeWorkspaceService.GetTypeDefinitionUi(NodePath nodePath, TypeDefinition typeDef)
    {
        // The UI is built on the UI thread even when this is called from another thread, since WPF
        // elements must be created there.
        return UIThread.Safe<UIElement>(new TypeDefinitionUiBuilder(this, nodePath, typeDef), null);
    }

    IEnumerable<UIElement> IMemoryUnsafeWorkspaceService.GetExpressionUi(NodePath nodePath, Expression expr, Position exprPos)
    {
        // As with link errors, a missing current object makes this throw.
        int objectSymbol = currentObject.symbol.Value;
        return WorkspacePathUi.getExpressionUi(memorySafe, objectSymbol, nodePath, expr, exprPos);
    }

    FSharpAsync<object> IMemoryUnsafeWorkspaceService.GetDeclarationPathUiAsync(int osym, int localKey, [OptionalArgument] FSharpOption<bool> compacted)
    {
        return WorkspacePathUi.getDeclarationPathUiByKeyAsync(memorySafe, osym, localKey, compacted);
    }

    object IMemoryUnsafeWorkspaceService.GetDeclarationPathUi(NodePath nodePath, [OptionalArgument] FSharpOption<bool> compacted)
    {
        return WorkspacePathUi.getDeclarationPathUi(memorySafe, nodePath, compacted);
    }

    FSharpAsync<object> IMemoryUnsafeWorkspaceService.GetDeclarationPathUiAsync(DeclarationReference declRef, [OptionalArgument] FSharpOption<DeclarationReference> secondaryDeclRef, [OptionalArgument] FSharpOption<bool> compacted)
    {
        return WorkspacePathUi.getDeclarationPathUiAsync(DialogContext(), declRef, secondaryDeclRef, compacted);
    }

    FSharpOption<DeclarationReference> IMemoryUnsafeWorkspaceService.TryDeclarationReference(NavigationKey key)
    {
        return localNavRegistry.TryDeclarationReference(key);
    }

    QualifiedNameFormat IMemoryUnsafeWorkspaceService.QualifiedNameFormat => viewModel.QualifiedNameFormat;

    IObjectReferenceViewModel IMemoryUnsafeWorkspaceService.GetObjectReference(int objectSymbol)
    {
        return viewModel.GetObjectReference(objectSymbol);
    }

    WorkspaceSourceRef IMemoryUnsafeWorkspaceService.WorkspaceSource => workspaceSourceRef;

    /// <summary>
    /// <b>Description: </b>Handle VSCode error.<br />
    /// </summary>
    internal void handleVsCodeError(VsCodeHelper.VsCodeHelperError vsCodeError)
    {
        // Launch errors produce no notification; only a missing code command file is reported to
        // the user.
        if (vsCodeError is VsCodeHelper.VsCodeHelperError.LaunchErrorCase)
        {
            // ignore
        }
        else
        {
            // The cast assumes CodeCmdSetupError is the only other case of the error union.
            var e = (VsCodeHelper.VsCodeHelperError.CodeCmdSetupError)vsCodeError;
            var filePath = e._filePath;
            _ = NotificationViewModelMapExtensions.ErrorF(viewModel.Notifications, "Visual Studio Code setup error", FSharpOption<string>.Some($"The file {filePath} does not exist. Please correct your Prism settings."), null, null, null, null, null);
        }
    }

    /// <summary>
    /// <b>Description: </b>The current object went out of scope; dispose its resources and start a fresh resource set.<br />
    /// </summary>
    internal void handleObjectOutOfScope()
    {
        logger.Verbose("Object changed, refreshing current object resources");
        try
        {
            // A new empty set replaces the disposed one, so later ManageCurrentObjectResource
            // calls still succeed; if Dispose throws, the old disposed set stays in place and the
            // error is only logged.
            currentObjectResources.Dispose();
            currentObjectResources = new CompositeDisposable();
        }
        catch (Exception ex)
        {
            logger.Error(ex, "Error while refreshing current object resources");
        }
    }
}
