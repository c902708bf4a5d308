/*
 * Declares the shared contracts of the Prism UI layer: a metrics facade that forwards to
 * MetricsStartup.Values, service interfaces for the application (IPrismService), its windows,
 * workspace dialogs, feature metrics, navigation history and a single open workspace, plus enums
 * used as view-model options and two small WPF text helpers. IPrismService lists open workspaces
 * as IMemorySafeWorkspaceService, while IMemoryUnsafeWorkspaceService receives such an object
 * through Initialize and points back to the application through Application. Optional F# arguments
 * appear as FSharpOption parameters, which C# callers pass as null for None. FSharpAsync results
 * are cold and run only when started, whereas Task results are already running when returned.
 */
using System;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism
{
    /// <summary>
    /// Static facade over the metrics instruments; RequireQualifiedAccess makes F# callers write
    /// PrismCoreMetrics.X instead of opening the module. Every property reads MetricsStartup.Values
    /// on each access and keeps no copy, so it returns whatever that holder carries at the moment
    /// of the call.
    /// </summary>
    [RequireQualifiedAccess]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class PrismCoreMetrics
    {
        /// <summary>
        /// Only this member is marked CanBeNull, so code in this assembly must handle a missing
        /// Meter, while the public counters below are marked NotNull.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        internal static System.Diagnostics.Metrics.Meter meter
        {
            get
            {
                // No field here caches the value; the lookup goes through MetricsStartup.Values on
                // every read, and the counter getters below follow the same pattern.
                return MetricsStartup.Values.meter;
            }
        }
    
        /// <summary>
        /// Counter&lt;int&gt; from System.Diagnostics.Metrics accepts only non-negative increments:
        /// a caller records one occurrence with Add(1), and listeners see the running total grow.
        /// The four counters that follow work the same way and differ only in the
        /// MetricsStartup.Values field they return.
        /// </summary>
        [
        JetBrains.Annotations.NotNull()]
        public static System.Diagnostics.Metrics.Counter<int> CommitInsightsShown
        {
            get
            {
                return MetricsStartup.Values.commitInsightsShown;
            }
        }
    
        [
        JetBrains.Annotations.NotNull()]
        public static System.Diagnostics.Metrics.Counter<int> RimdInsightsShown
        {
            get
            {
                return MetricsStartup.Values.rimdInsightsShown;
            }
        }
    
        [
        JetBrains.Annotations.NotNull()]
        public static System.Diagnostics.Metrics.Counter<int> UserActionInsightsShown
        {
            get
            {
                return MetricsStartup.Values.userActionInsightsShown;
            }
        }
    
        [
        JetBrains.Annotations.NotNull()]
        public static System.Diagnostics.Metrics.Counter<int> EventPublisherInsightsShown
        {
            get
            {
                return MetricsStartup.Values.eventPublisherInsightsShown;
            }
        }
    
        [
        JetBrains.Annotations.NotNull()]
        public static System.Diagnostics.Metrics.Counter<int> TargetDeclarationNotFound
        {
            get
            {
                return MetricsStartup.Values.targetDeclarationNotFound;
            }
        }
    }
}

namespace Vallavan.Prism
{
    /// <summary>
    /// With one member, ItemSelected has value 0 and is also default(CommonCommandArgument), so an
    /// uninitialized field of this type reads as ItemSelected.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum CommonCommandArgument
    {
        ItemSelected,

    }

    /// <summary>
    /// Because it extends INotifyPropertyChanged, bound views refresh whenever an implementation
    /// raises PropertyChanged for a count. The interface declares no arithmetic link between the
    /// counts, so any relation between them, such as one being a sum of others, lives only in an
    /// implementation.
    /// </summary>
    [Interface]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IFeatureMetricsService: System.ComponentModel.INotifyPropertyChanged
    {
        int FeatureCount { get; }

        int UnchangedFeaturesCount { get; }

        int NewFeaturesCount { get; }

        int UpdatedFeaturesCount { get; }

        int NewOrUpdatedFeaturesCount { get; }

        int UnusedNonDismissedFeaturesCount { get; }

        int UsedFeaturesCount { get; }

        int UsedOrDismissedFeaturesCount { get; }

        int DismissedFeaturesCount { get; }

        int UnusedFeaturesCount { get; }

        bool HasUnsavedChanges { get; }

        /// <summary>
        /// Being an int, a ratio such as 2 of 3 cannot be 66.67 here; the implementation has to
        /// round or truncate it to 66 or 67.
        /// </summary>
        int CompletionPercentage { get; }

        /// <summary>
        /// The return type is not wrapped in an option, so the contract gives no None to signal
        /// that a kind has no metric.
        /// </summary>
        Vallavan.Services.FeatureTelemetry.TelemetryEventKindMetric GetMetric(Vallavan.Services.FeatureTelemetry.FeatureEventKind kind);

        /// <summary>
        /// The returned IDisposable is the subscription handle; the caller owns it, and disposing
        /// it is the only teardown this contract offers.
        /// </summary>
        System.IDisposable SubscribeToTelemetry();

        /// <summary>
        /// The token is an optional F# argument: F# callers may omit it, while C# callers pass null
        /// for None or FSharpOption&lt;CancellationToken&gt;.Some(token). Unlike the FSharpAsync
        /// members elsewhere, the returned Task is already running.
        /// </summary>
        System.Threading.Tasks.Task LoadAsync([
                                               JetBrains.Annotations.CanBeNull()][
                                                                                  Microsoft.FSharp.Core.OptionalArgument]
                                              Microsoft.FSharp.Core.FSharpOption<System.Threading.CancellationToken> cancellationToken);

        /// <summary>
        /// Uses the same optional-token convention as LoadAsync.
        /// </summary>
        System.Threading.Tasks.Task SaveAsync([
                                               JetBrains.Annotations.CanBeNull()][
                                                                                  Microsoft.FSharp.Core.OptionalArgument]
                                              Microsoft.FSharp.Core.FSharpOption<System.Threading.CancellationToken> cancellationToken);
    }

