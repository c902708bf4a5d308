/*
 * Declares the contract for a single open workspace's service, through which other code reaches
 * the workspace's window, dialogs, indexes, navigation, code-line marks, reports and UI
 * automation. It also declares a byte-backed enum of window kinds. The interface raises
 * property-change notifications and is disposed asynchronously through IAsyncDisposable, with
 * IsDisposed reporting that state. Most long-running members return FSharpAsync, which does no
 * work until the caller starts or awaits it. Absent values are expressed with F# option and
 * value-option types rather than nullable references.
 */
using ModuleDefinition = global::Vallavan.Workspace.Module;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Microsoft.Extensions.ObjectPool;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.FileSystem;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Index.Xliff;
using Vallavan.Prism.Mvvm.ViewModels.Operation;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Notification;
using Vallavan.Semantics;
using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using Vallavan.Syntax.PrismPath;
using Vallavan.Syntax.Xliff;
using Vallavan.Workspace;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

namespace Vallavan.Prism
{
    /// <summary>
    /// Because it extends IAsyncDisposable, an owner releases it with await DisposeAsync rather
    /// than a synchronous Dispose call.
    /// </summary>
    public interface IWorkspaceService : INotifyPropertyChanged, IAsyncDisposable
    {
        /// service context may need a unique identifier within an application, e.g. to support load/save layout operations
        Ulid Id { get; }

        IPrismService Application { get; }
        bool IsMemoryCached { get; }
        Window Window { get; }
        IDialogService DialogService { get; }
        /// <summary>
        /// Builders taken from the pool with Get are reused only if they are handed back with
        /// Return; a builder that is never returned is simply not recycled.
        /// </summary>
        ObjectPool<TranslationIdBuilder> TranslationIdBuilderPool { get; }
        bool IsDisposed { get; }

        // resource management
        void ManageCurrentObjectResource(IDisposable resource);

        // user action invocations

        // 1. lifetime

        // notifications
        event FSharpHandler<Unit> Closed;

        /// <summary>
        /// FSharpHandler delegates receive the sender plus the NavigationOptions value, so
        /// subscribers learn how the object change was requested.
        /// </summary>
        event FSharpHandler<NavigationOptions> ObjectChanged;

        /// <summary>
        /// The payload is Unit, so handlers get nothing beyond the sender.
        /// </summary>
        event FSharpHandler<Unit> CheckRepositoryUpdate;

        // methods
        void Initialize();
        FSharpAsync<Unit> NavigateToAsync(FilePath source, int lineNo);
        void Activate();
        /// <summary>
        /// Unlike the neighbouring lifetime members, this returns a .NET Task, so C# callers can
        /// await it directly without converting from FSharpAsync.
        /// </summary>
        System.Threading.Tasks.Task ShowAsync();
        FSharpAsync<Unit> ReopenAsync();
        FSharpAsync<Unit> CloseAsync();
        /// <summary>
        /// Like ReopenAsync and CloseAsync, this only builds an F# async computation; nothing
        /// happens until that computation is run.
        /// </summary>
        FSharpAsync<Unit> ForceCloseAsync();
        void UpdateLicenseStatus();

        // properties
        LanguageTag TranslationSourceLanguage { get; }
        /// <summary>
        /// The target language is a value option, while the source language is a plain LanguageTag.
        /// </summary>
        FSharpValueOption<LanguageTag> TranslationTargetLanguage { get; }
        WorkspaceLanguageTranslationIndexAgent LanguageTranslationIndex { get; }

        /// <summary>
        /// GraphService is an F# option, so callers must match on None before using the graph.
        /// </summary>
        FSharpOption<Graph.ICodeGraphService> GraphService { get; }

        void OnGraphServiceChanged();

        OperationsViewModel Operations { get; }

        NotificationCollectionViewModel Notifications { get; }

        /// <summary>
        /// Settable, unlike CurrentPage, which is read-only and changes only through SelectPage.
        /// </summary>
        PrismViewChoice ViewChoice { get; set; }
        void SelectPage(PrismPageKind page);
        FSharpOption<PrismPageKind> CurrentPage { get; }

        INavigator Navigator { get; }

        // object ref resolution
        void Dereference(NavigationOptions options);
        FSharpAsync<Unit> DereferenceAsync(NavigationOptions options);
        /// <summary>
        /// The options parameter is marked OptionalArgument, so F# callers may omit it; C# callers
        /// pass an FSharpOption, where null is how None is represented at runtime.
        /// </summary>
        FSharpAsync<Unit> DereferencePathAsync(PrismPath path, [OptionalArgument] FSharpOption<NavigationBehaviorOptions> options);

