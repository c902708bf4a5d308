/*
 * Forwards the IWorkspaceService members to an implementation held only through a weak reference,
 * so the proxy itself never keeps that implementation alive. Almost every member calls resolve()
 * afresh, then passes arguments and results straight through. F# async workflows come back as the
 * implementation produced them, so their work runs when the caller starts them. Event accessors
 * attach and detach handlers on the resolved implementation rather than on the proxy. Id and
 * IsDisposed are answered without resolve(). Dispose disposes the implementation first and only
 * then sets the weak reference's target to null.
 */
namespace Vallavan.Prism;

using Microsoft.Extensions.ObjectPool;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Controls;
using Vallavan.FileSystem;
using Vallavan.Graph;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Index.Xliff;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Remoting;
using Vallavan.Semantics;
using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Workspace;
using Vallavan.Syntax;
using Vallavan.Syntax.Xliff;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using Vallavan.Prism.Mvvm.Interfaces;
using Expression = Vallavan.Syntax.Expression;

/// <summary>
/// A proxy object for an <see cref="IWorkspaceService" /> in the background process,
/// passed as a URL reference to the foreground process, which allows the foreground
/// to call the background process by way of the proxy.
/// </summary>
[Serializable]
public sealed partial class WorkspaceServiceResource : IWorkspaceService
{
    /// <summary>
    /// Weak handle to the proxied implementation. It does not stop the target from being collected,
    /// so something else must hold a strong reference for the proxy to keep working.
    /// ClearInternalWeakReference and Dispose set its target to null.
    /// </summary>
    internal WeakReference<IWorkspaceService> impl;
    /// <summary>
    /// Returned by Id directly, without touching impl, so the identifier stays readable after the
    /// target has been cleared or collected.
    /// </summary>
    internal Ulid workspaceId;
    /// <summary>
    /// Only Dispose uses this logger, to record that the proxy was disposed.
    /// </summary>
    internal ILogger logger;

    /// <summary>
    /// Create a workspace service resource instance from the original, proxied implementation
    /// of the <see cref="IWorkspaceService" /> interface. This constructor is for internal use
    /// only. Call the <see cref="M:Vallavan.Prism.WorkspaceService.AsRemotableResource" />
    /// method to make an instance of <see cref="WorkspaceServiceResource" />, which proxies
    /// the service back to the remote domain.
    /// </summary>
    /// <param name="impl">The original service implementation.</param>
    public static WorkspaceServiceResource Of(IWorkspaceService impl) =>
        new WorkspaceServiceResource(new WeakReference<IWorkspaceService>(impl));

    /// <summary>
    /// The underlying op impl. Use of this member is not recommended, and is potentially
    /// unsafe, as it disables the weak references to the impl, rendering them undisposable.
    /// </summary>
    public IWorkspaceService Unsafe => resolve();

    /// <summary>
    /// Set the internal weak reference to null, so as to make the impl an orphan.
    /// </summary>
    public void ClearInternalWeakReference() => impl.SetTarget(null);

    Ulid IWorkspaceService.Id => workspaceId;

    /// <summary>
    /// Like most members below, this resolves the implementation on each call instead of caching
    /// it, so the proxy keeps no strong reference beyond the call itself.
    /// </summary>
    void IWorkspaceService.Activate() => resolve().Activate();

    IPrismService IWorkspaceService.Application => resolve().Application;

    /// <summary>
    /// The resource is passed through as given, and the proxy keeps no reference of its own to it.
    /// </summary>
    void IWorkspaceService.ManageCurrentObjectResource(IDisposable resource) =>
        resolve().ManageCurrentObjectResource(resource);

    /// <summary>
    /// The handler is added to the implementation's event, so the implementation holds the delegate
    /// and the proxy holds nothing. Remove resolves again and must reach the same implementation
    /// for -= to find the handler that was added.
    /// </summary>
    event FSharpHandler<NavigationOptions> IWorkspaceService.ObjectChanged
    {
        add
        {
            var inner = resolve();
            inner.ObjectChanged += value;
        }
        remove
        {
            var inner = resolve();
            inner.ObjectChanged -= value;
        }
    }

    /// <summary>
    /// Same relay as ObjectChanged: Closed subscribers are attached directly to the
    /// implementation's event, and the proxy only forwards add and remove.
    /// </summary>
    event FSharpHandler<Unit> IWorkspaceService.Closed
    {
        add
        {
            var inner = resolve();
            inner.Closed += value;
        }
        remove
        {
            var inner = resolve();
            inner.Closed -= value;
        }
    }