    /// <summary>
    /// Per-workspace service that bundles the workspace's window, messenger, dialogs, navigation,
    /// symbol index and source view. It is IAsyncDisposable, so its owner must await DisposeAsync,
    /// and IsDisposed lets callers check state before touching members afterwards.
    /// </summary>
    [Interface]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IMemoryUnsafeWorkspaceService: System.ComponentModel.INotifyPropertyChanged, System.IAsyncDisposable
    {
        Vallavan.Workspace.WorkspaceId Id { get; }

        IPrismService Application { get; }

        [JetBrains.Annotations.NotNull]
        Vallavan.Prism.Mvvm.Messaging.PrismMessenger Messenger { get; }

        bool IsMemoryCached { get; }

        /// <summary>
        /// FSharpValueOption is a struct, so ValueNone is a value and not a null reference; test
        /// IsSome before reading Value, which throws on ValueNone.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        Microsoft.FSharp.Core.FSharpValueOption<long> MemoryCacheSize { get; }

        [JetBrains.Annotations.NotNull]
        System.Windows.Window Window { get; }

        [JetBrains.Annotations.NotNull]
        Vallavan.Prism.Mvvm.ViewModels.Windows.IDialogService DialogService { get; }

        IWorkspaceDialogService WorkspaceDialogService { get; }

        [JetBrains.Annotations.NotNull]
        Vallavan.Services.ModelContextProtocol.IMcpHostService McpHostService { get; }

        bool IsDisposed { get; }

        /// <summary>
        /// Takes an IDisposable marked NotNull and returns nothing, so this interface gives the
        /// caller no handle to release that resource early.
        /// </summary>
        void ManageCurrentObjectResource([JetBrains.Annotations.NotNull]
                                         System.IDisposable disposable);

        void Initialize(IMemorySafeWorkspaceService workspace);

        void Activate();

        System.Threading.Tasks.Task ShowAsync();

        /// <summary>
        /// ReopenAsync, CloseAsync and ForceCloseAsync return FSharpAsync, which is cold: calling
        /// the method only builds the workflow, and nothing happens until it is started, for
        /// example with Async.StartAsTask or Async.RunSynchronously. ShowAsync, by contrast,
        /// returns a Task that is already under way.
        /// </summary>
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> ReopenAsync();

        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> CloseAsync();

        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> ForceCloseAsync();

        Vallavan.Basis.LanguageTag TranslationSourceLanguage { get; }

        /// <summary>
        /// Only the target language is optional; TranslationSourceLanguage is a plain value, so a
        /// source language is always present in the contract.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Basis.LanguageTag> TranslationTargetLanguage { get; }

        Vallavan.Index.Xliff.WorkspaceLanguageTranslationIndexAgent LanguageTranslationIndex { get; }

        /// <summary>
        /// An FSharpOption None is a null reference in .NET, which is why this carries CanBeNull;
        /// McpGraphService uses the same option type and needs the same check.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        Microsoft.FSharp.Core.FSharpOption<Vallavan.Graph.ICodeGraphService> ActiveGraphService { get; }

        Microsoft.FSharp.Core.FSharpOption<Vallavan.Graph.ICodeGraphService> McpGraphService { get; }

        Vallavan.Prism.Mvvm.ViewModels.Operation.OperationsViewModel Operations { get; }

        Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationCollectionViewModel Notifications { get; }

        // Views and Window

        Vallavan.Prism.ViewModel.PrismViewChoice ViewChoice { get; set; }

        void SelectPage(Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind page);

        /// <summary>
        /// None, passed as null, when no page is current; SelectPage is the setter-like counterpart
        /// that takes a PrismPageKind.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.Pages.PrismPageKind> CurrentPage { get; }

        // Navigation

        INavigator Navigator { get; }

        /// <summary>
        /// The offset is an int position inside the file, counted the same way as
        /// GoToPositionInSourceView positions.
        /// </summary>
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> NavigateToFileAsync(Vallavan.FileSystem.FilePath filePath, int offset);

        void NavigateToLink(LinkNavigationOptions link);

        /// <summary>
        /// Async twin of NavigateToLink; being an FSharpAsync, it performs no navigation until the
        /// workflow is started.
        /// </summary>
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> NavigateToLinkAsync(LinkNavigationOptions link);

        /// <summary>
        /// options is an optional F# argument, so C# callers pass null to use whatever default
        /// behaviour the implementation applies.
        /// </summary>
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> NavigateToPathAsync(Vallavan.Syntax.PrismPath.PrismPath path, 
                                                                                             [JetBrains.Annotations.CanBeNull]
                                                                                             [Microsoft.FSharp.Core.OptionalArgument]
                                                                                             Microsoft.FSharp.Core.FSharpOption<LinkNavigationBehaviorOptions> options);

        /// <summary>
        /// CompilationArgumentCounts {1, 1} tells F# to treat the two parameters as two curried
        /// groups of one, so F# code may partially apply the link; C# still calls it with both
        /// arguments, and node may be null.
        /// </summary>
        [Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
        void RegisterLink(Vallavan.Semantics.Link link, [JetBrains.Annotations.CanBeNull]
                                                        Vallavan.Prism.Mvvm.Interfaces.ITreeNode node);

        /// <summary>
        /// Marks are keyed by object and line: IsCodeLineMarkRegistered queries the same (alObject,
        /// lineNo) pair, and isBreakPoint is stored data that the query does not take.
        /// </summary>
        void RegisterCodeLineMark(int alObject, int lineNo, bool isBreakPoint);

        bool IsCodeLineMarkRegistered(int alObject
                                      , int lineNo);

        /// <summary>
        /// The parameter must be passed, but C# callers supply null for None and
        /// FSharpOption&lt;int&gt;.Some(n) to name one object.
        /// </summary>
        void ClearCodeLineMarkRegistrations(Microsoft.FSharp.Core.FSharpOption<int> alObject);

        /// <summary>
        /// Reports whether errors exist; ShowLinkRegistrationErrors is the separate call that
        /// displays them.
        /// </summary>
        bool HasLinkRegistrationErrors { get; }

        void ShowLinkRegistrationErrors();

        void GotoLineInVSCode([JetBrains.Annotations.NotNull]
                              string filePath
                              , int lineNo);

        /// <summary>
        /// Overload that locates the file from a module, object type and object id or name instead
        /// of a path; objId is a ValueOption, so ValueNone is passed by value, while objName may be
        /// null.
        /// </summary>
        void GotoLineInVSCode([JetBrains.Annotations.NotNull]
                              Vallavan.Workspace.Module moduleDef
                              , Vallavan.Syntax.ObjectType objType
                              , [
                                 JetBrains.Annotations.CanBeNull()]
                                Microsoft.FSharp.Core.FSharpValueOption<int> objId
                              , [JetBrains.Annotations.CanBeNull]
                                string objName
                              , int lineNo);

        void GoToPositionInSourceView(int position);

        /// <summary>
        /// A range is a start position plus a length, so position 120 with length 8 covers
        /// positions 120 through 127.
        /// </summary>
        void GoToRangeInSourceView(int position
                                   , int length);

        /// <summary>
        /// Settable but marked NotNull, so callers must not assign null.
        /// </summary>
        [JetBrains.Annotations.NotNull]
        string Source { get; set; }

        /// <summary>
        /// FSharpList is immutable, so a list read from here is a snapshot that later updates to
        /// the property do not change; each pair couples an ObjectOpenStage with a double.
        /// </summary>
        [JetBrains.Annotations.NotNull]
        Microsoft.FSharp.Collections.FSharpList<System.Tuple<ObjectOpenStage, double>> LastOpenStages { get; }

        /// <summary>
        /// None, as null, when the object has no source available to this workspace.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.SourceFileInfo> TryObjectSource(int alObject);

        // Application window view model

        [JetBrains.Annotations.CanBeNull]
        Microsoft.FSharp.Core.FSharpOption<Vallavan.Workspace.QualifiedObjectReference> CurrentObjectReference { get; }

        /// <summary>
        /// A ValueOption, so the absent case is a ValueNone struct and not null, unlike the
        /// FSharpOption properties around it.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        Microsoft.FSharp.Core.FSharpValueOption<int> CurrentObjectSymbol { get; }

        bool IsCurrentModuleSymbolSource { get; }

        void SelectModule(System.Guid moduleId);

        void SelectNamespace(Vallavan.Syntax.NamespaceName path);

        /// <summary>
        /// Returns a view model for the namespace, or None (null) when there is none.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.ViewModel> TryNamespace(Vallavan.Syntax.NamespaceName path);

        // Object Index

        [JetBrains.Annotations.NotNull]
        Vallavan.Index.Symbol.WorkspaceSymbolIndex Symbols { get; }

        [JetBrains.Annotations.NotNull]
        Vallavan.Workspace.IWorkspace Workspace { get; }

        [JetBrains.Annotations.NotNull]
        Vallavan.Syntax.IdNameFilter ObjectIndexFilter { get; }

        /// <summary>
        /// The synchronous form needs a ModuleItem&lt;AlObject&gt; that the async overloads do not
        /// take; every form reports a missing node path as ValueNone.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath> TryNodePath(int alObject, int objId, Vallavan.Workspace.ModuleItem<Vallavan.Syntax.AlObject> moduleExtensionOf);

        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> TryNodePathAsync(int alObject,
                                                                                                                                      int objId);

        /// <summary>
        /// Same lookup keyed by a DeclarationReference instead of an object and id pair; cold like
        /// the other FSharpAsync members.
        /// </summary>
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpValueOption<Vallavan.Semantics.NodePath>> TryNodePathAsync(Vallavan.Semantics.DeclarationReference dref);

        /// <summary>
        /// May return null, so callers must check before adding the element to a visual tree.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        System.Windows.UIElement GetTypeDefinitionUi(Vallavan.Semantics.NodePath path, Vallavan.Syntax.TypeDefinition typeDef);

        /// <summary>
        /// Marked NotNull, so callers may enumerate the result without a null check.
        /// </summary>
        [JetBrains.Annotations.NotNull]
        System.Collections.Generic.IEnumerable<System.Windows.UIElement> GetExpressionUi(Vallavan.Semantics.NodePath path, Vallavan.Syntax.Expression expr, Vallavan.Syntax.Position callSitePosition);
        
        /// <summary>
        /// Returns object, possibly null; compacted is an optional bool that C# callers pass as
        /// null for None.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        object GetDeclarationPathUi(Vallavan.Semantics.NodePath node, [
                                                                        JetBrains.Annotations.CanBeNull()]
                                                                        [
                                                                         Microsoft.FSharp.Core.OptionalArgument]
                                                                         Microsoft.FSharp.Core.FSharpOption<bool> compacted);