        // code editor and code analysis
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        void RegisterLink(Link link, ITreeNode node);
        /// <summary>
        /// A mark is keyed by a code-line id and a line, and the query below takes the same pair.
        /// </summary>
        void RegisterCodeLineMark(int codeLineId, int line, bool isHome);
        bool IsCodeLineMarkRegistered(int linkId, int line);
        void ClearCodeLineMarkRegistrations(FSharpOption<int> codeLineId);

        bool HasLinkRegistrationErrors { get; }
        void ShowLinkRegistrationErrors();

        // code editor
        void GotoLineInVSCode(string filePath, int lineNo);
        /// <summary>
        /// This overload identifies the target by module, object type, optional numeric id and name
        /// instead of a file path; objId is a value option, so an object can be named without an
        /// id.
        /// </summary>
        void GotoLineInVSCode(ModuleDefinition moduleDef, ObjectType objType, FSharpValueOption<int> objId, string objName, int lineNo);
        void GoToPositionInSourceView(int position);
        /// <summary>
        /// The range is given as a start and a length, so, for example, position 120 with length 15
        /// spans characters 120 through 134.
        /// </summary>
        void GoToRangeInSourceView(int position, int length);
        string Source { get; set; }
        SourceFileInfo ObjectSource(int objId);
        FSharpOption<QualifiedObjectReference> CurrentObjectReference { get; }
        FSharpValueOption<int> CurrentObjectSymbol { get; }
        bool IsCurrentModuleSymbolSource { get; }

        // workspace queries
        void SelectModule(Guid moduleId);
        void SelectNamespace(NamespaceName ns);
        FSharpOption<Prism.Mvvm.ViewModels.ViewModel> TryNamespace(NamespaceName ns);
        WorkspaceSymbolIndex Symbols { get; }
        IWorkspace Workspace { get; }
        ObjectFilterEvaluator ObjectIndexFilter { get; }
        /// <summary>
        /// The awaited result is ValueNone when no node path is produced for the reference, so
        /// callers match on it before use.
        /// </summary>
        FSharpAsync<FSharpValueOption<NodePath>> TryNodePathAsync(DeclarationReference reference);
        UIElement GetTypeDefinitionUi(NodePath nodePath, TypeDefinition typeDefinition);
        IEnumerable<UIElement> GetExpressionUi(NodePath nodePath, Syntax.Expression expression, Position position);
        object GetDeclarationUi(NodePath nodePath, [OptionalArgument] FSharpOption<bool> compacted);
        /// <summary>
        /// Both secondary and compacted are optional F# arguments, so a call may pass only the
        /// primary reference.
        /// </summary>
        FSharpAsync<object> GetDeclarationUiAsync(DeclarationReference primary, [OptionalArgument] FSharpOption<DeclarationReference> secondary, [OptionalArgument] FSharpOption<bool> compacted);
        FSharpOption<DeclarationReference> TryDeclarationReference(NavigationKey key);

        // source dependencies
        QualifiedNameFormat QualifiedNameFormat { get; }

        // object references
        IObjectReferenceViewModel GetObjectReference(int objId);
        /// <summary>
        /// The filter is an F# function over object ids and the favourites are an F# list of ids;
        /// the chosen id comes back directly as a value option rather than through an async result.
        /// </summary>
        FSharpValueOption<int> OpenObjectPicker(string title, [OptionalArgument] FSharpOption<FSharpFunc<int, bool>> filter, [OptionalArgument] FSharpOption<FSharpList<int>> favourites, [OptionalArgument] FSharpOption<string> searchExpression);

        // dialogs
        void UsagesWindow(DeclarationReferenceSearchOptions options, [OptionalArgument] FSharpOption<Window> ownerWindow);
        void FlowsWindow(FlowOptions options);
        /// <summary>
        /// The node id is a long while object ids elsewhere in this interface are int; limit is
        /// optional.
        /// </summary>
        void ProceduralGraphWindow(long nodeId, License.FlowDirection direction, [OptionalArgument] FSharpOption<int> limit);
        void BuiltInFunctionSearchWindow(QualifiedObjectReference targetObjectRef);
        /// <summary>
        /// Source and target tables are passed as int ids, and the module search start is an
        /// optional Guid.
        /// </summary>
        void OpenTransferFieldsDialog(int sourceTable, int targetTable, [OptionalArgument] FSharpOption<Guid> searchFromModuleId);