    /// <summary>
    /// Same relay again: CheckRepositoryUpdate handlers live on the implementation's event, not on
    /// the proxy.
    /// </summary>
    event FSharpHandler<Unit> IWorkspaceService.CheckRepositoryUpdate
    {
        add
        {
            var inner = resolve();
            inner.CheckRepositoryUpdate += value;
        }
        remove
        {
            var inner = resolve();
            inner.CheckRepositoryUpdate -= value;
        }
    }

    /// <summary>
    /// The F# option is forwarded untouched; in F# option encoding a null reference is None, so
    /// None reaches the implementation as null.
    /// </summary>
    void IWorkspaceService.ClearCodeLineMarkRegistrations(FSharpOption<int> osym) =>
        resolve().ClearCodeLineMarkRegistrations(osym);

    /// <summary>
    /// The implementation is resolved once, when the workflow is requested, not when it runs, and
    /// its workflow is returned unchanged.
    /// </summary>
    FSharpAsync<Unit> IWorkspaceService.CloseAsync()
    {
        var inner = resolve();
        return inner.CloseAsync();
    }

    void IWorkspaceService.CodeFragmentWindow(ITreeNode[] arg1, ITreeNode arg2, string arg3) =>
        resolve().CodeFragmentWindow(arg1, arg2, arg3);

    FSharpOption<QualifiedObjectReference> IWorkspaceService.CurrentObjectReference => resolve().CurrentObjectReference;

    FSharpValueOption<int> IWorkspaceService.CurrentObjectSymbol => resolve().CurrentObjectSymbol;

    void IWorkspaceService.Dereference(NavigationOptions arg1) =>
        resolve().Dereference(arg1);

    FSharpAsync<Unit> IWorkspaceService.DereferenceAsync(NavigationOptions x)
    {
        var inner = resolve();
        return inner.DereferenceAsync(x);
    }

    /// <summary>
    /// A null option is F# None and is forwarded as null. Otherwise the value is rewrapped in a new
    /// Some, so the implementation receives an option holding the same NavigationBehaviorOptions;
    /// for example, Some(b) in gives Some(b) out.
    /// </summary>
    FSharpAsync<Unit> IWorkspaceService.DereferencePathAsync(Vallavan.Syntax.PrismPath.PrismPath x, FSharpOption<NavigationBehaviorOptions> o)
    {
        var inner = resolve();
        if (o == null)
        {
            return inner.DereferencePathAsync(x, null);
        }
        return inner.DereferencePathAsync(x, FSharpOption<NavigationBehaviorOptions>.Some(o.Value));
    }

    IDialogService IWorkspaceService.DialogService => resolve().DialogService;

    /// <summary>
    /// Order matters here. The implementation is disposed while the weak reference can still reach
    /// it, and only afterwards is the target set to null. Reversing the two steps would drop the
    /// proxy's only path to the implementation before disposing it.
    /// </summary>
    void IDisposable.Dispose()
    {
        logger.Information("WorkspaceServiceResource.Dispose()");
        ((IDisposable)resolve()).Dispose();
        impl.SetTarget(null);
    }

    void IWorkspaceService.DumpSymbolIndex() => resolve().DumpSymbolIndex();

    void IWorkspaceService.ExploreOutline() =>
        resolve().ExploreOutline();

    /// <summary>
    /// The table number is passed through unchanged; the proxy neither checks nor translates it.
    /// </summary>
    void IWorkspaceService.ExploreTableRelations(int table) =>
        resolve().ExploreTableRelations(table);

    void IWorkspaceService.ExploreWorkspacePath() =>
        resolve().ExploreWorkspacePath();

    /// <summary>
    /// The report is written by the implementation; the output Uri, module id, object type and name
    /// are only relayed.
    /// </summary>
    FSharpAsync<Unit> IWorkspaceService.ExportFindUsagesReportAsync(Uri outputFile, Guid moduleId, ObjectType objectType, string objectName) =>
        resolve().ExportFindUsagesReportAsync(outputFile, moduleId, objectType, objectName);

    FSharpAsync<Unit> IWorkspaceService.ExportUIAutomationReportAsync(Uri outputFile, bool internalNavigation) =>
        resolve().ExportUIAutomationReportAsync(outputFile, internalNavigation);

    void IWorkspaceService.FlowsWindow(FlowOptions arg1) =>
        resolve().FlowsWindow(arg1);