        /// <summary>
        /// Async counterpart keyed by object and id; the FSharpAsync itself is non-null, though the
        /// object it yields may be.
        /// </summary>
        [JetBrains.Annotations.NotNull]
        Microsoft.FSharp.Control.FSharpAsync<object> GetDeclarationPathUiAsync(int alObject, int objId, [
                                                                                              JetBrains.Annotations.CanBeNull()]
                                                                                              [
                                                                                               Microsoft.FSharp.Core.OptionalArgument]
                                                                                               Microsoft.FSharp.Core.FSharpOption<bool> compacted);

        /// <summary>
        /// Accepts a required primary reference and an optional secondary one, both resolved by the
        /// same async workflow; omit secondary by passing null.
        /// </summary>
        Microsoft.FSharp.Control.FSharpAsync<object> GetDeclarationPathUiAsync(Vallavan.Semantics.DeclarationReference primary, [
                                                                                                                                 JetBrains.Annotations.CanBeNull()]
                                                                                                                                 [
                                                                                                                                  Microsoft.FSharp.Core.OptionalArgument]
                                                                                                                                  Microsoft.FSharp.Core.FSharpOption<Vallavan.Semantics.DeclarationReference> secondary, [
                                                                                                                                                                                                                                                 JetBrains.Annotations.CanBeNull()]
                                                                                                                                                                                                                                                 [
                                                                                                                                                                                                                                                  Microsoft.FSharp.Core.OptionalArgument]
                                                                                                                                                                                                                                                  Microsoft.FSharp.Core.FSharpOption<bool> compacted);
        /// <summary>
        /// None, as null, when the navigation key resolves to no declaration.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        Microsoft.FSharp.Core.FSharpOption<Vallavan.Semantics.DeclarationReference> TryDeclarationReference(Vallavan.Semantics.NavigationKey key);

