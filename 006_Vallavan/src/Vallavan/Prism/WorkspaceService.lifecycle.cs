using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Nito.AsyncEx;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.FileSystem;
using Vallavan.Index.Symbol;
using Vallavan.Index.Xliff;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Semantics.PrismPath;
using Vallavan.Services.ModelContextProtocol;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism;

// The workspace service's constructor and the bodies of its navigation and window lifecycle:
// the view model and navigator made on the UI thread once the service has its memory-safe
// wrapper, the workspace window shown and closed, a link's object made the current one.
public sealed partial class WorkspaceService
{
    internal WorkspaceService(WorkspaceId workspaceId, IPrismService application, IAppShell appShell, CodeGraphEphemeralSettingsViewModel graphSettings, WorkspaceSourceRef sourceRef, IWorkspace workspaceAgent, WorkspaceSymbolIndex symbols, IMcpHostService mcpHostService)
    {
        this.workspaceId = workspaceId;
        this.application = application;
        this.appShell = appShell;
        this.graphSettings = graphSettings;
        this.workspaceSourceRef = sourceRef;
        this.workspace = workspaceAgent;
        this.symbols = symbols;
        this.mcpHostService = mcpHostService;
        this.usage = ResourceTracker.CreateSync<WorkspaceService>();
        this.logger = application.Logger.ForContext<WorkspaceService>().ForContext("Workspace", sourceRef.ToString());
        this.cleanup = new CleanupQueue<WorkspaceServiceTag>();
        this.messenger = PrismMessenger.Workspace(workspaceId);
        this.currentObjectResources = new CompositeDisposable();
        this.xamlResources = application.WindowService;
        this.dialogService = application.DialogService;
        this.currentObject = new CurrentObjectContext();
        this.localNavRegistry = new LocalNavigationRegistry(symbols, this.logger);
        this.navigationLock = new AsyncLock();
        this.source = "";
        this.lastOpenStages = FSharpList<Tuple<ObjectOpenStage, double>>.Empty;
        this.windowRef = new WeakReference<Window>(null);
        this.languageTranslationIndexAgent = new WorkspaceLanguageTranslationIndexAgent(symbols);
        this.workspaceSessionManager = application.WorkspaceMetadataManager;
        this.memoryCacheSize = FSharpValueOption<long>.ValueNone;
    }

    /// <summary>
    /// Makes the link's object the current one (for a link shown in its base object, the object it
    /// is shown in): the objects' resources are let go (the object changing message), the object is
    /// recorded, and with openView its page is shown; then the page goes to the place the link names.
    /// A link to no object of this workspace is told to the user. The link navigated from (Source)
    /// is the history's, not a place to go to.
    /// </summary>
    internal async Task<Unit> dereferenceLink(LinkNavigationOptions options, bool openView, bool parseExplicitly)
    {
        var started = DateTime.UtcNow;
        using (await this.navigationLock.LockAsync())
        {
            var qoref = options.Target is Link.ExternalReferenceLink { Item: { ShowInBaseObject: true, ShownIn.IsSome: true } shown }
                ? shown.ShownIn.Value
                : options.Target.ObjectReference;
            var symbol = qoref is null ? FSharpValueOption<int>.ValueNone : this.symbols.TryContextFreeObjectSymbol(qoref);
            if (symbol.IsNone)
            {
                this.logger.Warning("Link {Link} names no object of the workspace", options.Target);
                UIThread.Safe(FuncConvert.FromFunc<Unit, NotificationViewModel>(_ =>
                    NotificationViewModelMapExtensions.Notify(this.viewModel.Notifications, "Object not found",
                        FSharpOption<string>.Some($"{options.Target} names no object of this workspace."), null, null, null, null, null, null)), null);
                return null;
            }
            int objectSymbol = symbol.Value;
            bool changed = this.currentObject.symbol is null || this.currentObject.symbol.Value != objectSymbol;
            if (changed || parseExplicitly)
            {
                this.messenger.Send(new ObjectChangingMessage());
                this.currentObject.symbol = FSharpOption<int>.Some(objectSymbol);
                // The object's file is its source: the text its page shows (Source) and the file a
                // navigation to a file finds the object by.
                var lookup = await FSharpAsync.StartAsTask(ObjectLookup.LookupObjectAsync(this.symbols, objectSymbol), null, null);
                if (lookup.SourceCode.IsSome)
                    this.currentObject.SetSource(objectSymbol, lookup.SourceCode.Value);
                this.source = lookup.SourceCode.IsSome ? await FSharpAsync.StartAsTask(lookup.SourceCode.Value.Source.ReadTextAsync(), null, null) : "";
                this.viewModel.IncrementObjectChangeCount();
                this.presentCurrentObject();
            }
            if (openView)
            {
                UIThread.Safe(FuncConvert.FromFunc<Unit, Unit>(_ =>
                {
                    this.viewModel.SelectPageByKind(PrismPageKind.DesignerPage, null);
                    return null;
                }), null);
            }
            this.lastOpenStages = FSharpList<Tuple<ObjectOpenStage, double>>.Cons(
                Tuple.Create(ObjectOpenStage.Navigation, (DateTime.UtcNow - started).TotalMilliseconds),
                FSharpList<Tuple<ObjectOpenStage, double>>.Empty);
        }
        return await this.goToPlace(options.Target);
    }