    /// <summary>
    /// The limit option is passed as given, so None (null) and Some values both reach the
    /// implementation unaltered.
    /// </summary>
    void IWorkspaceService.ProceduralGraphWindow(long nodeId, Vallavan.License.FlowDirection direction, FSharpOption<int> limit)
    {
        var inner = resolve();
        inner.ProceduralGraphWindow(nodeId, direction, limit);
    }

    FSharpAsync<Unit> IWorkspaceService.ForceCloseAsync()
    {
        var inner = resolve();
        return inner.ForceCloseAsync();
    }

    void IWorkspaceService.FreeTextSearchDialog(SearchScopeEnum arg1) =>
        resolve().FreeTextSearchDialog(arg1);

    /// <summary>
    /// Both flags go straight to the implementation, which builds the report; the proxy returns its
    /// workflow without awaiting it.
    /// </summary>
    FSharpAsync<UIAutomationReport> IWorkspaceService.GenerateUIAutomationReportAsync(bool internalNavigation, bool includeSystemInfo)
    {
        var inner = resolve();
        return inner.GenerateUIAutomationReportAsync(internalNavigation, includeSystemInfo);
    }

    FSharpAsync<FSharpValueOption<NodePath>> IWorkspaceService.TryNodePathAsync(DeclarationReference declRef)
    {
        var inner = resolve();
        return inner.TryNodePathAsync(declRef);
    }

    IEnumerable<UIElement> IWorkspaceService.GetExpressionUi(NodePath arg1, Expression arg2, Position arg3) =>
        resolve().GetExpressionUi(arg1, arg2, arg3);

    /// <summary>
    /// Both F# options are forwarded as they are, so a null secondary or compacted argument means
    /// None to the implementation.
    /// </summary>
    FSharpAsync<object> IWorkspaceService.GetDeclarationUiAsync(DeclarationReference primary, FSharpOption<DeclarationReference> secondary, FSharpOption<bool> compacted)
    {
        var inner = resolve();
        return inner.GetDeclarationUiAsync(primary, secondary, compacted);
    }

    object IWorkspaceService.GetDeclarationUi(Vallavan.Semantics.NodePath arg1, FSharpOption<bool> compacted) =>
        resolve().GetDeclarationUi(arg1, compacted);

    /// <summary>
    /// The lookup result, None or Some reference, is returned exactly as the implementation
    /// produced it.
    /// </summary>
    FSharpOption<DeclarationReference> IWorkspaceService.TryDeclarationReference(NavigationKey key)
    {
        var inner = resolve();
        return inner.TryDeclarationReference(key);
    }

    UIElement IWorkspaceService.GetTypeDefinitionUi(NodePath arg1, TypeDefinition arg2) =>
        resolve().GetTypeDefinitionUi(arg1, arg2);

    void IWorkspaceService.GoToPositionDialog() =>
        resolve().GoToPositionDialog();

    void IWorkspaceService.GoToPrismPathDialog() =>
        resolve().GoToPrismPathDialog();

    void IWorkspaceService.GoToPositionInSourceView(int position) =>
        resolve().GoToPositionInSourceView(position);

    /// <summary>
    /// Position and length are relayed as a pair; for example, 120 and 15 reach the implementation
    /// as 120 and 15.
    /// </summary>
    void IWorkspaceService.GoToRangeInSourceView(int position, int length) =>
        resolve().GoToRangeInSourceView(position, length);

    void IWorkspaceService.GotoLineInVSCode(string filePath, int lineNo) =>
        resolve().GotoLineInVSCode(filePath, lineNo);

    FSharpOption<ICodeGraphService> IWorkspaceService.GraphService => resolve().GraphService;

    bool IWorkspaceService.HasLinkRegistrationErrors => resolve().HasLinkRegistrationErrors;

    void IWorkspaceService.Initialize() => resolve().Initialize();

    bool IWorkspaceService.IsCodeLineMarkRegistered(int arg1, int arg2) =>
        resolve().IsCodeLineMarkRegistered(arg1, arg2);

    bool IWorkspaceService.IsCurrentModuleSymbolSource => resolve().IsCurrentModuleSymbolSource;

    /// <summary>
    /// Unlike the other members, this does not call resolve(). It asks MemoryManagement.strongly
    /// for the target and reports true when that lookup yields null; otherwise it returns the
    /// target's own IsDisposed flag.
    /// </summary>
    bool IWorkspaceService.IsDisposed
    {
        get
        {
            var strong = MemoryManagement.strongly(impl);
            if (strong == null)
            {
                return true;
            }
            return strong.Value.IsDisposed;
        }
    }