        [JetBrains.Annotations.NotNull]
        Vallavan.Syntax.QualifiedNameFormat QualifiedNameFormat { get; }

        // Object Reference UI

        [JetBrains.Annotations.NotNull]
        Vallavan.Prism.ViewModel.IObjectReferenceViewModel GetObjectReference(int index);

        /// <summary>
        /// May be null; IPrismService.OpenWorkspaceAsync takes a WorkspaceSourceRef of this same
        /// type.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        Vallavan.Workspace.WorkspaceSourceRef WorkspaceSource { get; }
    }

    /// <summary>
    /// Implicit values run SegoeFluent = 0, FluentSystemRegular = 1, FluentSystemFilled = 2.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum IconFont
    {
        SegoeFluent,
        FluentSystemRegular,
        FluentSystemFilled,
    }

    /// <summary>
    /// Carries the window only through a WeakReference, so a handler that stores these args does
    /// not keep the window alive; read it with TryGetTarget, which returns false once the window
    /// has been collected.
    /// </summary>
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class WindowLoadedEventArgs: System.EventArgs
    {
        [JetBrains.Annotations.NotNull]
        internal System.WeakReference<System.Windows.Window> window;

        /// <summary>
        /// Marked NotNull, so handlers can use the name without a null check.
        /// </summary>
        [JetBrains.Annotations.NotNull]
        internal string name;

        
    }
}