    /// <summary>Shows the window and, given an object, goes to it.</summary>
    internal async Task<Unit> show(FSharpOption<QualifiedObjectReference> selectionOpt)
    {
        await ((IMemoryUnsafeWorkspaceService)this).ShowAsync();
        if (selectionOpt != null)
            await FSharpAsync.StartAsTask(this.DereferenceLinkAsync(new LinkNavigationOptions(Link.NewExternalObjectLink(selectionOpt.Value), null, null)), null, null);
        return null;
    }

    /// <summary>
    /// Closes the workspace: asks first when allowed and the settings say so, then tells its view
    /// models it is closing, closes its window and releases what it holds. Gives whether it closed.
    /// </summary>
    internal async Task<bool> close(bool allowConfirm)
    {
        if (this.isClosing)
            return true;
        if (allowConfirm && PrismSettings.Instance.ConfirmClosingObjectStore
            && !this.dialogService.ConfirmDialog("Close workspace", $"Are you sure you wish to close {this.workspaceSourceRef.Path.Name}?"))
            return false;
        this.isClosing = true;
        this.messenger.Send(new WorkspaceClosingMessage());
        UIThread.Safe(FuncConvert.FromFunc<Unit, Unit>(_ =>
        {
            if (!this.windowClosed && MemoryManagement.tryDeref(this.windowRef) is { } window)
                window.Value.Close();
            return null;
        }), null);
        await ((IAsyncDisposable)this).DisposeAsync();
        return true;
    }

    /// <summary>
    /// Goes to the object a Prism path names and, when the path names a member, to the member's
    /// declaration (its name) in the object's source; false when the path names nothing here.
    /// </summary>
    internal async Task<bool> tryNavigateToPath(Vallavan.Syntax.PrismPath.PrismPath path, FSharpOption<LinkNavigationBehaviorOptions> options)
    {
        var resolved = await FSharpAsync.StartAsTask(PrismPathResolution.resolveAsync(path, this.symbols), null, null);
        if (resolved.IsError || resolved.ResultValue == null)
        {
            this.logger.Information("Prism path {Path} names nothing in the workspace", path);
            return false;
        }
        var objectSymbol = resolved.ResultValue.Value.ObjectSymbol;
        var link = Link.NewExternalObjectLink(this.symbols.Object(objectSymbol).QualifiedNameReference);
        await FSharpAsync.StartAsTask(this.DereferenceLinkAsync(new LinkNavigationOptions(link, null, options)), null, null);
        // Declarations without source text (positions from 8388608 up) have no place to go to.
        if (resolved.ResultValue.Value.TryDeclarationIdentifier is { } name && name.Value.Position.StartIndex < 8388608)
            await FSharpAsync.StartAsTask(this.GoToPositionInSourceViewAsync(name.Value.Position.StartIndex, null, null), null, null);
        return true;
    }

    /// <summary>
    /// The object of the index read from the file: the one whose text holds the offset, else the
    /// file's first; none when the index reads no object from the file.
    /// </summary>
    internal static FSharpValueOption<int> objectOfFile(WorkspaceSymbolIndex symbols, FilePath filePath, int offset)
    {
        var unit = symbols.CompilationUnits.FirstOrDefault(u => !u.AlObjects.IsEmpty && string.Equals(u.Filestamp.Path.Value, filePath.Value, PathComparison.Platform.StringComparison));
        if (unit == null)
            return FSharpValueOption<int>.ValueNone;
        var found = unit.AlObjects.FirstOrDefault(o => o.StartPosition.StartIndex <= offset && offset <= o.StopPosition.StopIndex) ?? unit.AlObjects.Head;
        return FSharpValueOption<int>.NewValueSome(found.ObjectSymbol);
    }

