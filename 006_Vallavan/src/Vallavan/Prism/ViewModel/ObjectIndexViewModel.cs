/*
 * Drives a filterable, regroupable tree index of objects: it holds the forest of nodes, a frozen
 * dictionary of object nodes, the filter and view-settings view models, the column list and the
 * active grouping level descriptors. The forest asks matches whether each node passes; matches
 * combines the filter's text, type, mark and obsolete-state checks, a custom filter, and location
 * terms that compare namespace and folder segments. pathGroups builds the grouping tree either
 * from dotted namespace names or from slash-separated folders. Those folders come from module
 * roots cached in moduleRoots. Settings, columns and refreshes are announced through F# events
 * that are exposed as ordinary .NET events.
 */
using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using CommunityToolkit.Mvvm.Input;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.FileSystem;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using static Vallavan.Prism.WorkspaceSession.WorkspaceMetadata;
using Vallavan.Syntax;

using MModule = Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel;

namespace Vallavan.Prism.ViewModel
{
    using ResolveDataProperty =
        Microsoft.FSharp.Core.FSharpFunc<
            global::Vallavan.Prism.ViewModel.ObjectIndexProperty,
            string>;

    public sealed partial class ObjectIndexViewModel
        : global::Vallavan.Prism.Mvvm.ViewModels.ViewModel, IAsyncDisposable
    {
        internal IMemorySafeWorkspaceService
            workspace;

        internal ResolveDataProperty
            resolveDataProperty;

        internal IEnumerable<MModule>
            modules;

        internal FSharpRef<ObjectIndexViewModel>
            @this;

        static internal Trace<ObjectIndexViewModel>
            trace;

        internal ResourceTracker<ObjectIndexViewModel>
            usage;

        internal FSharpSet<int>
            prefilteredObjectSymbols;

        internal ObservableForest
            forest;

        internal ObjectIndexFilterViewModel
            filter;

        internal ObjectIndexViewSettingsViewModel
            viewSettings;

        internal FSharpEvent<Unit>
            viewSettingsChanged;

        internal FSharpEvent<EventHandler, EventArgs>
            refreshed;

        /// <summary>
        /// Node lookup whose Count is ObjectCount. UpdateMarkCounts scans its values, and
        /// IsNarrowed compares its size with the forest's match count.
        /// </summary>
        internal FrozenDictionary<int, ObservableTreeNode>
            objects;

        /// <summary>
        /// Active grouping levels. hasLevel searches them, and ShowsColumn uses that search to hide
        /// a column whose data is already shown by a grouping level.
        /// </summary>
        internal FSharpList<ObjectIndexLevelDescriptor>
            levelDescriptors;

        /// <summary>
        /// Cache for moduleRoot. It also stores None (null) results, so a module without a root is
        /// looked up only once.
        /// </summary>
        internal Dictionary<Guid, FSharpOption<string[]>>
            moduleRoots;

        internal int
            previewChildCount;

        /// <summary>
        /// The last LocationTerms instance seen, paired with its compiled predicate. The predicate
        /// takes namespace segments and then a function that yields folder segments.
        /// </summary>
        internal Tuple<
            LocationTerms,
            FSharpFunc<
                FSharpOption<IReadOnlyList<string>>,
                FSharpFunc<FSharpFunc<Unit, FSharpOption<IReadOnlyList<string>>>, bool>>>
            compiledLocationTerms;

        /// <summary>
        /// Backing field for IsExpanded.
        /// </summary>
        internal bool
            isExpanded;

        internal FSharpEvent<EventHandler, EventArgs>
            columnsChanged;

        internal ObjectIndexColumnViewModel[]
            columns;

        /// <summary>
        /// Read-only view exposed as Columns; columns is the array that ShowsColumn and
        /// RestoreViewState work on.
        /// </summary>
        internal ReadOnlyObservableCollection<ObjectIndexColumnViewModel>
            columnsView;

        internal IDisposable
            filterSubscription;

        public static ObjectIndexViewModel New(
            IMemorySafeWorkspaceService
                workspace,
            IEnumerable<MModule>
                modules,
            ResolveDataProperty
                resolveDataProperty,
            [OptionalArgument] FSharpOption<FSharpFunc<int, bool>>
                prefilter)
        {
            // prefilter is an F# option, so null means no prefilter.
            return new ObjectIndexViewModel(
                workspace, modules, resolveDataProperty, prefilter);
        }

        public ObservableForest Forest => this.forest;

        public ObjectIndexViewSettingsViewModel ViewSettings => this.viewSettings;

        public ObjectIndexFilterViewModel Filter => this.filter;

        public FrozenDictionary<int, ObservableTreeNode> Objects => this.objects;

        public int ObjectCount => this.objects.Count;

        /// <summary>Whether the index's nodes are expanded: setting it expands or collapses all of them.</summary>
        public bool IsExpanded
        {
            get => this.isExpanded;
            set
            {
                // Acting only on a real change avoids walking the whole forest again and raising a
                // notification for nothing.
                if (this.isExpanded != value)
                {
                    this.isExpanded = value;
                    // The forest is expanded or collapsed before the notification, so listeners
                    // see the tree already in its new state.
                    this.SetExpansion(value ? ExpansionCommand.ExpandAll : ExpansionCommand.CollapseAll);
                    this.OnPropertyChanged(
                        nameof(IsExpanded));
                }
            }
        }

        public ReadOnlyObservableCollection<ObjectIndexColumnViewModel> Columns => this.columnsView;

        public bool ShowsColumn(ObjectIndexColumn column)
        {
            // A column must first be listed and marked shown; for example, a shown Namespace
            // column still returns false while a PathSegment level is active.
            var matched = Array.Exists(
                this.columns,
                shown => shown.Column == column && shown.IsShown);

            if (matched)
            {
                var level = this.groupingLevel(column);

                // A null level means the column has no grouping counterpart, so being shown is
                // enough.
                return level == null || !this.hasLevel(level.Value);
            }

            return false;
        }

        public event EventHandler ColumnsChanged
        {
            // Publish is cast to IDelegateEvent so that ordinary EventHandler delegates can be
            // added and removed.
            add => ((IDelegateEvent<EventHandler>)this.columnsChanged.Publish).AddHandler(value);
            remove => ((IDelegateEvent<EventHandler>)this.columnsChanged.Publish).RemoveHandler(value);
        }

        public void RestoreViewState(ObjectIndexViewState state)
        {
            // The F# sort option becomes a nullable string: None is stored as null.
            this.viewSettings.Restore([.. from level in state.levels select new ObjectIndexLevelSnapshot(level.level, level.isEnabled, OptionModule.ToObj<string>(level.sort), level.@descending)]);

            foreach (var column in this.columns)
            {
                var name = $"{column.Column}";

                // Columns are matched by the enum's name. A column shown by default stays visible
                // unless named in hiddenColumns; any other column appears only when named in
                // shownColumns.
                column.IsShown = column.IsShownByDefault
                    ? !ListModule.Contains(name, state.hiddenColumns)
                    : ListModule.Contains(name, state.shownColumns);
            }
        }

        public bool IsNarrowed => this.forest.matchNodeCount < this.objects.Count;

        public void UpdateMarkCounts()
        {
            // Nodes whose data is not an object reference are skipped. A node that is both
            // bookmarked and historic adds to both counts.
            int bookmarked = 0, historic = 0;

            foreach (var node in this.objects.Values)
            {
                if (node.Data is IObjectReferenceViewModel oref)
                {
                    if (oref.IsBookmarked)
                    {
                        bookmarked++;
                    }

                    if (oref.IsHistoric)
                    {
                        historic++;
                    }
                }
            }

            this.filter.BookmarkedCount = bookmarked;
            this.filter.VisitedCount = historic;
        }

        public event FSharpHandler<Unit> ViewSettingsChanged
        {
            add => ((IDelegateEvent<FSharpHandler<Unit>>)this.viewSettingsChanged.Publish).AddHandler(value);
            remove => ((IDelegateEvent<FSharpHandler<Unit>>)this.viewSettingsChanged.Publish).RemoveHandler(value);
        }

        public event EventHandler Refreshed
        {
            add => ((IDelegateEvent<EventHandler>)this.refreshed.Publish).AddHandler(value);
            remove => ((IDelegateEvent<EventHandler>)this.refreshed.Publish).RemoveHandler(value);
        }

        public void Refresh()
        {
            this.refresh();
        }

        /// <summary>
        /// The descriptor sequence is turned into an F# list before the levels are replaced.
        /// </summary>
        public void ApplyViewSettings() =>
            this.UpdateLevels(SeqModule.ToList(this.viewSettings.CalculateDescriptors()));

        public void SetExpansion(ExpansionCommand command) =>
            this.forest.SetExpansionWithTypes<MModule, IObjectReferenceViewModel>(command);

        /// <summary>
        /// Each read of these properties builds a new command object.
        /// </summary>
        public IRelayCommand<ExpansionCommand> ChangeExpansionStateCommand => Command.Sync<ExpansionCommand>(FuncConvert.FromAction<ExpansionCommand>(this.expansionState), null);
        public IRelayCommand<Unit> ApplyViewSettingsCommand => Command.Sync<Unit>(FuncConvert.FromAction<Unit>(_ => this.applyViewSettings()), null);
        public IRelayCommand<Unit> RefreshCommand => Command.Developer<Unit>(FuncConvert.FromAction<Unit>(_ => this.refresh()), null);

        /// <summary>
        /// Disposal goes through the usage tracker, which is handed cleanupAsync as the cleanup
        /// step.
        /// </summary>
        ValueTask IAsyncDisposable.DisposeAsync() =>
            this.usage.DisposeAsync(FuncConvert.FromFunc<Unit, Task<Unit>>(_ => this.cleanupAsync()), null);

        internal FSharpOption<IReadOnlyList<string>> namespaceSegments(int symbol)
        {
            var namespaceName = this.workspace.Symbols.TryNamespaceName(symbol);
            // A symbol without a namespace yields None (null) rather than an empty segment list.
            if (namespaceName == null)
            {
                return null;
            }

            return FSharpOption<IReadOnlyList<string>>.Some((IReadOnlyList<string>)namespaceName.Value.RawNames);
        }

        internal FSharpOption<string[]> moduleRoot(Guid moduleId)
        {
            FSharpOption<string[]> value = null;

            // TryGetValue succeeds even when the cached value is null, so a cached "no root"
            // result is returned without recomputing it.
            if (this.moduleRoots.TryGetValue(moduleId, out value))
            {
                return value;
            }

            var newValue = ObjectSourceFolder.moduleRoot(this.workspace.Symbols, moduleId);
            this.moduleRoots[moduleId] = newValue;

            return newValue;
        }

        /// <summary>
        /// Passing moduleRoot as the resolver lets every folder lookup share the moduleRoots cache.
        /// </summary>
        internal FSharpOption<IReadOnlyList<string>> folderSegments(int symbol) =>
            ObjectSourceFolder.segments(
                FuncConvert.FromFunc<Guid, FSharpOption<string[]>>(this.moduleRoot),
                this.workspace.Symbols,
                symbol);

        /// <summary>
        /// narrow receives the current search text, and its result replaces the whole search text
        /// when the command runs.
        /// </summary>
        internal IRelayCommand<Unit> filterTo(FSharpFunc<string, string> narrow) =>
            Command.Sync<Unit>(
                FuncConvert.FromAction<Unit>(_ => this.Filter.Overwrite(narrow.Invoke(this.Filter.SearchText))),
                null);

        internal IRelayCommand<Unit> filterToGroup(ObjectIndexLevel level, string fullName)
        {
            // Namespace (path segment) groups filter with a namespace term; folder groups filter
            // with a location term built from the same full name.
            if (level.IsPathSegment)
            {
                    var text = FSharpOption<string>.Some(fullName);

                    return this.filterTo(FuncConvert.FromFunc<string, string>(_ => ObjectIndexSearchText.namespaceTerm(text)));
            }
            else
            {
                    return this.filterTo(FuncConvert.FromFunc<string, string>(_ => ObjectIndexSearchText.locationTerm(fullName)));
            }
        }

        internal Tuple<PathGroups<int>, ObjectIndexPathGroupViewModel, ObjectIndexPathGroupViewModel> pathGroups(
            ObjectIndexLevel level, IReadOnlyList<int> symbols)
        {
            // Namespaces split on "." and compare ordinally, ignoring case, so "A.B" and "a.b"
            // fall into one group.
            if (level.IsPathSegment)
            {
                    var path = PathGroup.build<int>(
                        ".",
                        StringComparer.OrdinalIgnoreCase,
                        FuncConvert.FromFunc<int, FSharpOption<IReadOnlyList<string>>>(this.namespaceSegments),
                        symbols);

                    // None stands for the global namespace, so its filter command targets objects
                    // with no namespace.
                    FSharpOption<string> noNamespace = null;

                    var globalNamespacePathGroup =
                        ObjectIndexPathGroupViewModel.GlobalNamespace(
                            this.filterTo(FuncConvert.FromFunc<string, string>(_ => ObjectIndexSearchText.namespaceTerm(noNamespace))));

                    // The global-namespace group fills both trailing slots, while folder grouping
                    // uses two different special groups.
                    return Tuple.Create(
                        path, globalNamespacePathGroup, globalNamespacePathGroup);
            }
            else
            {
                    // Folder names follow the platform's path case rule, unlike namespaces, which
                    // always ignore case.
                    var comparer = PathComparison.Platform.IsCaseInsensitive
                        ? StringComparer.InvariantCultureIgnoreCase
                        : StringComparer.InvariantCulture;

                    return Tuple.Create(
                        PathGroup.build<int>(
                            "/",
                            comparer,
                            FuncConvert.FromFunc<int, FSharpOption<IReadOnlyList<string>>>(this.folderSegments),
                            symbols),
                        ObjectIndexPathGroupViewModel.NoSource,
                        ObjectIndexPathGroupViewModel.ModuleRootFolder);
            }
        }

        internal Dictionary<Guid, string> moduleNames()
        {
            // The Dictionary constructor throws ArgumentException if two modules share an Id.
            return new Dictionary<Guid, string>(
                SeqModule.Map(
                    FuncConvert.FromFunc<MModule, KeyValuePair<Guid, string>>(
                        module => new KeyValuePair<Guid, string>(module.Id, module.Name)),
                    this.modules));
        }

        internal bool isAcceptedObjectReference(IObjectReferenceViewModel oref)
        {
            // Text matching is skipped entirely when the search filter is not filtering. An Id
            // that is not an int is passed as ValueNone.
            bool rejectedByText =
                !this.filter.SearchFilter.IsNotFiltered
                && !this.filter.SearchFilter.Accept(oref.Id is int id ? FSharpValueOption<int>.NewValueSome(id) : FSharpValueOption<int>.ValueNone, oref.Name);

            bool rejectedByType = !this.filter.ShowsObjectType(oref.Type);

            // A mark requirement rejects only objects that lack the mark; when no mark is
            // required, nothing is rejected here.
            bool rejectedByHistoric = !oref.IsHistoric && this.filter.RequiresHistoric;

            bool rejectedByBookmarked = !oref.IsBookmarked && this.filter.RequiresBookmarked;

            ObsoleteState? state = oref.ObsoleteState;

            FSharpSet<ObsoleteState> acceptedObsoleteStates = this.filter.AcceptedObsoleteStates;

            bool isRejectedFromSpecifiedAcceptance;

            // An empty accepted set accepts every object. A non-empty set, for example {Pending},
            // accepts only objects in that state and rejects objects with no state.
            if (acceptedObsoleteStates.Count == 0)
            {
                isRejectedFromSpecifiedAcceptance = false;
            }
            else if (state.HasValue)
            {
                isRejectedFromSpecifiedAcceptance = !acceptedObsoleteStates.Contains(state.Value);
            }
            else
            {
                isRejectedFromSpecifiedAcceptance = true;
            }

            FSharpSet<ObsoleteState> rejectedObsoleteStates = this.filter.RejectedObsoleteStates;

            // The rejected set can only reject objects that have a state; objects with no state
            // always pass this check.
            bool isRejectedFromSpecifiedRejection =
                rejectedObsoleteStates.Count != 0
                && state.HasValue
                && rejectedObsoleteStates.Contains(state.Value);

            bool rejectedByObsoleteState = isRejectedFromSpecifiedAcceptance || isRejectedFromSpecifiedRejection;

            // An object is accepted only when none of the five checks rejects it.
            return !(rejectedByText
                     || rejectedByType
                     || rejectedByHistoric
                     || rejectedByBookmarked
                     || rejectedByObsoleteState);
        }

        internal bool isWithinLocationTerms(int objectSymbol)
        {
            LocationTerms terms = this.filter.LocationTerms;

            // Empty terms accept everything without compiling anything.
            if (LocationTermsModule.isEmpty(terms))
            {
                return true;
            }

            // Terms are compared by reference: a new but equal instance still triggers a
            // recompile, while the same instance reuses the cached predicate.
            if (!object.ReferenceEquals(this.compiledLocationTerms.Item1, terms))
            {
                var isCaseInsensitive = PathComparison.Platform.IsCaseInsensitive;

                this.compiledLocationTerms = Tuple.Create(
                    terms,
                    LocationTermsModule.compile(isCaseInsensitive, terms));
            }

            // Folder segments are passed as a function, so they are computed only if the compiled
            // predicate calls it.
            return this.compiledLocationTerms.Item2
                .Invoke(this.namespaceSegments(objectSymbol))
                .Invoke(FuncConvert.FromFunc<Unit, FSharpOption<IReadOnlyList<string>>>(_ => this.folderSegments(objectSymbol)));
        }

        internal NodeMatch matches(ObservableTreeNode node)
        {
            // A node without object-reference data, or whose reference has no symbol, is rejected.
            bool accepts = false;

            if (node.Data is IObjectReferenceViewModel oref)
            {
                FSharpValueOption<int> symbol = oref.TryObjectSymbol;

                if (symbol.IsSome)
                {
                    // Short-circuiting runs the cheapest checks first; the location-term test,
                    // which may resolve namespaces and folders, runs last.
                    accepts = this.isAcceptedObjectReference(oref)
                              && this.filter.AndCustomFilterAccepts(symbol.Value)
                              && this.isWithinLocationTerms(symbol.Value);
                }
            }

            if (accepts)
            {
                return NodeMatch.Accept;
            }

            return NodeMatch.Reject;
        }

        internal bool hasLevel(ObjectIndexLevel level) =>
            this.levelDescriptors.Any(descriptor => descriptor.Level == level);

        internal FSharpOption<ObjectIndexLevel> groupingLevel(ObjectIndexColumn column)
        {
            // Only Namespace, Folder and Module have a matching grouping level; every other column
            // returns None (null).
            switch (column)
            {
                case ObjectIndexColumn.Namespace:
                    return FSharpOption<ObjectIndexLevel>.Some(ObjectIndexLevel.PathSegment);
                case ObjectIndexColumn.Folder:
                    return FSharpOption<ObjectIndexLevel>.Some(ObjectIndexLevel.Folder);
                case ObjectIndexColumn.Module:
                    return FSharpOption<ObjectIndexLevel>.Some(ObjectIndexLevel.Module);
                default:
                    return null;
            }
        }
    }
}