namespace Vallavan.Prism
{
    /// <summary>
    /// Raises both PropertyChanged and CollectionChanged, so bindings can follow Index and Current
    /// as well as changes to the history lists. Index is settable directly, alongside GoBack,
    /// GoForward and GoToId.
    /// </summary>
    [Interface]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface INavigator: System.ComponentModel.INotifyPropertyChanged
                               , System.Collections.Specialized.INotifyCollectionChanged
    {
        int Count { get; }

        int Index { get; set; }

        [JetBrains.Annotations.CanBeNull]
        Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.History.HistoryItem> Current { get; }

        [JetBrains.Annotations.NotNull]
        Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.History.HistoryItem> History { get; }

        [JetBrains.Annotations.NotNull]
        Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.ViewModels.History.HistoryItem> Recent { get; }

        /// <summary>
        /// Takes an int index, the same kind of value as Index and GetByIndex.
        /// </summary>
        bool IsHistoricObject(int index);

        /// <summary>
        /// Check CanGoBack and CanGoForward before calling GoBack or GoForward; the contract does
        /// not state what those do when the flag is false.
        /// </summary>
        bool CanGoBack { get; }

        bool CanGoForward { get; }

        bool CanGoCurrent { get; }

        void GoBack();

        void GoForward();

        /// <summary>
        /// GoToCurrent and GoToCurrentAsync each have a ReloadPolicy overload and a
        /// LinkNavigationBehaviorOptions overload; the async ones are cold and run only once
        /// started.
        /// </summary>
        void GoToCurrent(ReloadPolicy reloadPolicy);

        void GoToCurrent(LinkNavigationBehaviorOptions navigationOptions);

        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> GoToCurrentAsync(ReloadPolicy reloadPolicy);

        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> GoToCurrentAsync(LinkNavigationBehaviorOptions navigationOptions);

        /// <summary>
        /// Returns a Link instead of void, so callers should continue with the returned instance,
        /// which the contract does not promise is the one passed in.
        /// </summary>
        [JetBrains.Annotations.NotNull]
        Vallavan.Semantics.Link AddHistoryItem([JetBrains.Annotations.NotNull]
                                               Vallavan.Semantics.Link link);

        void GoTo([JetBrains.Annotations.NotNull]
                  LinkNavigationOptions navigationOptions);

        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> GoToAsync(LinkNavigationOptions navigationOptions);

        void GoToId(Vallavan.Prism.Mvvm.ViewModels.History.HistoryId id);

        void Clear();

        /// <summary>
        /// Lookups by index or by HistoryId return None (null) when no item matches.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.History.HistoryItem> GetByIndex(int index);
    
        [JetBrains.Annotations.CanBeNull]
        Microsoft.FSharp.Core.FSharpOption<Vallavan.Prism.Mvvm.ViewModels.History.HistoryItem> GetById(Vallavan.Prism.Mvvm.ViewModels.History.HistoryId id);
        
    }
}

namespace Vallavan.Prism
{
    /// <summary>
    /// FSharpHandler&lt;T&gt; is a delegate taking (object sender, T args), so C# subscribers
    /// attach with (sender, e) =&gt; ... just as with EventHandler&lt;T&gt;.
    /// </summary>
    [Interface]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface INotifyWindowLoaded
    {
        event Microsoft.FSharp.Control.FSharpHandler<WindowLoadedEventArgs> WindowLoaded;
    }
}

