using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Semantics;
using Vallavan.Workspace;
using Vallavan.Syntax;
using FtsClosures = global::h.ae.FreeTextSearch;

namespace Vallavan.Prism.ViewModel.FreeTextSearch
{
    // What the free text search's closures (h/ae/FreeTextSearch.cs), its window (WorkspaceDialogs) and
    // FreeTextSearchViewModel*.cs call and the other pieces leave out: the view model's construction,
    // the search run and its cancel, the results tree, and the members the commands read.
    public sealed partial class FreeTextSearchViewModel
    {
        /// <summary>Static init state: 3 once the trace is set.</summary>
        internal static int initStage;

        /// <summary>The view model itself, for the closures made while it is built.</summary>
        internal FSharpRef<FreeTextSearchViewModel> @this;

        /// <summary>The number and text of each found line, by its link (taken from the search when it ends).</summary>
        internal Dictionary<Link, Tuple<int, string>> lineTexts;

        /// <summary>The result limits the user can step through (the first is used at first).</summary>
        internal static readonly ImmutableArray<int> ResultLimits = ImmutableArray.Create(1000, 10000, 100000);

        /// <summary>How many lines the code preview shows above and below the found line.</summary>
        internal const int PreviewContextLines = 5;

        /// <summary>The search's module initialization (the scope options and the trace) runs before the first view model.</summary>
        static FreeTextSearchViewModel()
        {
            RuntimeHelpers.RunClassConstructor(typeof(FtsClosures).TypeHandle);
        }

        /// <summary>A free text search window over the workspace, with an empty search over all objects.</summary>
        public FreeTextSearchViewModel(IMemorySafeWorkspaceService workspaceService, string title)
        {
            this.@this = new FSharpRef<FreeTextSearchViewModel>(this);
            this.WindowTitle = title;
            this.workspaceService = workspaceService;
            this.usage = new Vallavan.Basis.Cleanup.ResourceTracker<FreeTextSearchViewModel>();
            this.logger = Serilog.Log.ForContext<FreeTextSearchViewModel>();
            this.forest = new ObservableForest();
            this.filter = new FreeTextSearchFilterViewModel();
            var filterChanged = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<FSharpHandler<FreeTextSearchFilterChanged>, FreeTextSearchFilterChanged>(
                new FtsClosures.AddFilterChangedHandler(this.filter), new FtsClosures.RemoveFilterChangedHandler(this.filter), FtsClosures.CreateFilterChangedHandler.Instance);
            this.filterChangedSubscription = filterChanged.Subscribe(new Action<FreeTextSearchFilterChanged>(new FtsClosures.OnFilterChanged { @this = this }.Invoke));
            this.searchEnd = null;
            this.runningSearch = null;
            this.previewLines = new ObservableCollection<CodePreviewLine>();
            this.previewTitle = "";
            this.cachedSource = null;
            this.previewContextLines = PreviewContextLines;
            this.statusText = "";
            this.stopwatch = new Stopwatch();
            this.typeChips = new ObservableCollection<ObjectTypeChipViewModel>();
            this.cancellationTokenSource = new CancellationTokenSource();
            this.progress = ProgressIndex.Unknown;
            this.maxLineCounts = ResultLimits;
            this.maxLineCount = ResultLimits[0];
            this.flatResults = new List<Link>();
            this.lineTexts = new Dictionary<Link, Tuple<int, string>>();
        }