    /// <summary>Goes to the object the index reads from the file, then to the offset in its source.</summary>
    internal async Task<Unit> navigateToFile(FilePath filePath, int offset)
    {
        if (objectOfFile(this.symbols, filePath, offset) is { IsSome: true } objectSymbol)
        {
            var link = Link.NewExternalObjectLink(this.symbols.Object(objectSymbol.Value).QualifiedNameReference);
            await FSharpAsync.StartAsTask(this.DereferenceLinkAsync(new LinkNavigationOptions(link, null, null)), null, null);
            await FSharpAsync.StartAsTask(this.GoToPositionInSourceViewAsync(offset, null, null), null, null);
            return null;
        }
        this.logger.Information("No object of the workspace is read from {File}", filePath);
        return null;
    }

    /// <summary>Makes the view model and the navigator, on the UI thread, once the wrapper is known.</summary>
    internal sealed class InitializeOnUiThread(WorkspaceService @this) : FSharpFunc<Unit, Unit>
    {
        public override Unit Invoke(Unit _)
        {
            @this.navigator = new Navigator(@this.memorySafe);
            @this.viewModel = WorkspaceViewModel.New(@this.appShell, @this.graphSettings, @this.memorySafe);
            CleanupQueueExtensions.AddAsyncDisposable(@this.cleanup.WithTag(WorkspaceServiceTag.ViewModel), @this.viewModel);
            return null;
        }
    }