namespace Vallavan.Prism
{
    /// <summary>
    /// Application-wide service exposing shared services, the open workspaces, license state,
    /// workspace actions keyed by Uri and dialog commands. Report exports here take the workspace
    /// Uri and a CancellationToken and return Task&lt;Unit&gt;; IWorkspaceDialogService has
    /// matching exports without the Uri, as cold FSharpAsync without a token.
    /// </summary>
    [Interface]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IPrismService: System.IAsyncDisposable
    {
        #region Services

        Vallavan.Prism.Mvvm.Messaging.PrismMessenger Messenger { get; }

        Serilog.ILogger Logger { get; }

        Vallavan.Basis.LogService LogService { get; }

        Vallavan.Services.FeatureTelemetry.FeatureTelemetryCollector FeatureTelemetryCollector { get; }

        IWindowService WindowService { get; }

        Vallavan.Prism.Mvvm.ViewModels.Windows.IDialogService DialogService { get; }

        Vallavan.FileSystem.FilePath PackageCachePath { get; }

        Vallavan.Workspace.IPackageCacheAgent PackageCache { get; }

        Vallavan.Prism.WorkspaceSession.WorkspaceMetadataManager WorkspaceMetadataManager { get; }

        Vallavan.Graph.ICodeGraphServiceSupervisor GraphServiceSupervisor { get; }

        IFeatureMetricsService FeatureMetricsService { get; }

        Vallavan.Prism.BcService.BcServiceClient.Context BcService { get; }
        
        #endregion

        /// <summary>
        /// restart is an optional F# argument; C# callers pass null for None.
        /// </summary>
        void Shutdown([
                       Microsoft.FSharp.Core.OptionalArgument]
                      Microsoft.FSharp.Core.FSharpOption<bool> restart);

        bool IsClosing { get; }

        // Operations

        Vallavan.Prism.Mvvm.ViewModels.Operation.OperationsViewModel Operations { get; }

        Vallavan.Prism.Mvvm.ViewModels.Notification.NotificationCollectionViewModel Notifications { get; }

        // Workspaces

        Microsoft.FSharp.Collections.FSharpList<IMemorySafeWorkspaceService> Workspaces { get; }

        /// <summary>
        /// Looks up the host by workspace Uri; the F# option's None case is a null reference in
        /// .NET.
        /// </summary>
        [JetBrains.Annotations.NotNull]
        Microsoft.FSharp.Core.FSharpOption<Vallavan.Services.ModelContextProtocol.IMcpHostService> TryGetMcpHost(System.Uri workspaceUri);

        // License

        Vallavan.License.PrismLicenseStatus LicenseStatus { get; }

        Vallavan.License.PrismApplicationProfile ActiveProfile { get; }

        Vallavan.License.ProductVersionStatus ProductVersionStatus { get; }

        bool HasDeveloperFeature { get; }

        // Actions

        void VersionCheck();

        /// <summary>
        /// NavigateToAsync yields unit, while TryNavigateToAsync yields a bool, so callers that
        /// must react to a failed navigation should use the Try form.
        /// </summary>
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> NavigateToAsync(System.Uri workspaceUri, 
                                                                                         System.Uri fileUri
                                                                                         , int offset);

        Microsoft.FSharp.Control.FSharpAsync<bool> TryNavigateToAsync(System.Uri workspaceUri, 
                                                                      System.Uri fileUri
                                                                      , int offset);

        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> NavigateToPrismPathAsync(System.Uri workspaceUri,
                                                                                                  Vallavan.Syntax.PrismPath.PrismPath path);

        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> CloseWorkspaceAsync(System.Uri workspaceUri);

        /// <summary>
        /// openAction is optional; pass null from C# to omit it.
        /// </summary>
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> OpenWorkspaceAsync(Vallavan.Workspace.WorkspaceSourceRef source,
                                                                                            [
                                                                                             JetBrains.Annotations.CanBeNull()][
                                                                                                                                Microsoft.FSharp.Core.OptionalArgument]
                                                                                             Microsoft.FSharp.Core.FSharpOption<WorkspaceOpenAction> openAction);


        /// <summary>
        /// These exports return an already running Task&lt;Unit&gt; and take a required
        /// CancellationToken; pass CancellationToken.None when no cancellation is needed.
        /// </summary>
        System.Threading.Tasks.Task<Microsoft.FSharp.Core.Unit> ExportObjectSweepReportAsync(System.Uri workspaceUri,
                                                                                              System.Uri outputFile,
                                                                                              ObjectSweepOptions options,
                                                                                              System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Identifies the object by module Guid, ObjectType and name, whereas the workspace-level
        /// export in IWorkspaceDialogService takes an int alObject instead.
        /// </summary>
        System.Threading.Tasks.Task<Microsoft.FSharp.Core.Unit> ExportFindUsagesReportAsync(
                                                                                              System.Uri workspaceUri,
                                                                                              System.Uri outputFile,
                                                                                              System.Guid moduleId,
                                                                                              Vallavan.Syntax.ObjectType objectType,
                                                                                              string objectName,
                                                                                              System.Threading.CancellationToken cancellationToken);
        
        System.Threading.Tasks.Task<Microsoft.FSharp.Core.Unit> ExportImmediateInsightsReportAsync(System.Uri workspaceUri,
                                                                                                    System.Uri outputFile,
                                                                                                    System.Guid moduleId,
                                                                                                    Vallavan.Syntax.ObjectType objectType,
                                                                                                    string objectName,
                                                                                                    System.Threading.CancellationToken cancellationToken);

        System.Threading.Tasks.Task<Microsoft.FSharp.Core.Unit> ExportWorkspaceDiagnosticsReportAsync(System.Uri workspaceUri,
                                                                                                       System.Uri outputFile,
                                                                                                       System.Threading.CancellationToken cancellationToken);

        void GC();

        // UI
        void OpenWorkspaceFileDialog();

        void OpenWorkspaceDialog();
        
        void OpenPackageFileDialog();

        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> OpenFromBcDialogAsync();

        void PartitionSymbolReferenceFile();

        void OpenEnvironmentExplorerDialog();

        void OpenIconDesignDialog();

        void CopyWindowsDefenderScriptToClipboard();

        void OpenActivationDialog();

        void OpenTrialLicenseRequestDialog();

        /// <summary>
        /// context is optional; pass null from C# to open the dialog without a FeedbackContext.
        /// </summary>
        void FeedbackDialog([
                             JetBrains.Annotations.CanBeNull()][
                                                                Microsoft.FSharp.Core.OptionalArgument]
                             Microsoft.FSharp.Core.FSharpOption<Vallavan.Services.FeatureTelemetry.FeedbackContext> context);

        void ShowTermsAndConditions();

        void ShowThirdPartyLicensesDialog();

        void ShowOpenJDKLicensesDialog();

        void ShowOpenJdkSourceDistributionOffer();

        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> CloseAllWorkspacesDialogAsync();

        void ApplySettings();

        // Developer commands of the main window

        /// <summary>Switches the site the product talks to; null when switching is not offered.</summary>
        System.Action<Vallavan.Services.SiteEnvironment> SetTargetSiteEnvironment { get; }

        void ClearTelemetryConsent();

        void ClearIsInitialTelemetryPingSentSetting();

        void ClearHasShownDocumentationTipSetting();

        void ClearHasCheckedForMsiSetting();

        /// <summary>
        /// The result is FSharpResult&lt;Unit, Unit&gt;: Ok or Error with no payload, so callers
        /// learn only whether the download succeeded, via IsOk or IsError or a match in F#.
        /// </summary>
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>> DownloadSymbolFilesAsync(Vallavan.Workspace.WorkspaceSourceRef sourceRef,
                                                                                                                                                                     Vallavan.Prism.BcService.BcServiceInfo.ServiceInfo serviceInfo,
                                                                                                                                                                     Vallavan.Prism.BcService.BcServiceInfo.Credentials credentials);
    }
}

namespace Vallavan.Prism
{
    /// <summary>
    /// Extends INotifyWindowLoaded, so every window service also raises WindowLoaded. GetWindow
    /// returns one Window for a kind, TryFindWindows may yield several or none, and HasWindow
    /// answers the yes-or-no case.
    /// </summary>
    [Interface]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IWindowService: INotifyWindowLoaded
    {
        [JetBrains.Annotations.NotNull]
        System.Windows.Input.Cursor ContextCursor { get; }

        [JetBrains.Annotations.NotNull]
        System.Windows.Application Application { get; }

        System.Windows.Window GetWindow(Vallavan.Prism.Mvvm.ViewModels.Windows.PrismWindowKind type);

        System.Collections.Generic.IEnumerable<System.Windows.Window> TryFindWindows(Vallavan.Prism.Mvvm.ViewModels.Windows.PrismWindowKind type);

        bool HasWindow(Vallavan.Prism.Mvvm.ViewModels.Windows.PrismWindowKind type);
    }
}

namespace Vallavan.Prism
{
    /// <summary>
    /// Opens workspace-scoped windows and dialogs; most members return void, and only
    /// OpenObjectPicker, GetModuleDependencyGraph and the Export*Async members return a value.
    /// </summary>
    [Interface]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IWorkspaceDialogService
    {
        /// <summary>
        /// Returns ValueNone when no object id comes back. filter is an FSharpFunc&lt;int,
        /// bool&gt;, which C# can build with FSharpFunc&lt;int, bool&gt;.FromConverter(id =&gt;
        /// ...), and both filter and searchExpression may be passed as null.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        Microsoft.FSharp.Core.FSharpValueOption<int> OpenObjectPicker([
                                                                       JetBrains.Annotations.NotNull]
                                                                       string title,
                                                                       [
                                                                        JetBrains.Annotations.CanBeNull()][
                                                                                                           Microsoft.FSharp.Core.OptionalArgument]
                                                                        Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<int, bool>> filter,
                                                                       [
                                                                        JetBrains.Annotations.CanBeNull()][
                                                                                                           Microsoft.FSharp.Core.OptionalArgument]
                                                                        Microsoft.FSharp.Core.FSharpOption<string> searchExpression);