    bool IWorkspaceService.IsMemoryCached => resolve().IsMemoryCached;

    /// <summary>
    /// The getter and setter each resolve the implementation separately, so a read followed by a
    /// write looks up the target twice and never caches it.
    /// </summary>
    bool IWorkspaceService.IsSolutionViewVisible
    {
        get => resolve().IsSolutionViewVisible;
        set => resolve().IsSolutionViewVisible = value;
    }

    WorkspaceLanguageTranslationIndexAgent IWorkspaceService.LanguageTranslationIndex => resolve().LanguageTranslationIndex;

    void IWorkspaceService.ModuleDependencyGraph(FSharpOption<Guid> moduleId) =>
        resolve().ModuleDependencyGraph(moduleId);

    FSharpAsync<Unit> IWorkspaceService.NavigateToAsync(FilePath arg1, int arg2) =>
        resolve().NavigateToAsync(arg1, arg2);

    INavigator IWorkspaceService.Navigator => resolve().Navigator;

    ObjectFilterEvaluator IWorkspaceService.ObjectFilter => resolve().ObjectFilter;

    SourceFileInfo IWorkspaceService.ObjectSource(int arg1) =>
        resolve().ObjectSource(arg1);

    void IWorkspaceService.OnGraphServiceChanged() => resolve().OnGraphServiceChanged();

    void IWorkspaceService.OpenDependencyWindow() =>
        resolve().OpenDependencyWindow();

    /// <summary>
    /// Both table arguments and the optional module id are relayed unchanged; a null
    /// searchFromModuleId is F# None.
    /// </summary>
    void IWorkspaceService.OpenTransferFieldsDialog(int sourceTableRef, int targetTableRef, FSharpOption<Guid> searchFromModuleId) =>
        resolve().OpenTransferFieldsDialog(sourceTableRef, targetTableRef, searchFromModuleId);

    OperationsViewModel IWorkspaceService.Operations => resolve().Operations;

    NotificationCollectionViewModel IWorkspaceService.Notifications => resolve().Notifications;

    /// <summary>
    /// PropertyChanged subscribers are attached to the implementation's event, so they receive the
    /// notifications the implementation raises, and the proxy raises none of its own.
    /// </summary>
    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    {
        add
        {
            var inner = resolve();
            inner.PropertyChanged += value;
        }
        remove
        {
            var inner = resolve();
            inner.PropertyChanged -= value;
        }
    }

    QualifiedNameFormat IWorkspaceService.QualifiedNameFormat => resolve().QualifiedNameFormat;

    IObjectReferenceViewModel IWorkspaceService.GetObjectReference(int x)
    {
        var inner = resolve();
        return inner.GetObjectReference(x);
    }

    void IWorkspaceService.RegisterCodeLineMark(int arg1, int arg2, bool arg3) =>
        resolve().RegisterCodeLineMark(arg1, arg2, arg3);

    void IWorkspaceService.RegisterLink(Link arg1, ITreeNode arg2) =>
        resolve().RegisterLink(arg1, arg2);

    /// <summary>
    /// Like CloseAsync, this resolves once when the workflow is requested and hands back the
    /// implementation's workflow unchanged.
    /// </summary>
    FSharpAsync<Unit> IWorkspaceService.ReopenAsync()
    {
        var inner = resolve();
        return inner.ReopenAsync();
    }

    void IWorkspaceService.SaveDependenciesDialog() =>
        resolve().SaveDependenciesDialog();

    void IWorkspaceService.SaveNameResolutionDialog() =>
        resolve().SaveNameResolutionDialog();

    void IWorkspaceService.SaveObjectAstDialog() =>
        resolve().SaveObjectAstDialog();

    void IWorkspaceService.SaveObjectDependenciesDialog() =>
        resolve().SaveObjectDependenciesDialog();

    void IWorkspaceService.SaveOnPremProcedureUsagesDialog() =>
        resolve().SaveOnPremProcedureUsagesDialog();

    void IWorkspaceService.SaveUnreferencedObjectsDialog() =>
        resolve().SaveUnreferencedObjectsDialog();

    void IWorkspaceService.SaveUnresolvedNamesDialog() =>
        resolve().SaveUnresolvedNamesDialog();