    internal sealed class DereferenceLinkBody(WorkspaceService @this, LinkNavigationOptions options, FSharpRef<bool> openView, FSharpRef<bool> parseExplicitly) : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public override FSharpAsync<Unit> Invoke(Unit _) =>
            FSharpAsync.AwaitTask(@this.dereferenceLink(options, openView.contents, parseExplicitly.contents));
    }

    internal sealed class ShowBody(WorkspaceService @this, FSharpOption<QualifiedObjectReference> selectionOpt) : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public override FSharpAsync<Unit> Invoke(Unit _) => FSharpAsync.AwaitTask(@this.show(selectionOpt));
    }

    internal sealed class CloseBody(WorkspaceService @this, bool allowConfirm) : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public override FSharpAsync<Unit> Invoke(Unit _) => FSharpAsync.Ignore(FSharpAsync.AwaitTask(@this.close(allowConfirm)));
    }

    internal sealed class CloseWorkspaceBody(WorkspaceService @this) : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public override FSharpAsync<Unit> Invoke(Unit _) => FSharpAsync.Ignore(FSharpAsync.AwaitTask(@this.close(true)));
    }

    internal sealed class ForceCloseBody(WorkspaceService @this) : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public override FSharpAsync<Unit> Invoke(Unit _) => FSharpAsync.Ignore(FSharpAsync.AwaitTask(@this.close(false)));
    }

    /// <summary>Closes the workspace without asking and opens its source again.</summary>
    internal sealed class ReopenBody(WorkspaceService @this) : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public override FSharpAsync<Unit> Invoke(Unit _) => FSharpAsync.AwaitTask(reopen());

        async Task<Unit> reopen()
        {
            await @this.close(false);
            await FSharpAsync.StartAsTask(@this.application.OpenWorkspaceAsync(@this.workspaceSourceRef, null), null, null);
            return null;
        }
    }

    internal sealed class TryNavigateToPathBody(WorkspaceService @this, Vallavan.Syntax.PrismPath.PrismPath path, FSharpOption<LinkNavigationBehaviorOptions> options) : FSharpFunc<Unit, FSharpAsync<bool>>
    {
        public override FSharpAsync<bool> Invoke(Unit _) => FSharpAsync.AwaitTask(@this.tryNavigateToPath(path, options));
    }

    internal sealed class NavigateToFileBody(WorkspaceService @this, FilePath filePath, int offset) : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public override FSharpAsync<Unit> Invoke(Unit _) => FSharpAsync.AwaitTask(@this.navigateToFile(filePath, offset));
    }

    /// <summary>Navigation started and not awaited: a failure is logged.</summary>
    internal sealed class NavigateToLinkBody(WorkspaceService @this, LinkNavigationOptions options) : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public override FSharpAsync<Unit> Invoke(Unit _) => FSharpAsync.AwaitTask(run());

        async Task<Unit> run()
        {
            try
            {
                await FSharpAsync.StartAsTask(@this.DereferenceLinkAsync(options), null, null);
            }
            catch (Exception ex)
            {
                @this.logger.Error(ex, "Navigating to {Link} failed", options.Target);
            }
            return null;
        }
    }

    /// <summary>Brings the window to the front, restoring it when minimized.</summary>
    internal sealed class ActivateWindowOnUiThread(WorkspaceService @this, Window window) : FSharpFunc<Unit, Unit>
    {
        public override Unit Invoke(Unit _)
        {
            if (window.WindowState == WindowState.Minimized)
                window.WindowState = WindowState.Normal;
            window.Activate();
            @this.logger.Verbose("Workspace window activated");
            return null;
        }
    }

    /// <summary>
    /// Makes and shows the workspace window (once), with the view model as its data context;
    /// closing the window closes the workspace.
    /// </summary>
    internal sealed class ShowWindowBody(WorkspaceService @this, TaskCompletionSource completion) : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
        public override FSharpAsync<Unit> Invoke(Unit _)
        {
            try
            {
                UIThread.Safe(FuncConvert.FromFunc<Unit, Unit>(__ =>
                {
                    if (MemoryManagement.tryDeref(@this.windowRef) is { } shown)
                    {
                        shown.Value.Activate();
                        return null;
                    }
                    var window = @this.xamlResources.GetWindow(PrismWindowKind.WorkspaceWindow);
                    window.DataContext = @this.viewModel;
                    @this.windowRef.SetTarget(window);
                    window.Closed += (_, _) =>
                    {
                        @this.windowClosed = true;
                        if (!@this.isClosing)
                            FSharpAsync.Start(@this.CloseAsync(false), null);
                    };
                    window.Show();
                    return null;
                }), null);
                completion.TrySetResult();
            }
            catch (Exception ex)
            {
                completion.TrySetException(ex);
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }
    }

    /// <summary>Releases what the service holds: the current object's resources, then its cleanups in reverse order.</summary>
    internal sealed class DisposeBody(WorkspaceService @this) : FSharpFunc<Unit, Task<Unit>>
    {
        public override Task<Unit> Invoke(Unit _) => run();

        async Task<Unit> run()
        {
            @this.currentObjectResources.Dispose();
            await FSharpAsync.StartAsTask(@this.cleanup.DisposeAsync(), null, null);
            @this.logger.Debug("Workspace service disposed");
            return null;
        }
    }

    /// <summary>The dialog service's way to a Prism path: this workspace's navigation.</summary>
    internal sealed class GoToPrismPathCallback(WorkspaceService @this) : FSharpFunc<Vallavan.Syntax.PrismPath.PrismPath, FSharpAsync<bool>>
    {
        public override FSharpAsync<bool> Invoke(Vallavan.Syntax.PrismPath.PrismPath path) => @this.TryNavigateToPathAsync(path, null);
    }

    /// <summary>The dialog service's way to a position in the source view.</summary>
    internal sealed class GoToPositionCallback(WorkspaceService @this) : FSharpFunc<int, bool>
    {
        public override bool Invoke(int position)
        {
            ((IMemoryUnsafeWorkspaceService)@this).GoToPositionInSourceView(position);
            return true;
        }
    }

    /// <summary>The dialog service's context: the workspace as it is when a dialog opens.</summary>
    internal sealed class DialogContextCallback(WorkspaceService @this) : FSharpFunc<Unit, WorkspaceDialogContext>
    {
        public override WorkspaceDialogContext Invoke(Unit _) => @this.DialogContext();
    }

    /// <summary>The usages the namespace-to-namespace usages window lists: every link (the object filter narrows them).</summary>
    internal sealed class UsagesLinkFilter : FSharpFunc<Link, bool>
    {
        internal static readonly UsagesLinkFilter Instance = new();

        public override bool Invoke(Link link) => true;
    }

    /// <summary>A type definition as its text, for the tooltips that show one.</summary>
    internal sealed class TypeDefinitionUiBuilder(WorkspaceService @this, NodePath nodePath, TypeDefinition typeDef) : FSharpFunc<Unit, UIElement>
    {
        public override UIElement Invoke(Unit _) => new TextBlock { Text = typeDef.ToString(), ToolTip = nodePath.ToString() };
    }
}
