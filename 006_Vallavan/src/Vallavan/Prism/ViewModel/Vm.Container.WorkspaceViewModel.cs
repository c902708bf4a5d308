using System;
using System.Collections;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.Index.Symbol;
using Vallavan.License;
using Vallavan.Prism.Mvvm.Interfaces;
using Vallavan.Prism.Mvvm.Messaging;
using Vallavan.Prism.Mvvm.Messaging.Messages;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.History;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Operation = Vallavan.Prism.Mvvm.ViewModels.Operation.OperationsViewModel;


namespace Vallavan.Prism.ViewModel
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed partial class WorkspaceViewModel : NavigationWindowViewModel, IRecipient<ShowInheritedInterfaceProceduresChangedMessage>, IRecipient<ShowUsedGlobalVariablesChangedMessage>, IRecipient<WorkspaceClosingMessage>, IRecipient<GraphServiceChangedMessage>, IRecipient<HistoryChangedMessage>, IRecipient<RepositoryUpdateRequestedMessage>, IRecipient<LicenseChangedMessage>, IRecipient<DefaultTranslationLanguageChangedMessage>, IAsyncDisposable
    {
        internal IMemorySafeWorkspaceService workspaceService;
        internal IAppShell app;
        internal static Trace<WorkspaceViewModel> trace;
        internal ResourceTracker<WorkspaceViewModel> usage;
        internal ILogger logger;
        internal CleanupQueue<WorkspaceViewModelTag> cleanup;
        internal int objectChangeCount;
        internal IEqualityComparer<QualifiedObjectReference> syntacticQualifiedObjectRefEqComparer;
        internal ObservableCollection<PageNavigationItemViewModel> solutionPages;
        internal ObservableCollection<PageNavigationItemViewModel> solutionModulePages;
        internal PageNavigationItemViewModel currentSolutionModulePage;
        internal DiagnosticsKind selectedDiagnosticsKind;
        internal ReportsViewModel reporting;
        internal Operation operations;
        internal DeveloperOperationsViewModel developerOperations;
        internal IDisposable operationStartedSubscription;
        internal Lazy<WorkspaceCompilationUnitDiagnosticsViewModel> compilationUnitDiagnostics;
        internal NamespacesPageViewModel namespacePage;
        internal ObservableCollection<ModuleViewModel> moduleDefinitions;
        internal ObservableCollection<CompilationUnitViewModel> compilationUnits;
        internal Dictionary<string, CompilationUnitViewModel> compilationUnitByPath;
        internal ReadOnlyObservableCollection<ObjectReferenceViewModel> objectReferences;
        internal FrozenDictionary<int, ObjectReferenceViewModel> objectReferenceSymbolMap;
        internal FrozenDictionary<QualifiedObjectReference, ObjectReferenceViewModel> objectReferenceMap;
        internal Dictionary<QualifiedObjectReference, ObjectReferenceViewModel> adHocObjectReferenceMap;
        internal ObjectIndexViewModel objectIndex;
        internal ObjectTypeCountGridViewModel selectedModuleObjectTypeCounts;
        internal ObjectViewSettingsViewModel objectViewSettings;
        internal NavigatorViewModel navigator;
        internal ICollectionView navigatorView;
        internal ObservableCollection<HistoryItemViewModel> recentHistoryItems;
        internal ObservableCollection<HistoryItemViewModel> navBackHistory;
        internal ObservableCollection<HistoryItemViewModel> navForwardHistory;
        internal WorkspaceCodeGraphViewModel workspaceCodeGraph;
        internal McpHostServiceViewModel mcpHostServiceViewModel;
        internal ObjectReferenceViewModel currentObjectReference;
        internal ObjectViewModel currentObjectView;
        internal ITreeNode currentObjectSelectedLine;
        internal ListCollectionView currentObjectLines;
        internal DependencyListSettingsViewModel dependencyListSettings;
        internal PrismViewChoice prismViewChoice;
        internal PrismViewChoice previousPrismViewChoice;
        internal WorkspaceSettingsViewModel workspaceSettings;
        internal QualifiedNameFormat qualifiedNameFormat;
        internal TranslationLanguagePickerViewModel languagePicker;
        internal SelectableTranslationLanguageViewModel blankTranslationLanguage;
        internal SelectableTranslationLanguageViewModel selectedTranslationLanguage;
        internal SelectableTranslationLanguageViewModel oldSelectedTranslationLanguage;
        internal ObservableCollection<SelectableTranslationLanguageViewModel> translationTargetLanguages;
        internal Dictionary<int, HashSet<int>> markedCodeLines;
        internal WorkspaceModuleViewModel selectedModule;
        internal WorkspaceModulesViewModel modules;
        internal FSharpList<NestedProjectAdvisory> nestedProjectAdvisories;
        internal FSharpList<MissingPackageDirectory> missingPackageDirectories;

        /// <summary>
        /// The messenger registration happens after construction, so no message can reach a
        /// half-built instance. Every IRecipient interface this class implements is covered by one
        /// registration.
        /// </summary>
        public static WorkspaceViewModel New(IAppShell app, CodeGraphEphemeralSettingsViewModel graphSettings, IMemorySafeWorkspaceService workspaceService)
        {
            var that = new WorkspaceViewModel(app, graphSettings, workspaceService);

            workspaceService.Messenger.Register(that);

            return that;
        }

        public WorkspaceId Id
        {
            [DebuggerStepThrough]
            get => workspaceService.Id;
        }

        public IMemorySafeWorkspaceService Context
        {
            [DebuggerStepThrough]
            get => workspaceService;
        }

        public WorkspaceModulesViewModel Modules
        {
            [DebuggerStepThrough]
            get => modules;
        }

        public IAppShell App
        {
            [DebuggerStepThrough]
            get => app;
        }

        public WorkspaceCompilationUnitDiagnosticsViewModel CompilationUnitDiagnostics
        {
            [DebuggerStepThrough]
            get => compilationUnitDiagnostics.Value;
        }

        public ObservableCollection<PageNavigationItemViewModel> SolutionPages
        {
            [DebuggerStepThrough]
            get => solutionPages;
        }

        public ObservableCollection<PageNavigationItemViewModel> SolutionModulePages
        {
            [DebuggerStepThrough]
            get => solutionModulePages;
        }

        /// <summary>
        /// Pages are added in the order they should appear in navigation. Only SolutionView or
        /// NavigateTo starts visible, depending on the configured open action.
        /// </summary>
        public void AddDefaultPages()
        {
            var that = this;

            Pages.Add(Mvvm.ViewModels.Pages.PageNavigationItems.Create(
                kind: PrismPageKind.SolutionView,
                isSelected: FSharpOption<bool>.Some(PrismSettings.Instance.OpenWorkspaceAction.Equals(WorkspaceOpenAction.ShowSolutionView)),
                dataContext: null
            ));
            Pages.Add(Mvvm.ViewModels.Pages.PageNavigationItems.Create(
                kind: PrismPageKind.NavigateTo,
                isSelected: FSharpOption<bool>.Some(PrismSettings.Instance.OpenWorkspaceAction.Equals(WorkspaceOpenAction.NavigateToLastLocation)),
                dataContext: null
            ));

            Pages.Add(Mvvm.ViewModels.Pages.PageNavigationItems.Create(
                kind: PrismPageKind.ModuleRelations,
                isSelected: null,
                dataContext: null
            ));
            Pages.Add(Mvvm.ViewModels.Pages.PageNavigationItems.Create(
                kind: PrismPageKind.Discovery,
                isSelected: null,
                dataContext: null
            ));

            Pages.Add(Mvvm.ViewModels.Pages.PageNavigationItems.Create(
                kind: PrismPageKind.Namespaces,
                isSelected: null,
                dataContext: FSharpOption<object>.Some(namespacePage)
            ));

            Pages.Add(Mvvm.ViewModels.Pages.PageNavigationItems.Create(
                kind: PrismPageKind.References,
                isSelected: null,
                dataContext: null
            ));

            Pages.Add(Mvvm.ViewModels.Pages.PageNavigationItems.Create(
                kind: PrismPageKind.Index,
                isSelected: null,
                dataContext: null
            ));

            Pages.Add(Mvvm.ViewModels.Pages.PageNavigationItems.Create(
                kind: PrismPageKind.Developer,
                isSelected: null,
                dataContext: null
            ));

            // The solution-level pages get this workspace as their data context. The module pages
            // get theirs later through SelectSolutionModulePageByKind.
            that.SolutionPages.Add(Mvvm.ViewModels.Pages.PageNavigationItems.Create(
                kind: PrismPageKind.SolutionDiagnostics,
                isSelected: FSharpOption<bool>.Some(true),
                dataContext: FSharpOption<object>.Some(this)
            ));
            that.SolutionPages.Add(Mvvm.ViewModels.Pages.PageNavigationItems.Create(
                kind: PrismPageKind.SolutionMetrics,
                isSelected: null,
                dataContext: FSharpOption<object>.Some(this)
            ));

            that.SolutionModulePages.Add(Mvvm.ViewModels.Pages.PageNavigationItems.Create(
                kind: PrismPageKind.Overview,
                isSelected: FSharpOption<bool>.Some(true),
                dataContext: null
            ));
            that.SolutionModulePages.Add(Mvvm.ViewModels.Pages.PageNavigationItems.Create(
                kind: PrismPageKind.ModuleDiscovery,
                isSelected: null,
                dataContext: null
            ));
            that.SolutionModulePages.Add(Mvvm.ViewModels.Pages.PageNavigationItems.Create(
                kind: PrismPageKind.Metrics,
                isSelected: null,
                dataContext: null
            ));
            that.SolutionModulePages.Add(Mvvm.ViewModels.Pages.PageNavigationItems.Create(
                kind: PrismPageKind.ObjectMetrics,
                isSelected: null,
                dataContext: null
            ));
            that.SolutionModulePages.Add(Mvvm.ViewModels.Pages.PageNavigationItems.Create(
                kind: PrismPageKind.Snippets,
                isSelected: null,
                dataContext: null
            ));
            that.SolutionModulePages.Add(Mvvm.ViewModels.Pages.PageNavigationItems.Create(
                kind: PrismPageKind.PackageDependencies,
                isSelected: null,
                dataContext: null
            ));
            that.SolutionModulePages.Add(Mvvm.ViewModels.Pages.PageNavigationItems.Create(
                kind: PrismPageKind.ModuleProperties,
                isSelected: null,
                dataContext: null
            ));

            // Conditional pages are evaluated only after every default page has been added,
            // because evaluation looks pages up by kind.
            namespacePage.AddDefaultPages();

            that.EvaluateConditionalPages();

            // The handlers hold this view-model, so the code graph and MCP host view-models keep
            // it reachable as long as they live.
            workspaceCodeGraph.PropertyChanged += (sender, args) => that.onCodeGraphChanged(args);
            mcpHostServiceViewModel.PropertyChanged += (sender, args) => that.onMcpHostChanged(args);
        }

        public void EvaluateConditionalPages()
        {
            var that = this;

            // The diagnostics page is shown or hidden from the current issue state, and its error
            // and warning badges are refreshed only if the page exists.
            Pages.EvaluateConditionalPageByKind(PrismPageKind.DiagnosticsOverview, that.HasDiagnosticIssues);

            if (Pages.TryFindPageByKind(PrismPageKind.DiagnosticsOverview) is { Value: var figure })
            {
                figure.HasError = that.HasDiagnosticErrors;
                figure.HasWarning = that.HasDiagnosticWarnings;
            }

            // The MCP page depends on the license profile. It is marked as running only when the
            // host is already running and the page could be found, so a page hidden by the license
            // is left alone.
            Pages.EvaluateConditionalPageByKind(PrismPageKind.McpServer, workspaceService.Application.LicenseStatus.ActiveApplicationProfile.IsEnabled(PrismFeature.McpServer));
            if (Pages.TryFindPageByKind(PrismPageKind.McpServer) is { Value: var mcpPage })
            {
                mcpPage.DataContext = mcpHostServiceViewModel;

                if (mcpHostServiceViewModel.IsRunning)
                {
                    mcpPage.ActivityStatus = PageActivityStatus.Success;
                }
            }
        }

        public PageNavigationItemViewModel CurrentSolutionModulePage
        {
            [DebuggerStepThrough]
            get => currentSolutionModulePage;
            set
            {
                // The old page is captured before the field is replaced. Only one page in
                // SolutionModulePages then carries IsSelected, and nothing is cleared when the
                // same page is set again.
                var oldPage = currentSolutionModulePage;
                // IsSelected is changed only when the value actually changed, so setting the same
                // page again does not deselect and reselect it.
                if (SetAndThen(ref currentSolutionModulePage, value, "CurrentSolutionModulePage"))
                {
                    if (oldPage is not null) oldPage.IsSelected = false;
                    if (value is not null) value.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// The search is linear over a few module pages, and the first page with a matching kind
        /// wins.
        /// </summary>
        public FSharpOption<PageNavigationItemViewModel> TryFindSolutionModulePageByKind(PrismPageKind kind)
        {
            var pages = solutionModulePages;

            return SeqModule.TryFind<PageNavigationItemViewModel>(FSharpFunc<PageNavigationItemViewModel, bool>.FromConverter((PageNavigationItemViewModel page) => page.PageKind == kind), (IEnumerable<PageNavigationItemViewModel>)pages);
        }

        /// <summary>
        /// An unknown kind is ignored. A data context, when given, is assigned to the page before
        /// it becomes current, so the page is selected with its data already in place.
        /// </summary>
        public void SelectSolutionModulePageByKind(PrismPageKind kind, [OptionalArgument] FSharpOption<object> dataContext)
        {
            var that = this;

            var found = that.TryFindSolutionModulePageByKind(kind);
            if (found == null) return;

            var page = found.Value;

            if (dataContext != null) { page.DataContext = dataContext.Value; }

            that.CurrentSolutionModulePage = page;
        }

        public string WorkspacePath
        {
            get => getWorkspacePath(hasTitle: false, applyFormatters: true);
        }

        public string RawWorkspacePath
        {
            get => getWorkspacePath(hasTitle: false, applyFormatters: false);
        }

        public override string WindowTitle
        {
            get => getWorkspacePath(hasTitle: true, applyFormatters: true);
        }

        public NamespacesPageViewModel Namespaces
        {
            [DebuggerStepThrough]
            get => namespacePage;
        }

        public ReadOnlyObservableCollection<ObjectReferenceViewModel> ObjectReferences
        {
            [DebuggerStepThrough]
            get => objectReferences;
        }

        #region Object Index

        public ObjectIndexViewModel ObjectIndex
        {
            [DebuggerStepThrough]
            get => objectIndex;
        }

        public ObjectViewSettingsViewModel ObjectViewSettings
        {
            [DebuggerStepThrough]
            get => objectViewSettings;
        }

        public QualifiedNameFormat QualifiedNameFormat
        {
            [DebuggerStepThrough]
            get => qualifiedNameFormat;
            set
            {
                // A changed name format reloads the current position, so that qualified names are
                // shown again in the new format.
                if (SetAndThen(ref qualifiedNameFormat, value, "QualifiedNameFormat"))
                {
                    workspaceService.Navigator.GoToCurrent(ReloadPolicy.Reload);
                }
            }
        }

        public QualifiedNameFormat[] QualifiedNameFormats
        {
            // A new array is built on every read. All enum values are offered, in declaration
            // order.
            [DebuggerStepThrough]
            get => Enum.GetValues<QualifiedNameFormat>();
        }

        #endregion

        public PackageResolutionDepthViewModel PackageResolutionDepth
        {
            get => PackageResolutionDepthViewModel.Lookup(workspaceService.Symbols.PackageResolutionDepth);
        }

        public bool IsResolvingModulesUsingPackageCache
        {
            [DebuggerStepThrough]
            get => workspaceService.Symbols.IsResolvingModulesUsingPackageCache;
        }

        public NavigatorViewModel Navigator
        {
            [DebuggerStepThrough]
            get => navigator;
        }

        public ICollectionView NavigatorView
        {
            [DebuggerStepThrough]
            get => navigatorView;
        }

        public ObservableCollection<HistoryItemViewModel> NavigateBackHistory
        {
            [DebuggerStepThrough]
            get => navBackHistory;
        }

        public ObservableCollection<HistoryItemViewModel> NavigateForwardHistory
        {
            [DebuggerStepThrough]
            get => navForwardHistory;
        }

        public ObservableCollection<HistoryItemViewModel> RecentHistoryItems
        {
            [DebuggerStepThrough]
            get => recentHistoryItems;
        }

        public WorkspaceCodeGraphViewModel WorkspaceCodeGraph
        {
            [DebuggerStepThrough]
            get => workspaceCodeGraph;
        }

        public Operation Operations
        {
            [DebuggerStepThrough]
            get => operations;
        }

        public ObjectReferenceViewModel CurrentObjectReference
        {
            [DebuggerStepThrough]
            get => currentObjectReference;
            set
            {
                if (SetAndThen(ref currentObjectReference, value, "CurrentObjectReference"))
                {
                    OnPropertiesChanged(new string[] { "CurrentObjectPlaceholderLabel", "GoToPositionDialogCommand", "CurrentModule", "CurrentModuleAgent", "IsCurrentModuleSymbolSource", "ShowCurrentModuleTooltip", "ShowCurrentModuleCommand" });
                }
            }
        }

        public ObjectViewModel CurrentObject
        {
            [DebuggerStepThrough]
            get => currentObjectView;
            set
            {
                var that = this;

                // The outgoing object view is disposed without waiting for it, so the setter stays
                // synchronous. The old view's cleanup may still be running after the new view has
                // been assigned.
                if (currentObjectView is not null)
                {
                    _ = ((IAsyncDisposable)currentObjectView).DisposeAsync();
                }

                currentObjectView = value;

                // When the object is cleared, the line list is replaced with an empty view rather
                // than null, so bindings always have a collection. The backing field for the
                // reference is reset directly, which raises no change notification for
                // CurrentObjectReference.
                if (value is null)
                {
                    that.CurrentObjectLines = new ListCollectionView(new List<TreeNodeViewModel>());
                    currentObjectReference = null;
                }
                else
                {
                    // The counter goes up before the reference and lines are replaced. Code that
                    // samples ObjectChangeCount can therefore tell that the object changed while
                    // it was still working on the previous one.
                    that.IncrementObjectChangeCount();

                    that.CurrentObjectReference = value.Reference;

                    // Levels are applied before Flatten, because the flattened list is built from
                    // the tree as it stands at that moment.
                    value.ApplyLevels();

                    var lines = value.Flatten();

                    that.CurrentObjectLines = new ListCollectionView((IList)lines);

                    that.UpdateTranslationLanguages();
                }

                // These names are derived from the current object, so every dependent binding and
                // command CanExecute must be raised after any change, including when the object is
                // cleared to null.
                OnPropertyChanged("CurrentObject");
                OnPropertyChanged("CurrentObjectPlaceholderLabel");
                OnPropertyChanged("HasCurrentObject");
                OnPropertyChanged("GoToPositionDialogCommand");
                OnPropertyChanged("ExploreOutlineCommand");
                OnPropertyChanged("HasAvailableTranslationTargetLanguages");
                OnPropertyChanged("AvailableTranslationTargetLanguages");
                OnPropertyChanged("AvailableTranslationTargetLanguagesCount");
                OnPropertyChanged("IsAvailableLanguageTranslationMappingIdentity");
                OnPropertyChanged("TotalTranslationTargetLanguagesCount");
                OnPropertyChanged("SelectedTranslationLanguage");
                OnPropertyChanged("ShowTranslationMetadataCommand");
                OnPropertyChanged("ShowPageLayoutCommand");
                OnPropertyChanged("DumpSymbolIndexCommand");
            }
        }

        public ITreeNode CurrentObjectSelectedLine
        {
            [DebuggerStepThrough]
            get => currentObjectSelectedLine;
            set
            {
                ITreeNode line;

                // A code line that belongs to a chunk is never stored as the selection itself. The
                // chunk records which line is selected, and the chunk becomes the selected node,
                // so the selection stays on the container that the view binds to.
                if (value is CodeLineViewModel codeLine && codeLine.Chunk is not null)
                {
                    codeLine.Chunk.Select(codeLine);

                    line = (ITreeNode)codeLine.Chunk;
                }
                else
                {
                    line = value;
                }

                // A chunk stays the selected node while the user moves between its lines, so its
                // highlight is cleared only when selection leaves for a different node. Comparing
                // by reference keeps the highlight when the same chunk is picked again.
                if (currentObjectSelectedLine is CodeChunkViewModel oldChunk && !ReferenceEquals(oldChunk, line))
                {
                    oldChunk.SelectedLine = -1;
                }

                Set(ref currentObjectSelectedLine, line, "CurrentObjectSelectedLine");
            }
        }

        /// <summary>The current object's node in the object index as it is built now; none while the index holds no node of it.</summary>
        public ObservableTreeNode CurrentObjectIndexNode
        {
            [DebuggerStepThrough]
            get => currentObjectReference is { TrySymbol.IsSome: true } reference && objectIndex.Objects.TryGetValue(reference.TrySymbol.Item, out var node) ? node : null;
        }

        public int ObjectChangeCount
        {
            [DebuggerStepThrough]
            get => Volatile.Read(ref objectChangeCount);
        }

        /// <summary>
        /// The increment is atomic and the read uses Volatile.Read. A count taken on another thread
        /// can then be compared with the live value to detect that the object changed in the
        /// meantime.
        /// </summary>
        internal void IncrementObjectChangeCount()
        {
            var newValue = Interlocked.Increment(ref objectChangeCount);

            OnPropertyChanged("ObjectChangeCount");
        }

        public ListCollectionView CurrentObjectLines
        {
            [DebuggerStepThrough]
            get => currentObjectLines;
            set
            {
                Set(ref currentObjectLines, value, "CurrentObjectLines");
            }
        }

        public void GoToCurrentObject()
        {
            FSharpAsync.StartImmediate(this.GoToCurrentObjectAsync(), null);
        }

        public FSharpAsync<Unit> GoToCurrentObjectAsync()
        {
            var that = this;

            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => that.goToCurrentObjectAsync()));
        }

        /// <summary>
        /// A copy of the set is returned as an immutable list, so callers can unmark lines while
        /// iterating without changing the list they are reading. An unknown object gives an empty
        /// list.
        /// </summary>
        public FSharpList<int> GetMarkedCodeLines(int @object)
        {
            if (markedCodeLines.ContainsKey(@object))
            {
                var lines = markedCodeLines[@object];

                return SeqModule.ToList<int>(lines);
            }
            else
            {
                return FSharpList<int>.Empty;
            }
        }

        /// <summary>
        /// The set for an object is created on first use and is kept even after its last line is
        /// unmarked. The change handler runs whether or not Add or Remove changed anything, so
        /// re-marking a line still notifies.
        /// </summary>
        public void MarkCodeLine(int @object, int absoluteStartIndex, bool mark)
        {
            var that = this;

            HashSet<int> lines, existing;

            if (markedCodeLines.ContainsKey(@object))
            {
                existing = markedCodeLines[@object];
            }
            else
            {
                existing = new HashSet<int>();

                markedCodeLines[@object] = existing;
            }

            lines = existing;

            if (mark)
            {
                var changed = lines.Add(absoluteStartIndex);

                that.onMarkedCodeLinesChanged(@object, lines);
            }
            else
            {
                var changed1 = lines.Remove(absoluteStartIndex);

                that.onMarkedCodeLinesChanged(@object, lines);
            }
        }

        /// <summary>
        /// An object with no entry counts as having no marked lines, and no entry is created just
        /// by asking.
        /// </summary>
        public bool IsCodeLineMarked(int @object, int absoluteStartIndex)
        {
            if (((IReadOnlyDictionary<int, HashSet<int>>)markedCodeLines).TryGetValue(@object, out var markedSel))
            {
                return markedSel.Contains(absoluteStartIndex);
            }

            return false;
        }

        /// <summary>
        /// Passing no object clears every object's markings in one step without calling the
        /// per-line change handler. Passing an object unmarks through MarkCodeLine, so that
        /// object's change handler does run.
        /// </summary>
        public void ClearCodeLineMarkings([OptionalArgument] FSharpOption<int> @object)
        {
            var that = this;

            if (@object == null)
            {
                markedCodeLines.Clear();
            }
            else
            {
                var @object1 = @object.Value;
                var markedLines = that.GetMarkedCodeLines(@object1);

                var xs = markedLines.TailOrNull;

                while (xs is not null)
                {
                    var x = markedLines.HeadOrDefault;

                    that.MarkCodeLine(@object1, x, false);

                    xs = (markedLines = xs).TailOrNull;
                }
            }
        }

        public bool HasCurrentObject
        {
            get
            {
                return currentObjectView is not null;
            }
        }

        public string CurrentObjectPlaceholderLabel
        {
            get
            {
                if (currentObjectReference is null)
                {
                    return "Object";
                }
                else
                {
                    return "";
                }
            }
        }


        #region Translations

        public TranslationLanguagePickerViewModel TranslationLanguagePicker
        {
            [DebuggerStepThrough]
            get => languagePicker;
        }

        public bool HasTranslationsReady
        {
            get
            {
                var that = this;

                // Translations count as ready only when there is a current object and an adapted
                // language mapping. The extended-view flag is passed on, so readiness can differ
                // between the Object and ExtendedObject views.
                var reference = workspaceService.CurrentObjectReference;
                var mapping = that.Context.AdaptedLanguageMapping;

                if (reference != null && mapping != null)
                {
                    return workspaceService.LanguageTranslationIndex.HasObjectTranslationsReady(workspaceService.Symbols.ContextFreeObjectSymbol(reference.Value), mapping.Value, that.IsExtendedObjectViewShown);
                }

                return false;
            }
        }

        public FSharpValueOption<LanguageTag> SelectedTranslationLanguageTag
        {
            get
            {
                // Only a TranslationLanguageViewModel carries a tag. The blank selection and any
                // other selectable entry give ValueNone.
                if (selectedTranslationLanguage is TranslationLanguageViewModel language)
                {
                    var languageTag = language.LanguageTag;

                    return FSharpValueOption<LanguageTag>.NewValueSome(languageTag);
                }
                else
                {
                    return FSharpValueOption<LanguageTag>.ValueNone;
                }
            }
        }

        public SelectableTranslationLanguageViewModel SelectedTranslationLanguage
        {
            [DebuggerStepThrough]
            get => selectedTranslationLanguage;
        }

        public ObservableCollection<SelectableTranslationLanguageViewModel> TranslationTargetLanguages
        {
            [DebuggerStepThrough]
            get => translationTargetLanguages;
        }

        public IEnumerable<SelectableTranslationLanguageViewModel> AvailableTranslationTargetLanguages
        {
            [DebuggerStepThrough]
            get
            {
                var languages = translationTargetLanguages;

                return SeqModule.Filter<SelectableTranslationLanguageViewModel>(FSharpFunc<SelectableTranslationLanguageViewModel, bool>.FromConverter((SelectableTranslationLanguageViewModel item) => !item.IsBlank), (IEnumerable<SelectableTranslationLanguageViewModel>)languages);
            }
        }

        /// <summary>
        /// One entry is subtracted for the blank language entry that the available list filters
        /// out, which assumes exactly one blank entry. For example, a blank entry plus three
        /// languages gives 3.
        /// </summary>
        public int TotalTranslationTargetLanguagesCount
        {
            [DebuggerStepThrough]
            get => translationTargetLanguages.Count - 1;
        }

        public int AvailableTranslationTargetLanguagesCount
        {
            get
            {
                var that = this;

                return SeqModule.Length(that.AvailableTranslationTargetLanguages);
            }
        }

        public bool HasAvailableTranslationTargetLanguages
        {
            get
            {
                var that = this;

                return that.AvailableTranslationTargetLanguagesCount > 0;
            }
        }

        public bool IsAvailableLanguageTranslationMappingIdentity
        {
            get
            {
                var that = this;

                // ForAll over an empty sequence is true, so with no available languages the
                // mapping counts as identity.
                return SeqModule.ForAll<SelectableTranslationLanguageViewModel>(FSharpFunc<SelectableTranslationLanguageViewModel, bool>.FromConverter((SelectableTranslationLanguageViewModel it) => it.IsIdentity), that.AvailableTranslationTargetLanguages);
            }
        }

        #endregion

        public bool HasDiagnosticIssues
        {
            get
            {
                var that = this;

                // Any single condition makes diagnostics present, including warning-only cases
                // such as runtime package issues, missing package directories and modules that are
                // only pulled in transitively.
                if (modules.UnresolvedModuleCount > 0 || that.CompilationUnitErrorCount > 0 || modules.HasPossibleRuntimePackageIssues || that.HasCodeGraphTranslationIssues || that.HasNestedProjectIssues || that.MissingPackageDirectoryCount > 0 || that.HasTransitiveOnlyPackageModules) return true;
                return false;
            }
        }

        public bool HasDiagnosticErrors
        {
            get
            {
                var that = this;

                // Errors are a subset of the issue conditions: unresolved modules,
                // compilation-unit errors, code-graph translation errors, and nested-project
                // advisories classed as errors.
                if (modules.UnresolvedModuleCount > 0 || that.CompilationUnitErrorCount > 0 || that.HasCodeGraphTranslationIssues) return true;
                var advisories = nestedProjectAdvisories;

                return hasNestedProjectErrors(advisories);
            }
        }

        public bool HasDiagnosticWarnings
        {
            get
            {
                var that = this;

                // Warnings are issues that are not errors, so a workspace that has errors never
                // shows the warning state as well.
                if (that.HasDiagnosticIssues)
                    return !that.HasDiagnosticErrors;
                return false;
            }
        }

        public int NestedProjectCount
        {
            get => nestedProjectAdvisories.Length;
        }

        public bool HasNestedProjectIssues
        {
            get
            {
                var that = this;

                return that.NestedProjectCount > 0;
            }
        }

        public bool HasNestedProjectErrors
        {
            get
            {
                var advisories = nestedProjectAdvisories;

                return hasNestedProjectErrors(advisories);
            }
        }

        public IEnumerable<NestedProjectAdvisoryViewModel> NestedProjectAdvisoryViewModels
        {
            get
            {
                var advisories = nestedProjectAdvisories;

                return SeqModule.Map<NestedProjectAdvisory, NestedProjectAdvisoryViewModel>(FSharpFunc<NestedProjectAdvisory, NestedProjectAdvisoryViewModel>.FromConverter((NestedProjectAdvisory a) => new NestedProjectAdvisoryViewModel(a)), (IEnumerable<NestedProjectAdvisory>)advisories);
            }
        }

        public void SetNestedProjectAdvisories(FSharpList<NestedProjectAdvisory> advisories)
        {
            var that = this;

            nestedProjectAdvisories = advisories;

            // Every property derived from the advisories is raised, then the conditional pages are
            // evaluated again, so that the diagnostics page's visibility and badges follow the new
            // list.
            OnPropertiesChanged(new string[] { "NestedProjectCount", "HasNestedProjectIssues", "HasNestedProjectErrors", "HasDiagnosticIssues", "HasDiagnosticErrors", "HasDiagnosticWarnings", "NestedProjectAdvisoryViewModels" });

            that.EvaluateConditionalPages();
        }

        public int MissingPackageDirectoryCount
        {
            get => missingPackageDirectories.Length;
        }

        public IEnumerable<MissingPackageDirectoryViewModel> MissingPackageDirectoryViewModels
        {
            get
            {
                var directories = missingPackageDirectories;

                return SeqModule.Map<MissingPackageDirectory, MissingPackageDirectoryViewModel>(FSharpFunc<MissingPackageDirectory, MissingPackageDirectoryViewModel>.FromConverter((MissingPackageDirectory d) => new MissingPackageDirectoryViewModel(d)), (IEnumerable<MissingPackageDirectory>)directories);
            }
        }

        public void SetMissingPackageDirectories(FSharpList<MissingPackageDirectory> directories)
        {
            var that = this;

            missingPackageDirectories = directories;

            // HasDiagnosticErrors is not raised because missing directories only add to the issue
            // and warning conditions.
            OnPropertiesChanged(new string[] { "MissingPackageDirectoryCount", "MissingPackageDirectoryViewModels", "HasDiagnosticIssues", "HasDiagnosticWarnings" });

            that.EvaluateConditionalPages();
        }

        public int TransitiveOnlyPackageModuleCount
        {
            // The set is recomputed from the symbol register on every read. The count, the flag
            // and the caution text each trigger a fresh computation.
            get => TransitiveOnlyPackageModules.get(logger, workspaceService.Symbols).Count;
        }

        public bool HasTransitiveOnlyPackageModules
        {
            get
            {
                var that = this;

                return that.TransitiveOnlyPackageModuleCount > 0;
            }
        }

        public IEnumerable<TransitiveOnlyPackageModuleViewModel> TransitiveOnlyPackageModuleViewModels
        {
            get
            {
                var register = workspaceService.Symbols;

                var moduleIds = TransitiveOnlyPackageModules.get(logger, register);

                // Ids without a known module are dropped, and the rest are sorted by module order
                // before being mapped, so the list order does not depend on the order of the ids.
                return SeqModule.Map<Vallavan.Workspace.Module, TransitiveOnlyPackageModuleViewModel>(new h.ae.Container.ToTransitiveOnlyViewModel(register), SeqModule.SortBy<Vallavan.Workspace.Module, Tuple<string, string>>(h.ae.Container.ToModulePublisherAndName.Instance, SeqModule.Choose<Guid, Vallavan.Workspace.Module>(new h.ae.Container.TryGetModuleById(register), (IEnumerable<Guid>)moduleIds)));
            }
        }

        public string TransitiveOnlyPackageModuleCaution
        {
            get
            {
                var that = this;

                var count = that.TransitiveOnlyPackageModuleCount;

                // Switching on count minus one picks the singular text only when the count is
                // exactly 1. Any other count, including 0, uses the plural template. For example,
                // a count of 3 gives "3 modules are loaded ...".
                switch (count - 1)
                {
                    case 0:
                        return "1 module is loaded only by search depth All. \"AL: Download symbols\" in Visual Studio Code does not update it, so it may be outdated.";
                    default:
                        // The count is formatted with the invariant culture, so the digits do not
                        // depend on the user's locale.
                        return String.Concat(count.ToString(null, System.Globalization.CultureInfo.InvariantCulture), " modules are loaded only by search depth All. \"AL: Download symbols\" in Visual Studio Code does not update them, so they may be outdated.");
                }
            }
        }

        public bool HasCodeGraphTranslationIssues
        {
            get
            {
                var that = this;

                ActiveCodeGraphServiceViewModel activeService = that.WorkspaceCodeGraph.ActiveService;

                // With no active code-graph service there can be no translation issues.
                if (activeService == null) return false;

                if (activeService.SyntaxTranslationErrorCount > 0) return true;
                return activeService.NameResolutionTranslationErrorCount > 0;
            }
        }

        public int CompilationUnitErrorCount
        {
            get => workspaceService.Symbols.CompilationUnitErrorCount;
        }

        public string CompilationUnitErrorText
        {
            get
            {
                var that = this;

                // Exactly one error gives "error"; every other count, including 0, gives "errors".
                switch (that.CompilationUnitErrorCount - 1)
                {
                    case 0:
                        return "error";
                    default:
                        return "errors";
                }
            }
        }

        public void UpdateSelectedModuleMetrics()
        {
            var that = this;

            that.evaluateSelectedModuleObjectTypeCounts(selectedModule);
            that.evaluateSelectedModulePageMetrics();
        }

        public WorkspaceModuleViewModel SelectedModule
        {
            [DebuggerStepThrough]
            get => selectedModule;
            set
            {
                var that = this;

                var oldModule = selectedModule;

                // The old module's settings are disposed only on an actual change. The metrics are
                // then recomputed for the new module, which may be null.
                if (SetAndThen(ref selectedModule, value, "SelectedModule"))
                {
                    if (oldModule is not null) oldModule.DisposeModuleSettings();

                    that.UpdateSelectedModuleMetrics();

                    OnPropertyChanged("UnselectModuleCommand");
                }
            }
        }

        public ObjectTypeCountGridViewModel SelectedModuleObjectTypeCounts
        {
            [DebuggerStepThrough]
            get => selectedModuleObjectTypeCounts;
        }

        public void ShowDiscovery()
        {
            modules.RefreshSelectedDiscovery();

            SelectPageByKind(PrismPageKind.Discovery, null);
        }

        public Uri RuntimePackageDocumentationUri
        {
            get => new Uri("https://docs.microsoft.com/en-us/dynamics365/business-central/dev-itpro/developer/devenv-creating-runtime-packages");
        }

        public DataLengthViewModel MemoryCacheLength
        {
            get
            {
                var size = workspaceService.MemoryCacheSize;

                // Only the case whose tag is 1 carries a size. Any other case gives null, so
                // bindings show nothing.
                if (size.Tag != 1)
                {
                    return null;
                }

                var length = size.Item;

                return new DataLengthViewModel(length);
            }
        }

        public bool IsEndUserFeatureLimited
        {
            [DebuggerStepThrough]
            get => workspaceService.Application.ActiveProfile.IsEndUserFeatureLimited;
        }

        public bool EnsureObjectContentView()
        {
            var that = this;

            // Object, ExtendedObject and Source already show object content. Dependency and Page
            // switch back to the previous choice and report true, so callers know the view
            // changed.
            switch (prismViewChoice)
            {
                case PrismViewChoice.ExtendedObject:
                case PrismViewChoice.Object:
                case PrismViewChoice.Source:
                    return false;
                case PrismViewChoice.Dependency:

                    // This relies on previousPrismViewChoice holding a content view when
                    // Dependency or Page is active.
                    that.SetViewChoice(previousPrismViewChoice);

                    return true;
                default:
                    throw new MatchFailureException("C:\\workspace\\repos\\vallavan-prism\\PrismForAL\\src\\Prism.Core\\Vm.Container.fs", 2361, 14);
            }
        }

        public PrismViewChoice ViewChoice
        {
            [DebuggerStepThrough]
            get => prismViewChoice;
            set
            {
                var that = this;

                that.SetViewChoice(value);
            }
        }

        public int ViewChoiceIndex
        {
            get
            {
                var that = this;

                return (int)that.ViewChoice;
            }
            set
            {
                var that = this;

                // The change is started without waiting, so the setter returns before the view
                // switch finishes.
                FSharpAsync.StartImmediate(that.ChangeViewChoiceAsync((PrismViewChoice)value), null);
            }
        }

        public bool IsObjectViewShown => prismViewChoice == PrismViewChoice.Object;

        public bool IsExtendedObjectViewShown => prismViewChoice == PrismViewChoice.ExtendedObject;

        public bool IsObjectOrExtendedObjectViewShown
        {
            get
            {
                switch (prismViewChoice)
                {
                    case PrismViewChoice.ExtendedObject:
                    case PrismViewChoice.Object:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool IsDependencyViewShown => prismViewChoice == PrismViewChoice.Dependency;

        public bool IsSourceViewShown => prismViewChoice == PrismViewChoice.Source;

        public DependencyListSettingsViewModel DependencyListSettings
        {
            [DebuggerStepThrough]
            get => dependencyListSettings;
        }

        public WorkspaceSourceRef WorkspaceSourceRef
        {
            [DebuggerStepThrough]
            get => workspaceService.WorkspaceSource;
        }

        public WorkspaceSourceType SourceType
        {
            [DebuggerStepThrough]
            get => workspaceService.WorkspaceSource.Type;
        }

        public WorkspaceSettingsViewModel WorkspaceSettings
        {
            [DebuggerStepThrough]
            get => workspaceSettings;
        }

        #region Module Dependency Graph

        // The ModuleRelations page's graph, made on its first read and kept, so a module focus set on it is the one shown.
        Vallavan.Prism.Mvvm.ViewModels.ViewModel moduleGraph;

        public Vallavan.Prism.Mvvm.ViewModels.ViewModel ModuleGraph
        {
            get
            {
                return moduleGraph ??= workspaceService.WorkspaceDialogService.GetModuleDependencyGraph(null);
            }
        }

        #endregion

        #region Commands

        public IRelayCommand<object> RevealCurrentNodeInObjectIndexCommand
        {
            get
            {
                var that = this;

                return Command.Sync<object>(ToCommandAction(_ =>
                {
                    // Nothing is revealed when there is no current index node.
                    if (that.CurrentObjectIndexNode is not null)
                        that.ObjectIndex.RevealNode(that.CurrentObjectIndexNode);
                }), null);
            }
        }

        public IRelayCommand<object> BusyCycleCommand
        {
            get
            {
                return Command.Sync<object>(ToCommandAction(_ =>
                {
                    Task.Delay(TimeSpan.FromSeconds(5));
                }), null);
            }
        }

        public IAsyncRelayCommand<object> ReopenCommand
        {
            get
            {
                var that = this;

                // Reopening reloads the sources, not only the current view.
                return Command.Async<object>(ToAsyncCommandAction(_ => that.Context.ReopenAsync()), null);
            }
        }

        public FSharpAsync<Unit> ChangeViewChoiceAsync(PrismViewChoice value)
        {
            var that = this;

            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => that.changeViewChoiceAsync(value)));
        }

        public IAsyncRelayCommand<object> SelectViewCommand
        {
            get
            {
                var that = this;

                // The command is disabled for the view that is already shown, so choosing the
                // current view again does nothing.
                return Command.Async<object>(ToAsyncCommandAction(arg00 => that.ChangeViewChoiceAsync((PrismViewChoice)arg00)), ToCanExecute(x => !((PrismViewChoice)x).Equals(that.ViewChoice)));
            }
        }

        public IRelayCommand<object> GoToPositionDialogCommand
        {
            get
            {
                var that = this;

                return Command.Sync<object>(ToCommandAction(_ => that.Context.WorkspaceDialogService.GoToPositionDialog()), ToCanExecute(_ => that.CurrentObjectReference is not null));
            }
        }

        public IRelayCommand<object> GoToPrismPathDialogCommand
        {
            get
            {
                var that = this;

                return Command.Sync<object>(ToCommandAction(_ => that.Context.WorkspaceDialogService.GoToPrismPathDialog()), null);
            }
        }

        public IRelayCommand<object> SearchPaletteCommand
        {
            get
            {
                var that = this;

                return Command.Sync<object>(ToCommandAction(_ => that.Context.WorkspaceDialogService.SearchPaletteDialog(FSharpList<string>.Empty)), null);
            }
        }

        public IRelayCommand<object> ToggleObjectsExpandedCommand
        {
            get
            {
                var that = this;

                return Command.Sync<object>(ToCommandAction(_ =>
                {
                    // Expands or collapses the object index, as the other workspace view model's
                    // command of this name does.
                    that.objectIndex.IsExpanded = !that.objectIndex.IsExpanded;
                }), null);
            }
        }

        public IRelayCommand<object> SearchPaletteModeCommand
        {
            get
            {
                var that = this;

                // The palette opens with the mode's text as its first token.
                return Command.Sync<object>(ToCommandAction(arg00 =>
                {
                    var mode = arg00 as string;

                    that.Context.WorkspaceDialogService.SearchPaletteDialog(string.IsNullOrEmpty(mode) ? FSharpList<string>.Empty : FSharpList<string>.Cons(mode, FSharpList<string>.Empty));
                }), null);
            }
        }

        public IRelayCommand<object> PinnedSearchCommand
        {
            get
            {
                var that = this;

                // A string parameter is the pinned palette's first token; without one it shows the
                // pinned hits (shortcuts and recent items).
#if OTHER_VERSION
                // Another version: pinned names mapped to global-search queries the palette does not take;
                // the built command is the h.ae.Container closure below.
                return Command.Sync<object>(ToCommandAction(arg00 =>
                {
                    string query;

                    // Each pinned name maps to a fixed global-search query. Unknown names do
                    // nothing, so the palette is not opened.
                    switch ((string)arg00)
                    {
                        case "RecentlyVisited":
                            query = "r:";

                            break;
                        case "Menu":
                            query = "m:";

                            break;
                        case "Show":
                            query = "s:";

                            break;
                        case "Structures":
                            query = "s:tables";

                            break;
                        case "References":
                            query = "r:objects";

                            break;
                        case "ModulesOrNamespaces":
                            query = "r:modules";

                            break;
                        case "Procedures":
                            query = "r:procedures";

                            break;
                        case "Variables":
                            query = "r:variables";

                            break;
                        case "IntrinsicSymbols":
                            query = "r:intrinsics";

                            break;
                        default:
                            query = null;

                            break;
                    }

                    if (query is null) return;

                    that.Context.WorkspaceDialogService.PinnedSearchDialog(FSharpList<string>.Cons(query, FSharpList<string>.Empty));
                }), null);
#else
                return Command.Sync<object>(new h.ae.Container.PinnedSearchCommand { @this = that }, null);
#endif
            }
        }

        public IRelayCommand<object> GotoCurrentObjectCommand
        {
            get
            {
                var that = this;

                return Command.Sync<object>(ToCommandAction(_ => that.GoToCurrentObject()), null);
            }
        }

        public IRelayCommand<object> FreeTextSearchDialogCommand
        {
            get
            {
                var that = this;

                return Command.Sync<object>(ToCommandAction(_ => that.Context.WorkspaceDialogService.FreeTextSearchDialog(SearchScopeEnum.AllObjects)), null);
            }
        }

        public IRelayCommand<object> RevealWorkspacePathCommand
        {
            get
            {
                var that = this;

                return Command.Sync<object>(ToCommandAction(_ => that.Context.WorkspaceDialogService.ExploreWorkspacePath()), null);
            }
        }

        public IRelayCommand<object> SaveSolutionMetricsCommand
        {
            get
            {
                var that = this;

                return Command.Sync<object>(ToCommandAction(_ =>
                {
                    var writer = new Microsoft.Win32.SaveFileDialog { Filter = "CSV files (*.csv)|*.csv" };

                    writer.Title = "Save Solution Metrics as a CSV File";

                    var dialog = writer;

                    // The suggested file name is the workspace path with a .csv extension, so it
                    // lands next to the workspace.
                    dialog.FileName = Path.ChangeExtension(that.WorkspacePath, ".csv");

                    var result = dialog.ShowDialog(that.Context.Window) == true;

                    // Nothing is saved when the dialog is cancelled.
                    if (result)
                    {
                        that.SaveSolutionMetrics(dialog.FileName);
                    }
                }), null);
            }
        }

        public ICommand ExploreWorkspaceCommand
        {
            get
            {
                var that = this;

                return Command.Sync<object>(ToCommandAction(_ => that.Context.WorkspaceDialogService.ExploreWorkspacePath()), null);
            }
        }

        public ICommand ExploreOutlineCommand
        {
            get
            {
                var that = this;

                return Command.Sync<object>(ToCommandAction(_ => Main.Container.ExploreOutline(that, null)), ToCanExecute(_ => that.CurrentObject is not null));
            }
        }

        public ICommand OpenWorkspaceExplorerCommand
        {
            get
            {
                var that = this;

                return Command.Sync<object>(ToCommandAction(_ => Main.Container.OpenWorkspaceExplorer(that, null)), null);
            }
        }

        public ICommand ShowControlPanelCommand
        {
            get
            {
                var that = this;

                return Command.Sync<object>(ToCommandAction(_ => that.App.ShowConfigurationWindow()), null);
            }
        }

        public ICommand ShowCommand
        {
            get
            {
                var that = this;

                return Command.Sync<object>(ToCommandAction(_ => Main.Container.FocusWorkspaceWindow(that, null)), null);
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                var that = this;

                // Closing without force may be refused, while ForceCloseCommand passes true.
                return Command.Async<object>(ToAsyncCommandAction(_ => Main.Container.Close(that, null)), null);
            }
        }

        public ICommand ForceCloseCommand
        {
            get
            {
                var that = this;

                return Command.Async<object>(ToAsyncCommandAction(_ => Main.Container.CloseForce(that, null)), null);
            }
        }

        public FeatureCommand ShowModuleRelationsCommand
        {
            get
            {
                var that = this;

                return FeatureCommand.New(PrismFeature.ModuleDependencyGraph, ToCommandAction(_ => that.SelectPageByKind(PrismPageKind.ModuleRelations, null)), null, null, null);
            }
        }

        #endregion

        public void AddModuleDefinition(ModuleViewModel viewModel)
        {
            moduleDefinitions.Add(viewModel);
        }

        public ObservableCollection<ModuleViewModel> ModuleDefinitions
        {
            [DebuggerStepThrough]
            get => moduleDefinitions;
        }

        public FSharpOption<ObjectReferenceViewModel> FindObjectReference(QualifiedObjectReference oref)
        {
            if (objectReferenceMap.TryGetValue(oref, out var model))
                return FSharpOption<ObjectReferenceViewModel>.Some(model);

            return null;
        }

        /// <summary>
        /// An unqualified reference without a module goes to the overload for an object alone, not
        /// to the qualified map.
        /// </summary>
        public ObjectReferenceViewModel FindOrCreateObjectReference(QualifiableObjectReference qoref)
        {
            var that = this;

            if (qoref.Module.IsSome)
                return that.FindOrCreateObjectReference(new QualifiedObjectReference(qoref.Module.Value, qoref.Object));

            return that.FindOrCreateObjectReference(qoref.Object);
        }

        /// <summary>
        /// Catalogued references from the frozen map take priority. After that, an earlier ad-hoc
        /// instance is reused, so the same reference always yields the same view-model.
        /// </summary>
        public ObjectReferenceViewModel FindOrCreateObjectReference(QualifiedObjectReference qoref)
        {
            var that = this;

            if (objectReferenceMap.TryGetValue(qoref, out var existing))
            {
                return existing;
            }

            if (adHocObjectReferenceMap.TryGetValue(qoref, out var adHoc))
            {
                return adHoc;
            }

            var symbol = workspaceService.Symbols.TryContextFreeObjectSymbol(qoref);

            // With no context-free symbol, the reference gets an empty name and no compilation
            // unit, and it is still cached so that later lookups return this instance.
            if (symbol.Tag != 1)
            {
                var designator = that.GetOrCreateModuleDefinition(new QualifiableObjectReference(FSharpValueOption<Guid>.NewValueSome(qoref.Module), qoref.Object));

                var model = new ObjectReferenceViewModel(workspaceService, new QualifiableObjectReference(FSharpValueOption<Guid>.NewValueSome(qoref.Module), qoref.Object), "", null, designator, null);

                adHocObjectReferenceMap[qoref] = model;

                return model;
            }
            else
            {
                var compilationUnit = that.CompilationUnit(symbol.Item);

                CompilationUnitViewModel cuModel = compilationUnit != null ? compilationUnit.Value : null;

                var designator = that.GetOrCreateModuleDefinition(new QualifiableObjectReference(FSharpValueOption<Guid>.NewValueSome(qoref.Module), qoref.Object));

                var symbols = workspaceService.Symbols;

                var nameSymbol = workspaceService.Symbols.TryContextFreeObjectSymbol(qoref);

                // The name lookup repeats the symbol query, and the name is left empty when that
                // query finds nothing.
                var name = nameSymbol.Tag == 1 ? symbols.Name(nameSymbol.Item) : "";

                var model = new ObjectReferenceViewModel(workspaceService, new QualifiableObjectReference(FSharpValueOption<Guid>.NewValueSome(qoref.Module), qoref.Object), name, cuModel, designator, null);

                adHocObjectReferenceMap[qoref] = model;

                return model;
            }
        }

        public ModuleViewModel GetModuleDefinitionOrDefault(Guid id)
        {
            var definition = SeqModule.TryFind<ModuleViewModel>(FSharpFunc<ModuleViewModel, bool>.FromConverter((ModuleViewModel it) => it.Id.Equals(id)), (IEnumerable<ModuleViewModel>)moduleDefinitions);

            if (definition == null) return null;

            return definition.Value;
        }

        /// <summary>
        /// With a module id, this returns the known definition or null when none matches. Without a
        /// module, a new non-catalogued module view-model is created on every call, so the result
        /// is never shared.
        /// </summary>
        public ModuleViewModel GetOrCreateModuleDefinition(QualifiableObjectReference qoref)
        {
            var that = this;

            if (qoref.Module.IsSome)
            {
                return that.GetModuleDefinitionOrDefault(qoref.Module.Value);
            }

            return that.CreateNonCatalogedModuleViewModel();
        }

        /// <summary>
        /// Same as GetOrCreateModuleDefinition, except that a reference without a module yields
        /// null instead of creating a view-model.
        /// </summary>
        public ModuleViewModel GetOrCreateModuleDefinitionOrNull(QualifiableObjectReference qoref)
        {
            var that = this;

            if (qoref.Module.IsSome)
            {
                return that.GetModuleDefinitionOrDefault(qoref.Module.Value);
            }

            return null;
        }

        /// <summary>
        /// The list and the path index are updated together. A second unit with the same path
        /// replaces the first in the index but stays in the list.
        /// </summary>
        public void AddCompilationUnit(CompilationUnitViewModel viewModel)
        {
            compilationUnits.Add(viewModel);

            compilationUnitByPath[viewModel.Path] = viewModel;
        }

        /// <summary>
        /// Compilation units are matched by file name through compilationUnitByPath. This works
        /// only if AddCompilationUnit registered the unit under the same name, and it gives none
        /// when no unit was registered.
        /// </summary>
        public FSharpOption<CompilationUnitViewModel> CompilationUnit(int symbol)
        {
            var cu = workspaceService.Symbols.CompilationUnit(symbol);

            string path = cu.Filestamp.Path.Name;

            if (((IReadOnlyDictionary<string, CompilationUnitViewModel>)compilationUnitByPath).TryGetValue(path, out var viewModel))
            {
                return FSharpOption<CompilationUnitViewModel>.Some(viewModel);
            }

            return null;
        }

        public ObservableCollection<CompilationUnitViewModel> CompilationUnits
        {
            [DebuggerStepThrough]
            get => compilationUnits;
        }

        public ModuleViewModel CurrentModule
        {
            get
            {
                // With no current reference there is no current module. These getters are raised
                // together from CurrentObjectReference.
                if (currentObjectReference is null) return null;

                return currentObjectReference.Module;
            }
        }

        public WorkspaceModuleViewModel CurrentModuleAgent
        {
            get
            {
                if (currentObjectReference is null) return null;

                // Only resolved modules are searched, so a current object from a module that is
                // not resolved gives null.
                var option = SeqModule.TryFind<WorkspaceModuleViewModel>(FSharpFunc<WorkspaceModuleViewModel, bool>.FromConverter((WorkspaceModuleViewModel it) => it.moduleId.Equals(currentObjectReference.Module.Id)), modules.ResolvedModuleSeq);
                if (option == null) return null;

                return option.Value;
            }
        }

        public bool IsCurrentModuleSymbolSource
        {
            get
            {
                if (currentObjectReference is null) return false;

                return currentObjectReference.IsSymbolSource;
            }
        }

        public string ShowCurrentModuleTooltip
        {
            get
            {
                ModuleViewModel module = this.CurrentModule;

                // The tooltip has its own text for when nothing is selected, which matches the
                // command being disabled then.
                if (module == null) return "No object currently selected.";

                return "Module \"" + module.Name + "\" from \"" + module.Publisher + "\" with version \"" + module.Version + "\".";
            }
        }

        public IRelayCommand<object> ShowCurrentModuleCommand
        {
            get
            {
                var that = this;

                return Command.Sync<object>(ToCommandAction(_ =>
                {
                    if (that.CurrentModule is { } module)
                    {
                        that.ShowModule(module);
                    }
                }), ToCanExecute(_ => that.CurrentModule is not null));
            }
        }

        public ICommand SaveObjectDependenciesCommand
        {
            get
            {
                var that = this;

                return FeatureCommand.New(PrismFeature.ObjectDependenciesReport, ToCommandAction(_ => Main.Container.SaveObjectDependenciesDialog(that, null)), null, null, null);
            }
        }

        public ICommand SaveUnreferencedObjectsCommand
        {
            get
            {
                var that = this;

                return FeatureCommand.New(PrismFeature.UnreferencedObjectsReport, ToCommandAction(_ => Main.Container.SaveUnreferencedObjectsDialog(that, null)), null, null, null);
            }
        }

        public IRelayCommand<object> RuntimePackageDocumentationUriCommand
        {
            get
            {
                var that = this;

                return Command.Sync<object>(ToCommandAction(_ => Browser.Open(that.RuntimePackageDocumentationUri.AbsoluteUri)), null);
            }
        }

        public IRelayCommand<object> UnselectModuleCommand
        {
            get
            {
                var that = this;

                // Clearing the selection goes through the setter, so the old module's settings are
                // disposed and the metrics are updated.
                return Command.Sync<object>(ToCommandAction(arg00 => that.SelectedModule = null), ToCanExecute(arg10 => that.SelectedModule != null));
            }
        }

        #region Diagnostics

        public DiagnosticsKind SelectedDiagnosticsKind
        {
            [DebuggerStepThrough]
            get => selectedDiagnosticsKind;
            [DebuggerStepThrough]
            set => Set(ref selectedDiagnosticsKind, value, "SelectedDiagnosticsKind");
        }

        public IRelayCommand<object> GoToDiagnosticsCommand
        {
            get
            {
                var that = this;

                return Command.Sync<object>(ToCommandAction(_ => that.SelectPageByKind(PrismPageKind.DiagnosticsOverview, null)), null);
            }
        }

        #endregion

        #region Reporting

        public bool HasDeveloperFeature
        {
            [DebuggerStepThrough]
            get => workspaceService.Application.HasDeveloperFeature;
        }

        public IRelayCommand<object> TestObjectPickerCommand
        {
            get
            {
                var that = this;

                return Command.Developer<object>(ToCommandAction(_ => Main.Container.OpenTestObjectPicker(that, null)), null);
            }
        }

        public ReportsViewModel Reporting
        {
            [DebuggerStepThrough]
            get => reporting;
        }

        public DeveloperOperationsViewModel DeveloperOperations
        {
            get
            {
                var that = this;

                // Developer operations are hidden as null when the developer feature is absent,
                // even though the instance still exists.
                if (!that.HasDeveloperFeature) return null;

                return developerOperations;
            }
        }

        public FeatureCommand SaveDependenciesToFileCommand
        {
            get
            {
                var that = this;

                return FeatureCommand.New(PrismFeature.ObjectDependenciesReport, ToCommandAction(_ => Main.Container.SaveDependenciesDialog(that, null)), null, null, null);
            }
        }

        public FeatureCommand SaveDependenciesToDatabaseCommand
        {
            get
            {
                var that = this;

                return FeatureCommand.New(PrismFeature.ObjectDependenciesReport, ToCommandAction(_ => Main.Container.SaveObjectDependencies(that, null)), null, null, null);
            }
        }

        public FeatureCommand SaveNameResolutionToFileCommand
        {
            get
            {
                var that = this;

                return FeatureCommand.New(PrismFeature.NameResolutionReport, ToCommandAction(_ => Main.Container.SaveNameResolutionDialog(that, null)), null, null, null);
            }
        }

        public FeatureCommand SaveNameResolutionToDatabaseCommand
        {
            get
            {
                var that = this;

                return FeatureCommand.New(PrismFeature.NameResolutionReport, ToCommandAction(_ => Main.Container.SaveNameResolution(that, null)), null, null, null);
            }
        }

        public FeatureCommand SaveUnresolvedNamesCommand
        {
            get
            {
                var that = this;

                // The name-resolution dependencies are computed twice, once for each argument.
                return FeatureCommand.New(PrismFeature.NameResolutionReport, ToCommandAction(_ => Main.Container.SaveUnresolvedNamesDialog(that, null)), null, null, null);
            }
        }

        public IRelayCommand<object> SaveObjectAstCommand
        {
            get
            {
                var that = this;

                return Command.Developer<object>(ToCommandAction(_ => Main.Container.SaveObjectAstDialog(that, null)), null);
            }
        }

        public FeatureCommand SaveUsagesCommand
        {
            get
            {
                var that = this;

                return FeatureCommand.New(PrismFeature.DeclarationUsagesReport, ToCommandAction(_ => Main.Container.SaveUsagesDialog(that, null)), null, null, null);
            }
        }

        public IRelayCommand<object> ShowTranslationMetadataCommand
        {
            get
            {
                var that = this;

                return Command.Developer<object>(ToCommandAction(_ => that.ShowTranslationMetadata()), ToCanExecute(_ => Sentinel.IsRunning));
            }
        }

        public IAsyncRelayCommand<object> ShowPageLayoutCommand
        {
            get
            {
                var that = this;

                return Command.DeveloperAsync<object>(ToAsyncCommandAction(arg00 => Main.Container.ShowPageLayout(that, arg00)), null);
            }
        }

        public IRelayCommand<object> DumpSymbolIndexCommand
        {
            get
            {
                var that = this;

                return Command.Developer<object>(new h.ae.Container.DumpSymbolIndex<object> { @this = that }, FSharpOption<FSharpFunc<object, bool>>.Some(h.ae.Container.CanDumpSymbolIndex<object>.Instance));
            }
        }

        public IRelayCommand<object> DumpProceduralInsightsCommand
        {
            get
            {
                var that = this;

                return Command.Developer<object>(new h.ae.Container.DumpProceduralInsights<object> { @this = that }, FSharpOption<FSharpFunc<object, bool>>.Some(h.ae.Container.CanDumpProceduralInsights<object>.Instance));
            }
        }

        public IAsyncRelayCommand<object> ThrowExceptionCommand
        {
            get
            {
                return Command.DeveloperAsync<object>(h.ae.Container.ThrowTestExceptionCommand.Instance, null);
            }
        }

        public IRelayCommand<object> ObjectSweepCommand
        {
            get
            {
                return Command.Developer<object>(new h.ae.Container.SweepAllObjects(this), null);
            }
        }

        public IRelayCommand<object> ObjectSweepOutlineCommand
        {
            get
            {
                // The sweep that opens each object's outline.
                return Command.Developer<object>(new h.ae.Container.SweepActiveObjects(this), null);
            }
        }

        public IRelayCommand<object> ObjectSweepScrollingCommand
        {
            get
            {
                // The sweep that scrolls through each object.
                return Command.Developer<object>(new h.ae.Container.SweepStaticObjects(this), null);
            }
        }

        #endregion

        #region Perms

        public static string PermissionDescription(string permissions)
        {
            // Each letter is mapped to a name and joined with ", ". For example, "rim" gives
            // "Read, Insert, Modify". Letters outside r, i, m, d and x give "Unknown", and an
            // empty string gives "".
            return SeqModule.Fold<string, string>(FSharpFunc<string, FSharpFunc<string, string>>.FromConverter((string acc) => FSharpFunc<string, string>.FromConverter((string description) => acc == "" ? description : acc + ", " + description)), "", SeqModule.Map<char, string>(FSharpFunc<char, string>.FromConverter((char c) =>
            {
                switch (c)
                {
                    case 'r':
                        return "Read";
                    case 'i':
                        return "Insert";
                    case 'm':
                        return "Modify";
                    case 'd':
                        return "Delete";
                    case 'x':
                        return "Execute";
                    default:
                        return "Unknown";
                }
            }), System.Linq.Enumerable.AsEnumerable<char>(permissions)));
        }

        #endregion

        /// <summary>
        /// This adapts a C# torvalio to the F# function the command helpers expect. Null stands for
        /// Unit.
        /// </summary>
        private static FSharpFunc<object, Unit> ToCommandAction(Action<object> action)
        {
            return FSharpFunc<object, Unit>.FromConverter((object arg) =>
            {
                action(arg);
                return null;
            });
        }

        private static FSharpFunc<object, FSharpAsync<Unit>> ToAsyncCommandAction(Func<object, FSharpAsync<Unit>> action)
        {
            return FSharpFunc<object, FSharpAsync<Unit>>.FromConverter((object arg) => action(arg));
        }

        /// <summary>
        /// This always returns Some, so passing a predicate always enables CanExecute checks.
        /// Commands that pass null instead have no predicate.
        /// </summary>
        private static FSharpOption<FSharpFunc<object, bool>> ToCanExecute(Func<object, bool> predicate)
        {
            return FSharpOption<FSharpFunc<object, bool>>.Some(FSharpFunc<object, bool>.FromConverter((object arg) => predicate(arg)));
        }

        private static FSharpFunc<Unit, Unit> ToUIAction(Action action)
        {
            return FSharpFunc<Unit, Unit>.FromConverter((Unit _) =>
            {
                action();
                return null;
            });
        }

        /// <summary>
        /// Disposal runs through the usage tracker, which wraps the shared window dispose logic.
        /// </summary>
        ValueTask IAsyncDisposable.DisposeAsync()
        {
            return usage.DisposeAsync(FSharpFunc<Unit, Task<Unit>>.FromConverter((Unit _) => disposeAsyncImpl()), null);
        }

        void IRecipient<DefaultTranslationLanguageChangedMessage>.Receive(DefaultTranslationLanguageChangedMessage message)
        {
            // Messages can arrive on any thread, so each handler is marshalled to the UI thread
            // before it touches bound state.
            UIThread.Safe<Unit>(ToUIAction(() => updateDefaultTranslationLanguage()), null);
        }

        void IRecipient<LicenseChangedMessage>.Receive(LicenseChangedMessage message)
        {
            UIThread.Safe<Unit>(ToUIAction(() => Container.RefreshFeatures(this)), null);
        }

        void IRecipient<RepositoryUpdateRequestedMessage>.Receive(RepositoryUpdateRequestedMessage message)
        {
            UIThread.Safe<Unit>(ToUIAction(() => Container.UpdateRepositoryInformation(this, message)), null);
        }

        void IRecipient<HistoryChangedMessage>.Receive(HistoryChangedMessage message)
        {
            UIThread.Safe<Unit>(ToUIAction(() => Container.ApplyHistoryChange(this, message)), null);
        }

        void IRecipient<GraphServiceChangedMessage>.Receive(GraphServiceChangedMessage message)
        {
            UIThread.Safe<Unit>(ToUIAction(() => onGraphServiceChanged()), null);
        }

        /// <summary>
        /// Unregistering happens directly and not on the UI thread, so no further messages reach
        /// this view-model once the workspace is closing.
        /// </summary>
        void IRecipient<WorkspaceClosingMessage>.Receive(WorkspaceClosingMessage message)
        {
            // The messenger is looked up by workspace id and assumed to be the same one New
            // registered with.
            PrismMessenger.Workspace(workspaceService.Id).Unregister(this);
        }

        void IRecipient<ShowUsedGlobalVariablesChangedMessage>.Receive(ShowUsedGlobalVariablesChangedMessage message)
        {
            UIThread.Safe<Unit>(ToUIAction(() => workspaceService.Navigator.GoToCurrent(ReloadPolicy.Reload)), null);
        }

        void IRecipient<ShowInheritedInterfaceProceduresChangedMessage>.Receive(ShowInheritedInterfaceProceduresChangedMessage message)
        {
            UIThread.Safe<Unit>(ToUIAction(() => workspaceService.Navigator.GoToCurrent(ReloadPolicy.Reload)), null);
        }
    }
}