    void IWorkspaceService.SaveUsagesDialog() =>
        resolve().SaveUsagesDialog();

    void IWorkspaceService.SearchFieldsDialog() =>
        resolve().SearchFieldsDialog();

    void IWorkspaceService.SearchProceduresDialog() =>
        resolve().SearchProceduresDialog();

    void IWorkspaceService.SearchPublishersDialog() =>
        resolve().SearchPublishersDialog();

    void IWorkspaceService.SelectModule(Guid arg1) =>
        resolve().SelectModule(arg1);

    /// <summary>
    /// This is a .NET Task rather than an F# workflow, so it is returned exactly as the
    /// implementation created it.
    /// </summary>
    Task IWorkspaceService.ShowAsync() =>
        resolve().ShowAsync();

    void IWorkspaceService.ShowLinkRegistrationErrors() =>
        resolve().ShowLinkRegistrationErrors();

    /// <summary>
    /// The value is read from and written to the implementation on every access; the proxy keeps no
    /// copy of the choice.
    /// </summary>
    SolutionViewChoice IWorkspaceService.SolutionViewChoice
    {
        get => resolve().SolutionViewChoice;
        set => resolve().SolutionViewChoice = value;
    }

    /// <summary>
    /// Writes go straight to the implementation, and the proxy stores no copy of Source.
    /// </summary>
    string IWorkspaceService.Source
    {
        get => resolve().Source;
        set => resolve().Source = value;
    }

    WorkspaceSymbolIndex IWorkspaceService.Symbols => resolve().Symbols;

    void IWorkspaceService.BuiltInFunctionSearchWindow(QualifiedObjectReference targetObjectRef) =>
        resolve().BuiltInFunctionSearchWindow(targetObjectRef);

    /// <summary>
    /// The pool returned is the implementation's own, so callers renting builders from it work
    /// against that pool directly.
    /// </summary>
    ObjectPool<TranslationIdBuilder> IWorkspaceService.TranslationIdBuilderPool => resolve().TranslationIdBuilderPool;

    LanguageTag IWorkspaceService.TranslationSourceLanguage => resolve().TranslationSourceLanguage;

    FSharpValueOption<LanguageTag> IWorkspaceService.TranslationTargetLanguage => resolve().TranslationTargetLanguage;

    void IWorkspaceService.UIAutomation(bool internalNavigation) => resolve().UIAutomation(internalNavigation);

    void IWorkspaceService.UpdateLicenseStatus() =>
        resolve().UpdateLicenseStatus();

    /// <summary>
    /// The predicate, favourites list and search text are F# values passed unchanged, and the value
    /// option result is returned as produced.
    /// </summary>
    FSharpValueOption<int> IWorkspaceService.OpenObjectPicker(string title, FSharpOption<FSharpFunc<int, bool>> filter, FSharpOption<FSharpList<int>> favourites, FSharpOption<string> searchExpression) =>
        resolve().OpenObjectPicker(title, filter, favourites, searchExpression);

    void IWorkspaceService.UsagesWindow(DeclarationReferenceSearchOptions arg1) => resolve().UsagesWindow(arg1);

    /// <summary>
    /// Both accessors resolve on each use, as with SolutionViewChoice, so the view choice lives
    /// only in the implementation.
    /// </summary>
    PrismViewChoice IWorkspaceService.ViewChoice
    {
        get => resolve().ViewChoice;
        set => resolve().ViewChoice = value;
    }

    /// <summary>
    /// Returns the implementation's Window object itself; a caller holding it keeps its own strong
    /// reference to that window.
    /// </summary>
    Window IWorkspaceService.Window => resolve().Window;

    IWorkspace IWorkspaceService.Workspace => resolve().Workspace;

    void IWorkspaceService.WorkspaceDetails() =>
        resolve().WorkspaceDetails();

    void IWorkspaceService.WorkspaceDiagnosticsDialog() =>
        resolve().WorkspaceDiagnosticsDialog();

    void IWorkspaceService.WorkspaceExplorerDialog() =>
        resolve().WorkspaceExplorerDialog();

    void IWorkspaceService.WorkspaceGraphDiagnosticsDialog() =>
        resolve().WorkspaceGraphDiagnosticsDialog();

    /// <summary>
    /// The last forwarder. Like the rest of the proxy, it keeps no state beyond impl, workspaceId
    /// and logger.
    /// </summary>
    WorkspaceSourceRef IWorkspaceService.WorkspaceSource => resolve().WorkspaceSource;
}