        /// <summary>
        /// ownerWindow is optional; null leaves the choice of owner to the implementation.
        /// </summary>
        void UsagesWindow(Vallavan.Semantics.DeclarationReferenceSearchOptions searchOptions
                          , [
                             JetBrains.Annotations.CanBeNull()][
                                                                Microsoft.FSharp.Core.OptionalArgument]
                             Microsoft.FSharp.Core.FSharpOption<System.Windows.Window> ownerWindow);

        void FlowsWindow([JetBrains.Annotations.NotNull]
                         FlowOptions options);

        /// <summary>
        /// limit is an optional int; C# callers pass null for None.
        /// </summary>
        void ProceduralGraphWindow([JetBrains.Annotations.NotNull]
                                   int nodeId,
                                   Vallavan.License.FlowDirection direction,
                                   [
                                    JetBrains.Annotations.CanBeNull()][
                                    Microsoft.FSharp.Core.OptionalArgument]
                                   Microsoft.FSharp.Core.FSharpOption<int> limit);

        void BuiltInFunctionSearchWindow(Vallavan.Workspace.QualifiedObjectReference targetObjectRef);

        /// <summary>
        /// Both tables are given as ints; searchFromModuleId is an optional Guid passed as null to
        /// omit it.
        /// </summary>
        void OpenTransferFieldsDialog(int sourceTable
                                      , int targetTable
                                      , [
                                         JetBrains.Annotations.CanBeNull()][
                                                                            Microsoft.FSharp.Core.OptionalArgument]
                                         Microsoft.FSharp.Core.FSharpOption<System.Guid> searchFromModuleId);

        // Path Selector

        void GoToPositionDialog();

        void GoToPrismPathDialog();

        // Search Palette

        void SearchPaletteDialog([JetBrains.Annotations.NotNull]
                                 Microsoft.FSharp.Collections.FSharpList<string> initialTokens);

        /// <summary>
        /// Takes the same FSharpList&lt;string&gt; of initial tokens as SearchPaletteDialog; the
        /// list is NotNull, so use FSharpList&lt;string&gt;.Empty when there are no tokens.
        /// </summary>
        void PinnedSearchDialog([JetBrains.Annotations.NotNull]
                                Microsoft.FSharp.Collections.FSharpList<string> initialTokens);

        void FreeTextSearchDialog(Vallavan.Prism.ViewModel.SearchScopeEnum scope);

        // Explorer

        void WorkspaceExplorerDialog();

        void ExploreWorkspacePath();

        void ModuleDependencyGraph([
                                    JetBrains.Annotations.CanBeNull()][
                                                                       Microsoft.FSharp.Core.OptionalArgument]
                                    Microsoft.FSharp.Core.FSharpOption<System.Guid> moduleId);

        /// <summary>
        /// Unlike ModuleDependencyGraph, which returns void, this returns the ViewModel to the
        /// caller; focusModule is optional in the same way as moduleId there.
        /// </summary>
        Vallavan.Prism.Mvvm.ViewModels.ViewModel GetModuleDependencyGraph([
                                                                           JetBrains.Annotations.CanBeNull()]
                                                                           [
                                                                            Microsoft.FSharp.Core.OptionalArgument]
                                                                            Microsoft.FSharp.Core.FSharpOption<System.Guid> focusModule);

        void NamespaceUsageDetailsDialog(Vallavan.Syntax.NamespaceName source,
                                         Vallavan.Syntax.NamespaceName target);