        /// <summary>A search run: the found lines replace the results; a running search is replaced by this one.</summary>
        internal FSharpAsync<Unit> SearchAsync =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new FtsClosures.StartSearchJob
            {
                @this = this,
                job = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new FtsClosures.RunSearch { @this = this }),
            });

        internal FSharpAsync<Unit> Search() => this.SearchAsync;

        internal bool IsSearchableState => new FtsClosures.CanSearch<object>(this).Invoke(null);

        internal bool IsCancelableState => new FtsClosures.CanCancel<object>(this).Invoke(null);

        internal FSharpAsync<Unit> SearchWithNextLimit() => new FtsClosures.SearchAgain<object> { @this = this }.Invoke(null);

        internal void SetSearchScope(SearchScopeEnum scope) => new FtsClosures.ChangeSearchScope { @this = this }.Invoke(scope);

        /// <summary>The workspace shows an object (a search of the current object has one to search).</summary>
        internal bool CurrentObjectExists => this.workspaceService.CurrentObjectSymbol.IsSome;

        /// <summary>Asks the running search to stop; it ends (and shows what it found) when it sees the request.</summary>
        internal void Cancel()
        {
            this.cancellationTokenSource.Cancel();
            this.UpdateBindings();
        }

        /// <summary>
        /// The found lines as the results tree (on the UI thread): a node per module (by name), under it
        /// a node per object (by type and name), under that a node per line (in source order).
        /// </summary>
        internal void ProjectFlatResultsIntoTreeAndShow()
        {
            var symbols = this.workspaceService.Symbols;
            this.forest.rootNodes.Clear();
            var byModule = this.flatResults
                .GroupBy(link => symbols.ModuleId(link.ContextFreeObjectSymbol(symbols)))
                .Select(group => (Module: symbols.TryGetModule(group.Key), Id: group.Key, Links: group.ToList()))
                .OrderBy(group => group.Module?.Value.Name ?? "", StringComparer.OrdinalIgnoreCase)
                .ToList();
            int moduleOrdinal = 0;
            foreach (var group in byModule)
            {
                var moduleData = new ModuleFtsDataViewModel { moduleId = group.Id, key = UsageForest.Key.NewLocal(-1, moduleOrdinal++), details = group.Module?.Value };
                moduleData.workspace = this.workspaceService;
                ((FtsDataViewModel)moduleData).workspace = this.workspaceService;
                var moduleNode = new ObservableTreeNode { Data = moduleData, IsExpanded = true };
                var byObject = group.Links
                    .GroupBy(link => link.ContextFreeObjectSymbol(symbols))
                    .OrderBy(objectGroup => symbols.Object(objectGroup.Key).ObjectType.SortOrder())
                    .ThenBy(objectGroup => symbols.Name(objectGroup.Key), StringComparer.OrdinalIgnoreCase);
                foreach (var objectGroup in byObject)
                {
                    var qoref = symbols.Object(objectGroup.Key).QualifiedNameReference;
                    var objectData = new ObjectFtsDataViewModel { link = Link.NewExternalObjectLink(qoref), key = UsageForest.Key.NewObject(objectGroup.Key), objectReference = qoref };
                    objectData.workspace = this.workspaceService;
                    ((FtsDataViewModel)objectData).workspace = this.workspaceService;
                    var objectNode = new ObservableTreeNode { Data = objectData, IsExpanded = true };
                    foreach (var link in objectGroup.OrderBy(link => link.LocalKey))
                    {
                        this.lineTexts.TryGetValue(link, out var line);
                        var lineData = new LineFtsDataViewModel
                        {
                            objectSymbol = objectGroup.Key,
                            link = link,
                            lineNo = line != null ? FSharpValueOption<int>.NewValueSome(line.Item1) : FSharpValueOption<int>.ValueNone,
                            key = UsageForest.Key.NewLocal(objectGroup.Key, link.LocalKey),
                            isSkipped = FSharpValueOption<bool>.NewValueSome(false),
                            line = line?.Item2 ?? "",
                        };
                        lineData.workspace = this.workspaceService;
                        objectNode.AddChild(new ObservableTreeNode { Data = lineData });
                    }
                    moduleNode.AddChild(objectNode);
                }
                this.forest.rootNodes.Add(moduleNode);
            }
            // The found lines live in the tree from now on.
            this.flatResults.Clear();
            this.Refresh();
            this.OnPropertyChanged(nameof(HasResults));
        }
    }
}