        // menu command execution
        void GoToPositionDialog();
        void GoToPrismPathDialog();
        void FreeTextSearchDialog(SearchScopeEnum scope);
        void SearchFieldsDialog();
        void WorkspaceExplorerDialog();
        void SearchProceduresDialog();
        void SearchPublishersDialog();

        void ExploreWorkspacePath();

        // atlas library
        void ModuleDependencyGraph([OptionalArgument] FSharpOption<Guid> moduleId);

        // vs code library
        Prism.Mvvm.ViewModels.ViewModel GetModuleDependencyGraph([OptionalArgument] FSharpOption<Guid> focusModule);

        // codeview helper
        void NamespaceUsageDetailsDialog(NamespaceName source, NamespaceName target);

        // workspace library
        void WorkspaceDetails();
        void ExploreTableRelations(int table);

        void ExploreOutline();

        void SaveObjectDependenciesDialog();
        void SaveUnreferencedObjectsDialog();
        void SaveOnPremProcedureUsagesDialog();

        /// <summary>
        /// Takes the nodes of a trace as an array, plus the single node to highlight and the title
        /// for the new window.
        /// </summary>
        void CodeFragmentWindow(ITreeNode[] trace, ITreeNode nodeToHighlight, string newTitle);

        // active document library
        void OpenDependencyWindow();
        void SaveDependenciesDialog();
        void SaveNameResolutionDialog();
        void SaveUnresolvedNamesDialog();
        void SaveObjectAstDialog();
        void SaveUsagesDialog();

        // dev: maintenance
        void DumpSymbolIndex();

        // ui automation
        FSharpAsync<UIAutomationReport> GenerateUIAutomationReportAsync(bool internalNavigation, bool includeSystemInfo);
        /// <summary>
        /// Generate returns the report to the caller, while the Export members below write a report
        /// to the given Uri.
        /// </summary>
        void UIAutomation(bool internalNavigation);
        FSharpAsync<Unit> ExportUIAutomationReportAsync(Uri outputFile, bool internalNavigation);
        /// <summary>
        /// The object is identified by module Guid, object type and name rather than by numeric id.
        /// </summary>
        FSharpAsync<Unit> ExportFindUsagesReportAsync(Uri outputFile, Guid moduleId, ObjectType objectType, string objectName);

        /// <summary>
        /// The same WorkspaceSourceRef type is what ITelemetryContext.TryFindSourceRef looks up by
        /// workspace Ulid.
        /// </summary>
        WorkspaceSourceRef WorkspaceSource { get; }
    }

    /// Window Kind is collected for telemetric purposes. Change with caution since it might change the desired semantics of the collected data
    /// Do not change the order of items in the following list since it may interpret the entry counters collected in the past telemetrics database incorrectly:
    public enum WindowKind : byte
    {
        /// <summary>
        /// Each value is set explicitly and numbers are skipped (4–7, 13, 16–18, 20–22, 25, 27–29),
        /// so a kind's stored number comes from its initializer, not its position. A byte backs the
        /// enum, so values must stay within 0–255.
        /// </summary>
        NavigationWindow = 0,
        MainWindow = 1,
        WorkspaceWindow = 2,
        TelemetryConsentWindow = 3,
        ExceptionMessageWindow = 8,
        WorkspaceLoaderWindow = 9,
        GoToPositionWindow = 10,
        GoToPrismPathWindow = 11,
        TableNodePickerWindow = 12,
        FeedbackWindow = 14,
        TrialLicenseRequestWindow = 15,
        ProceduralGraphWindow = 19,
        TransferFieldsWindow = 23,
        ExploreTableRelationsWindow = 24,
        WorkspaceDetailsWindow = 26,
        ExploreFileProviderWindow = 30,
        ExploreOutlineWindow = 31,
        SettingsWindow = 32,
        ActivationWindow = 33,
        WindowsAdjustmentWindow = 34,
        CodeFragmentWindow = 35,
        ObjectDependencyWindow = 36,
        UploadToAzureWindow = 37,
        GenerateRdfGraphWindow = 38,
        SparqlWindow = 39,
        ProgressWindow = 40,
        DesignWindow = 41,
        OpenFromServiceWindow = 42,
        ConnectToServiceWindow = 43,
        DownloadSymbolsProgressWindow = 44,
        MessageWindow = 45,
        EventSubscriberSourceGeneratorWindow = 46,
        /// <summary>
        /// This is the highest value assigned so far.
        /// </summary>
        ServiceTierView = 47,
    }
}