        void ExploreTableRelations(int table);

        void ExploreOutline();

        void SaveObjectDependenciesDialog();

        void SaveUnreferencedObjectsDialog();

        void SaveOnPremProcedureUsagesDialog();

        /// <summary>
        /// nodes and result are NotNull, while title may be null.
        /// </summary>
        void CodeFragmentWindow([JetBrains.Annotations.NotNull]
                                Microsoft.FSharp.Collections.FSharpList<Vallavan.Prism.Mvvm.Interfaces.ITreeNode> nodes,
                                [JetBrains.Annotations.NotNull]
                                Vallavan.Prism.Mvvm.Interfaces.ITreeNode result,
                                [JetBrains.Annotations.CanBeNull]
                                string title);

        void OpenDependencyWindow();

        void SaveDependenciesDialog();

        void SaveNameResolutionDialog();

        void SaveUnresolvedNamesDialog();

        /// <summary>
        /// target is an optional int; C# callers pass null for None.
        /// </summary>
        void SaveObjectAstDialog([
                                  JetBrains.Annotations.CanBeNull()][
                                                                     Microsoft.FSharp.Core.OptionalArgument]
                                  Microsoft.FSharp.Core.FSharpOption<int> target);

        void SaveUsagesDialog();

        void DumpSymbolIndex();

        void DumpProceduralInsights();

        void ObjectSweep(ObjectSweepOptions options);

        /// <summary>
        /// Cold FSharpAsync: no report is written until the workflow is started, and no
        /// CancellationToken is taken here.
        /// </summary>
        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> ExportObjectSweepReportAsync(System.Uri outputFile,
                                                                                                       ObjectSweepOptions options);

        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> ExportFindUsagesReportAsync(System.Uri outputFile,
                                                                                                      int alObject);

        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> ExportImmediateInsightsReportAsync(System.Uri outputFile,
                                                                                                             int alObject);

        Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> ExportWorkspaceDiagnosticsReportAsync(System.Uri outputFile);
    }
}

namespace Vallavan.Prism
{
    /// <summary>
    /// Declared in order, so the implicit values run Read = 0 through Settle = 7; comparing by
    /// value follows this order, for example Parse (2) &lt; Build (4).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum ObjectOpenStage
    {
        Read,
        Extensions,
        Parse,
        Context,
        Build,
        Present,
        Navigation,
        Settle,
    }
}

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Inactive through Failed take implicit values 0 to 5, while Exit is set to -1 and lies
    /// outside that run: a test such as status &gt;= Inactive excludes Exit, and casting -1 gives
    /// Exit.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum CodeGraphStatusKind
    {
        // Non Error
        Inactive,
        Provisioning,
        Activating,
        Active,
        Deactivating,
        // Error
        Failed,
        Exit = -1,
    }
}

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Implicit values run Problem = 0 through Praise = 3.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum FeedbackKind
    {
        Problem,
        Idea,
        Question,
        Praise,
    }
}

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Backed by byte; All is 0 and therefore the default value.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum ByReferenceParameterFilterEnum: byte
    {
        All,
        OnlyPhysical,
    }
}

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Also byte-backed with explicit values, so AssignAndRead (0) is the default.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum FieldFilterEnum: byte
    {
        AssignAndRead = 0,
        AssignOnly = 1,
    }
}

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Each Description text can be read through reflection or TypeDescriptor. By number, the
    /// entries marked with a leading › follow the unmarked entry before them: 2 and 3 follow Mapped
    /// (1), and 5 to 7 follow Disqualified (4).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum FieldMappingFilter
    {
        [System.ComponentModel.Description("All")]
        All = 0,

        [System.ComponentModel.Description("Mapped")]
        Mapped = 1,

        [System.ComponentModel.Description("› Type Match")]
        TypeMatch = 2,

        [System.ComponentModel.Description("› Type Mismatch")]
        TypeMismatch = 3,

        [System.ComponentModel.Description("Mapped (Disqualified)")]
        Disqualified = 4,

        [System.ComponentModel.Description("› Module Mismatch")]
        ModuleMismatch = 5,

        [System.ComponentModel.Description("› Obsolete Removed")]
        ObsoleteRemoved = 6,

        [System.ComponentModel.Description("› Flow Field Class")]
        FlowFieldClass = 7,

        [System.ComponentModel.Description("Unmapped")]
        Unmapped = 8,
    }
}

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// Explicit values 0 to 3, so Overview is the default.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public enum DiagnosticsKind
    {
        Overview = 0,
        Module = 1,
        CompilationUnit = 2,
        CodeGraph = 3,
    }
}

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal sealed partial class CodeLineText: System.IDisposable
    {
        /// <summary>
        /// WPF's TextLine is itself IDisposable; the field is marked CanBeNull, so code reading it
        /// must check for null first.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        internal System.Windows.Media.TextFormatting.TextLine line;

    }

}

namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    [Sealed]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    internal sealed partial class ElementTypography: System.Windows.Media.TextFormatting.TextRunTypographyProperties
    {
        /// <summary>
        /// TextRunTypographyProperties is WPF's abstract source of OpenType settings for a text
        /// run; this field holds a DependencyObject that is marked CanBeNull.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        internal System.Windows.DependencyObject element;
    }
}
