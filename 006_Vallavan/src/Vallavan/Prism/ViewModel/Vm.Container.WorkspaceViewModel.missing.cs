using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.Mvvm.ViewModels.History;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel
{
    /// <summary>
    /// The workspace window's view model: what it is made of, and the private steps its members
    /// call (the workspace path, the marked lines, the view choice, the selected module's counts,
    /// the translation languages, and what the workspace's messages change).
    /// </summary>
    public sealed partial class WorkspaceViewModel
    {
        /// <summary>Static initialisation state (h.ae sets it once the trace exists).</summary>
        internal static int initStage;

        /// <summary>The view model itself, as the closures made in its constructor reach it.</summary>
        internal FSharpRef<WorkspaceViewModel> @this;

        internal WorkspaceViewModel(IAppShell app, CodeGraphEphemeralSettingsViewModel graphSettings, IMemorySafeWorkspaceService workspaceService)
        {
            this.@this = new FSharpRef<WorkspaceViewModel>(this);
            this.workspaceService = workspaceService;
            this.app = app;
            this.logger = workspaceService.Application.Logger;
            this.usage = ResourceTracker.CreateSync<WorkspaceViewModel>();
            this.cleanup = new CleanupQueue<WorkspaceViewModelTag>();
            this.syntacticQualifiedObjectRefEqComparer = EqualityComparer<QualifiedObjectReference>.Default;
            this.pages = new PageCollection();
            this.solutionPages = new ObservableCollection<PageNavigationItemViewModel>();
            this.solutionModulePages = new ObservableCollection<PageNavigationItemViewModel>();
            // The workspace service hands out this window's notices and operations (it reads them
            // from this view model, which it does not hold yet), so the view model makes them.
            this.notifications = new Mvvm.ViewModels.Notification.NotificationCollectionViewModel();
            this.operations = new Mvvm.ViewModels.Operation.OperationsViewModel(this.logger);
            this.developerOperations = new DeveloperOperationsViewModel(workspaceService);
            this.reporting = new ReportsViewModel(workspaceService);
            this.compilationUnitDiagnostics = new Lazy<WorkspaceCompilationUnitDiagnosticsViewModel>(() => Container.CreateCompilationUnitDiagnostics(this));
            this.moduleDefinitions = new ObservableCollection<ModuleViewModel>();
            this.compilationUnits = new ObservableCollection<CompilationUnitViewModel>();
            this.compilationUnitByPath = new Dictionary<string, CompilationUnitViewModel>(StringComparer.OrdinalIgnoreCase);
            this.adHocObjectReferenceMap = new Dictionary<QualifiedObjectReference, ObjectReferenceViewModel>();
            this.markedCodeLines = new Dictionary<int, HashSet<int>>();
            this.nestedProjectAdvisories = FSharpList<NestedProjectAdvisory>.Empty;
            this.missingPackageDirectories = FSharpList<MissingPackageDirectory>.Empty;
            this.prismViewChoice = PrismViewChoice.Object;
            this.previousPrismViewChoice = PrismViewChoice.Object;
            this.objectViewSettings = ObjectViewSettingsViewModel.DefaultObjectSettings();
            this.dependencyListSettings = new DependencyListSettingsViewModel();
            this.workspaceSettings = new WorkspaceSettingsViewModel();
            this.languagePicker = new TranslationLanguagePickerViewModel();
            this.blankTranslationLanguage = new BlankTranslationLanguageViewModel();
            this.selectedTranslationLanguage = this.blankTranslationLanguage;
            this.translationTargetLanguages = new ObservableCollection<SelectableTranslationLanguageViewModel> { this.blankTranslationLanguage };

            // The index's modules are the module definitions its objects and the object index's
            // module groups name (AddModuleDefinition has no other caller).
            var symbols = workspaceService.Symbols;
            foreach (var module in symbols.AllModules)
                this.AddModuleDefinition(ModuleViewModelMapExtensions.ToModuleViewModel(workspaceService, module, ModuleSourceType.WorkspaceSource));
            // Each file of the index is a compilation unit; the solution diagnostics page lists those with errors.
            foreach (var file in symbols.CompilationUnitFiles)
                this.AddCompilationUnit(new CompilationUnitViewModel(workspaceService, new WeakReference<WorkspaceViewModel>(this), file));

            // Every object of the index gets its reference view model once; lookups by symbol and
            // by qualified reference share the instances.
            var references = new ObservableCollection<ObjectReferenceViewModel>();
            var bySymbol = new Dictionary<int, ObjectReferenceViewModel>();
            var byReference = new Dictionary<QualifiedObjectReference, ObjectReferenceViewModel>(this.syntacticQualifiedObjectRefEqComparer);
            foreach (var symbol in symbols.ObjectSymbols)
            {
                var qoref = symbols.Dereference(symbol);
                var qualifiable = new QualifiableObjectReference(FSharpValueOption<Guid>.NewValueSome(qoref.Module), qoref.Object);
                var reference = new ObjectReferenceViewModel(workspaceService, qualifiable, symbols.Name(symbol), null, this.GetOrCreateModuleDefinitionOrNull(qualifiable), null);
                references.Add(reference);
                bySymbol[symbol] = reference;
                byReference.TryAdd(qoref, reference);
            }
            this.objectReferences = new ReadOnlyObservableCollection<ObjectReferenceViewModel>(references);
            this.objectReferenceSymbolMap = bySymbol.ToFrozenDictionary();
            this.objectReferenceMap = byReference.ToFrozenDictionary(this.syntacticQualifiedObjectRefEqComparer);

            this.namespacePage = new NamespacesPageViewModel(workspaceService, FuncConvert.FromFunc<ObjectIndexProperty, string>(Container.ObjectIndexPath));
            this.navigator = NavigatorViewModel.New(workspaceService);
            this.recentHistoryItems = this.navigator.RecentHistory;
            this.navBackHistory = this.navigator.NavigationHistoryBack;
            this.navForwardHistory = this.navigator.NavigationHistoryForward;
            this.navigatorView = CollectionViewSource.GetDefaultView(this.recentHistoryItems);
            // The object tree shows these references, so their marks (visited, bookmarked) are the tree's.
            this.objectIndex = new ObjectIndexViewModel(workspaceService, this.moduleDefinitions, FuncConvert.FromFunc<ObjectIndexProperty, string>(Container.ObjectIndexDataPath), null, this.objectReferenceSymbolMap);
            this.selectedModuleObjectTypeCounts = Mvvm.ViewModels.Al.Object.ObjectTypeCountGridViewModel.Start();
            this.workspaceCodeGraph = WorkspaceCodeGraphViewModel.New(workspaceService, graphSettings);
            this.mcpHostServiceViewModel = new McpHostServiceViewModel(workspaceService.McpHostService);
            this.modules = WorkspaceModulesViewModel.New(workspaceService, this, this.logger);

            // What the view model made is let go of when it is disposed, in the order of the tags.
            this.operationStartedSubscription = OperationWindowProgress.subscribe(this, this.operations);
            CleanupQueueExtensions.pushDisposable(this.cleanup.WithTag(WorkspaceViewModelTag.OperationStartedSubscription), this.operationStartedSubscription);
            CleanupQueueExtensions.pushDisposable(this.cleanup.WithTag(WorkspaceViewModelTag.SelectedModuleObjectTypeCounts), this.selectedModuleObjectTypeCounts);
            CleanupQueueExtensions.AddAsyncDisposable(this.cleanup.WithTag(WorkspaceViewModelTag.WorkspaceCodeGraph), this.workspaceCodeGraph);
            CleanupQueueExtensions.AddAsyncDisposable(this.cleanup.WithTag(WorkspaceViewModelTag.ObjectIndex), this.objectIndex);
            CleanupQueueExtensions.pushDisposable(this.cleanup.WithTag(WorkspaceViewModelTag.Navigator), this.navigator);
            CleanupQueueExtensions.AddAsyncDisposable(this.cleanup.WithTag(WorkspaceViewModelTag.Operations), this.operations);

            this.AddDefaultPages();
            this.UpdateSelectedModuleMetrics();
        }

        /// <summary>The pages the workspace window navigates between.</summary>
        public PageCollection Pages => this.pages;

        public WorkspaceSymbolIndex Symbols => this.workspaceService.Symbols;

        public FSharpOption<Vallavan.Graph.ICodeGraphService> ActiveGraphService => this.workspaceService.ActiveGraphService;

        /// <summary>
        /// The workspace path: the raw one is where the workspace is read from; formatted, a
        /// folder loses its trailing separator; the title names the product after it.
        /// </summary>
        internal string getWorkspacePath(bool hasTitle, bool applyFormatters)
        {
            var path = this.workspaceService.WorkspaceSource.Path.Name ?? "";
            if (applyFormatters)
                path = Path.TrimEndingDirectorySeparator(path);
            return hasTitle ? path + " - Vallavan Prism" : path;
        }

        /// <summary>The object's marks are registered with the workspace, so its code lines show them.</summary>
        internal void onMarkedCodeLinesChanged(int @object, HashSet<int> lines)
        {
            this.workspaceService.ClearCodeLineMarkRegistrations(FSharpOption<int>.Some(@object));
            foreach (var line in lines)
                this.workspaceService.RegisterCodeLineMark(@object, line, false);
        }

        internal static bool hasNestedProjectErrors(FSharpList<NestedProjectAdvisory> advisories) =>
            advisories.Any(a => a.Severity.Tag == NestedProjectSeverity.Tags.Error);

        /// <summary>Goes to the object of the current object index node again, reloading it.</summary>
        internal FSharpAsync<Unit> goToCurrentObjectAsync()
        {
            var node = this.CurrentObjectIndexNode;
            if (node?.Data is ObjectReferenceViewModel reference && reference.TryGetLink() is { } link)
            {
                // Every behaviour option is the default one but the reload, so the object is read again.
                var defaults = LinkNavigationBehaviorOptions.Default;
                var options = new LinkNavigationOptions(link.Value, null, FSharpOption<LinkNavigationBehaviorOptions>.Some(
                    new LinkNavigationBehaviorOptions(defaults.ShowInBaseObject, ReloadPolicy.Reload, defaults.EnsureObjectPageShown, defaults.FocusInObjectIndex, defaults.ErrorPolicy)));
                return this.workspaceService.Navigator.GoToAsync(options);
            }
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        /// <summary>
        /// Switches the view; the view shown before a dependency view is remembered, so the object
        /// content view can come back to it. The current object's section shortcuts, shown in either
        /// object view, are read again.
        /// </summary>
        public void SetViewChoice(PrismViewChoice value)
        {
            var before = this.prismViewChoice;
            if (this.SetAndThen(ref this.prismViewChoice, value, "ViewChoice"))
            {
                if (before != PrismViewChoice.Dependency)
                    this.previousPrismViewChoice = before;
                this.OnPropertiesChanged("ViewChoiceIndex", "IsObjectViewShown", "IsExtendedObjectViewShown", "IsObjectOrExtendedObjectViewShown", "IsDependencyViewShown", "IsSourceViewShown", "SelectViewCommand");
                this.currentObjectView?.OnPropertyChanged("IsDeclarationGroupShortcutsVisible");
            }
        }

        /// <summary>Switches the view and shows the current object in it.</summary>
        internal FSharpAsync<Unit> changeViewChoiceAsync(PrismViewChoice value)
        {
            this.SetViewChoice(value);
            this.workspaceService.Navigator.GoToCurrent(ReloadPolicy.Reload);
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
        }

        /// <summary>Counts the objects of the selected module (of the whole workspace when none is selected) by type.</summary>
        internal void evaluateSelectedModuleObjectTypeCounts(WorkspaceModuleViewModel module)
        {
            var symbols = this.workspaceService.Symbols;
            var counts = this.selectedModuleObjectTypeCounts;
            counts.Reset();
            var inModule = module is null
                ? symbols.ObjectSymbols
                : symbols.ObjectSymbols.Where(symbol => Container.IsSymbolInModule(this, module.ModuleId, symbol));
            var byType = inModule
                .GroupBy(symbol => Container.SymbolObjectType(symbols, symbol))
                .Select(group => Container.CountByObjectType(new Tuple<ObjectType, IEnumerable<int>>(group.Key, group)))
                .ToList();
            foreach (var (objectType, count) in byType)
                counts.Item(objectType).Count = count;
            counts.TotalCount = byType.Sum(t => t.Item2);
            counts.TotalTypeCount = byType.Count;
            this.OnPropertyChanged("SelectedModuleObjectTypeCounts");
        }

        /// <summary>The module pages show the selected module.</summary>
        internal void evaluateSelectedModulePageMetrics()
        {
            foreach (var page in this.solutionModulePages)
                page.DataContext = this.selectedModule;
        }

        /// <summary>
        /// The languages the current object can be translated to: the blank entry, then the
        /// workspace's target language when it has one other than the source language.
        /// </summary>
        public void UpdateTranslationLanguages()
        {
            var source = this.workspaceService.TranslationSourceLanguage;
            var target = this.workspaceService.TranslationTargetLanguage;
            var languages = (target.IsValueSome && !target.Value.Equals(source) ? new[] { target.Value } : Array.Empty<LanguageTag>())
                .Select(tag => (SelectableTranslationLanguageViewModel)new TranslationLanguageViewModel(tag, false, true))
                .ToList();
            languages.Sort(Container.CompareTagName);
            this.translationTargetLanguages.Clear();
            this.translationTargetLanguages.Add(this.blankTranslationLanguage);
            foreach (var language in languages)
                this.translationTargetLanguages.Add(language);
            this.oldSelectedTranslationLanguage = this.selectedTranslationLanguage;
            this.selectedTranslationLanguage = target.IsValueSome
                ? languages.FirstOrDefault(l => l.IsLanguage(target.Value)) ?? this.blankTranslationLanguage
                : this.blankTranslationLanguage;
            this.OnPropertiesChanged("TranslationTargetLanguages", "AvailableTranslationTargetLanguages", "AvailableTranslationTargetLanguagesCount", "HasAvailableTranslationTargetLanguages", "TotalTranslationTargetLanguagesCount", "SelectedTranslationLanguage", "SelectedTranslationLanguageTag", "HasTranslationsReady");
        }

        /// <summary>The default translation language setting changed: the languages are listed again.</summary>
        internal void updateDefaultTranslationLanguage()
        {
            foreach (var language in this.translationTargetLanguages)
                language.IsDefaultTranslationLanguage = language is TranslationLanguageViewModel tl
                    && string.Equals(tl.TagName, PrismSettings.Instance.DefaultTranslationLanguage, StringComparison.OrdinalIgnoreCase);
            this.UpdateTranslationLanguages();
        }

        /// <summary>Selects the module: the solution view shows it with its overview page.</summary>
        public void SelectModule(Guid moduleId)
        {
            var module = this.modules.ResolvedModuleSeq.FirstOrDefault(m => m.ModuleId.Equals(moduleId));
            if (module is null)
                return;
            this.SelectedModule = module;
            this.SelectPageByKind(PrismPageKind.SolutionView, null);
            this.SelectSolutionModulePageByKind(PrismPageKind.Overview, FSharpOption<object>.Some(module));
        }

        public void ShowModule(ModuleViewModel module) => this.SelectModule(module.Id);

        /// <summary>Shows the namespace on the namespaces page.</summary>
        public void SelectNamespace(NamespaceName name)
        {
            this.SelectPageByKind(PrismPageKind.Namespaces, FSharpOption<object>.Some(this.namespacePage));
            if (this.namespacePage.Namespaces.TryGet(name) is { } element)
                this.namespacePage.SelectNamespacePageByKind(PrismPageKind.NamespacesNamespaceEvents, FSharpOption<object>.Some(element.Value.Namespace));
        }

        /// <summary>The reference view model of an object of the index.</summary>
        public ObjectReferenceViewModel GetObjectReference(int objectSymbol) =>
            this.objectReferenceSymbolMap.TryGetValue(objectSymbol, out var reference)
                ? reference
                : this.FindOrCreateObjectReference(this.workspaceService.Symbols.Dereference(objectSymbol));

        /// <summary>
        /// An object named without its module: the index's object that the reference names, when
        /// there is exactly one; otherwise a reference of no known module, made once.
        /// </summary>
        public ObjectReferenceViewModel FindOrCreateObjectReference(ObjectReference oref)
        {
            var symbols = this.workspaceService.Symbols.Lookup(oref).Take(2).ToArray();
            if (symbols.Length == 1)
                return this.GetObjectReference(symbols[0]);
            var qualifiable = new QualifiableObjectReference(FSharpValueOption<Guid>.ValueNone, oref);
            var key = new QualifiedObjectReference(Guid.Empty, oref);
            if (!this.adHocObjectReferenceMap.TryGetValue(key, out var reference))
            {
                reference = new ObjectReferenceViewModel(this.workspaceService, qualifiable, "", null, this.CreateNonCatalogedModuleViewModel(), null);
                this.adHocObjectReferenceMap[key] = reference;
            }
            return reference;
        }

        /// <summary>Reveals the current object's node in the object index.</summary>
        public void RevealCurrentObjectIndexNode()
        {
            if (this.CurrentObjectIndexNode is { } node)
                this.objectIndex.RevealNode(node);
        }

        /// <summary>A module view model for objects of no known module.</summary>
        internal ModuleViewModel CreateNonCatalogedModuleViewModel() => new ModuleViewModel { Id = Guid.Empty, Name = "", Publisher = "" };

        /// <summary>
        /// Writes the module summary as CSV: one row per module with its name, publisher, version
        /// and object count.
        /// </summary>
        internal void SaveSolutionMetrics(string fileName)
        {
            var symbols = this.workspaceService.Symbols;
            using var writer = new StreamWriter(fileName);
            writer.WriteLine("Name,Publisher,Version,Objects");
            foreach (var module in symbols.AllModules)
            {
                var count = symbols.ObjectSymbols.Count(symbol => symbols.ModuleId(symbol).Equals(module.Id));
                writer.WriteLine(string.Join(",", csv(module.Name), csv(module.Publisher), csv(module.Version.ToString()), count.ToString(CultureInfo.InvariantCulture)));
            }

            static string csv(string value) =>
                value.IndexOfAny(new[] { ',', '"', '\n', '\r' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>The code graph's status shows on the SQL page's badge.</summary>
        internal void onCodeGraphChanged(PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Status" || this.Pages.TryFindPageByKind(PrismPageKind.Ws__sql) is not { Value: var page })
                return;
            page.ActivityStatus = this.workspaceCodeGraph.Status switch
            {
                CodeGraphStatusKind.Provisioning or CodeGraphStatusKind.Activating => PageActivityStatus.Busy,
                CodeGraphStatusKind.Active => PageActivityStatus.Success,
                CodeGraphStatusKind.Deactivating => PageActivityStatus.Failure,
                _ => PageActivityStatus.Hidden,
            };
        }

        /// <summary>The MCP server's state shows on its page's badge.</summary>
        internal void onMcpHostChanged(PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "IsRunning" && e.PropertyName != "IsChangingState")
                return;
            if (this.Pages.TryFindPageByKind(PrismPageKind.McpServer) is not { Value: var page })
                return;
            var isRunning = this.mcpHostServiceViewModel.IsRunning;
            var isChangingState = this.mcpHostServiceViewModel.IsChangingState;
            page.ActivityStatus = isRunning
                ? (isChangingState ? PageActivityStatus.Failure : PageActivityStatus.Success)
                : (isChangingState ? PageActivityStatus.Busy : PageActivityStatus.Hidden);
        }

        /// <summary>The code graph service changed: its translation issues count among the diagnostics.</summary>
        internal void onGraphServiceChanged()
        {
            this.OnPropertiesChanged("HasCodeGraphTranslationIssues", "HasDiagnosticIssues", "HasDiagnosticErrors", "HasDiagnosticWarnings");
            this.EvaluateConditionalPages();
        }

        /// <summary>Disposal: the current object view, then what the cleanup queue holds.</summary>
        internal async Task<Unit> disposeAsyncImpl()
        {
            if (this.currentObjectView is IAsyncDisposable current)
                await current.DisposeAsync();
            await FSharpAsync.StartAsTask(this.cleanup.DisposeAsync(), null, null);
            return null;
        }
    }
}
