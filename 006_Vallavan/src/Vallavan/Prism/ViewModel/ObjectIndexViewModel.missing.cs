using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Workspace;

using MModule = Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel;

namespace Vallavan.Prism.ViewModel
{
    public sealed partial class ObjectIndexViewModel
    {
        /// <summary>How far the type's static fields are set up (the file-level start counts them).</summary>
        internal static int initStage;

        /// <summary>The workspace's own object references, when the index shows those (the workspace window's).</summary>
        internal IReadOnlyDictionary<int, ObjectReferenceViewModel> references;

        /// <summary>
        /// The index over the workspace's objects (those the prefilter accepts, all without one),
        /// grouped by the levels of its view settings; a change of the filter filters it again.
        /// Given the workspace's references, its nodes are those, and a bookmark toggled on one (or
        /// a visit to it) recounts the marks and, when the filter asks for bookmarked (visited)
        /// objects, filters again. Given none (the object picker's), it takes each object's
        /// reference from the workspace, with the marks it carries.
        /// </summary>
        internal ObjectIndexViewModel(
            IMemorySafeWorkspaceService workspace,
            IEnumerable<MModule> modules,
            FSharpFunc<ObjectIndexProperty, string> resolveDataProperty,
            FSharpOption<FSharpFunc<int, bool>> prefilter,
            IReadOnlyDictionary<int, ObjectReferenceViewModel> references = null)
        {
            this.workspace = workspace;
            this.references = references;
            this.modules = modules;
            this.resolveDataProperty = resolveDataProperty;
            this.@this = new FSharpRef<ObjectIndexViewModel>(this);
            this.usage = ResourceTracker.CreateSync<ObjectIndexViewModel>();
            var symbols = workspace.Symbols.ObjectSymbols;
            this.prefilteredObjectSymbols = SetModule.OfSeq(prefilter == null ? symbols : symbols.Where(prefilter.Value.Invoke));
            this.forest = new ObservableForest();
            this.filter = new ObjectIndexFilterViewModel();
            this.filter.setObjectCounts(this.prefilteredObjectSymbols.Select(workspace.Symbols.ObjectType));
            this.viewSettings = new ObjectIndexViewSettingsViewModel();
            this.viewSettingsChanged = new FSharpEvent<Unit>();
            this.refreshed = new FSharpEvent<EventHandler, EventArgs>();
            this.columnsChanged = new FSharpEvent<EventHandler, EventArgs>();
            this.objects = FrozenDictionary<int, ObservableTreeNode>.Empty;
            this.levelDescriptors = this.viewSettings.CalculateDescriptors();
            this.moduleRoots = new Dictionary<Guid, FSharpOption<string[]>>();
            this.previewChildCount = 3;
            this.compiledLocationTerms = Tuple.Create<LocationTerms, FSharpFunc<FSharpOption<IReadOnlyList<string>>, FSharpFunc<FSharpFunc<Unit, FSharpOption<IReadOnlyList<string>>>, bool>>>(null, null);
            this.columns =
            [
                new ObjectIndexColumnViewModel(ObjectIndexColumn.Namespace, "Namespace", false),
                new ObjectIndexColumnViewModel(ObjectIndexColumn.Folder, "Folder", false),
                new ObjectIndexColumnViewModel(ObjectIndexColumn.Module, "Module", true),
            ];
            this.columnsView = new ReadOnlyObservableCollection<ObjectIndexColumnViewModel>(new ObservableCollection<ObjectIndexColumnViewModel>(this.columns));
            foreach (var column in this.columns)
            {
                column.PropertyChanged += (_, _) => this.columnsChanged.Trigger(this, EventArgs.Empty);
            }
            FSharpHandler<Unit> onFilterChanged = (_, _) => this.search();
            this.filter.FilterChanged += onFilterChanged;
            this.filterSubscription = System.Reactive.Disposables.Disposable.Create(() => this.filter.FilterChanged -= onFilterChanged);
            foreach (var reference in references?.Values ?? Enumerable.Empty<ObjectReferenceViewModel>())
                reference.PropertyChanged += this.onReferenceChanged;
            this.refresh();
        }

        void onReferenceChanged(object sender, PropertyChangedEventArgs e)
        {
            bool bookmark = e.PropertyName == nameof(ObjectReferenceViewModel.IsBookmarked);
            if (!bookmark && e.PropertyName != nameof(ObjectReferenceViewModel.IsHistoric))
                return;
            this.UpdateMarkCounts();
            if (bookmark ? this.filter.RequiresBookmarked : this.filter.RequiresHistoric)
                this.search();
        }

        /// <summary>Shows the node: its ancestors are expanded and it is selected.</summary>
        public void RevealNode(ObservableTreeNode node) => this.forest.ExpandToAndSelect(node);

        internal void expansionState(ExpansionCommand command) => this.SetExpansion(command);

        /// <summary>Groups the index by the levels chosen, and tells that the view settings changed.</summary>
        internal void applyViewSettings()
        {
            this.ApplyViewSettings();
            this.viewSettingsChanged.Trigger(null);
        }

        /// <summary>Builds the index again when the levels differ from those it is grouped by.</summary>
        internal void UpdateLevels(FSharpList<ObjectIndexLevelDescriptor> levels)
        {
            if (!levels.SequenceEqual(this.levelDescriptors))
            {
                this.levelDescriptors = levels;
                this.refresh();
            }
        }

        internal Task<Unit> cleanupAsync() => new ObjectIndexClosures.ObjectIndex.StartAsyncTask(this).Invoke(null);

        /// <summary>
        /// Builds the tree: the objects grouped by each level in turn (modules, object types,
        /// namespaces or folders), the object nodes at the bottom; the selected object stays
        /// selected, and the filter is applied.
        /// </summary>
        internal void refresh()
        {
            this.usage.Guard(null);
            var selected = (this.forest.SelectedNode?.Data as IObjectReferenceViewModel)?.TryObjectSymbol;
            var newObjects = new Dictionary<int, ObservableTreeNode>();
            var roots = new List<ObservableTreeNode>();
            af.ae.ObjectIndex.BuildLevels(this, selected is { IsSome: true } selectedSymbol ? FSharpOption<int>.Some(selectedSymbol.Value) : null, roots, newObjects, this.levelDescriptors, null, this.prefilteredObjectSymbols.ToList());
            this.objects = newObjects.ToFrozenDictionary();
            this.forest.RootNodes.Clear();
            foreach (var root in roots)
            {
                this.forest.RootNodes.Add(root);
            }
            if (selected is { IsSome: true } symbol && newObjects.TryGetValue(symbol.Value, out var selectedNode))
            {
                this.forest.ExpandToAndSelect(selectedNode);
            }
            this.UpdateMarkCounts();
            this.search();
            this.refreshed.Trigger(this, EventArgs.Empty);
        }

        /// <summary>Marks and shows the object nodes the filter accepts, and the groups that hold one.</summary>
        internal void search()
        {
            foreach (var root in this.forest.RootNodes)
            {
                this.accept(root);
            }
            this.forest.MatchNodeCount = this.objects.Values.Count(node => node.IsAccepted);
            this.forest.RootNodesView.Refresh();
            this.OnPropertyChanged(nameof(IsNarrowed));
        }

        bool accept(ObservableTreeNode node)
        {
            var accepted = node.Data is IObjectReferenceViewModel
                ? this.matches(node).Equals(NodeMatch.Accept)
                : node.Children.Aggregate(false, (any, child) => this.accept(child) | any);
            node.IsAccepted = accepted;
            // The tree shows the visible nodes: the accepted objects and the groups that hold one.
            node.IsVisible = accepted;
            return accepted;
        }

        /// <summary>The modules by id (the first of those that share one).</summary>
        internal Dictionary<Guid, MModule> moduleById() =>
            this.modules.GroupBy(module => module.Id).ToDictionary(group => group.Key, group => group.First());

        internal void setupViewSorting(ICollectionView view, ObjectIndexLevelDescriptor level)
        {
            view.SortDescriptions.Clear();
            foreach (var description in level.Sort.ToSortDescriptions(level.Level, this.resolveDataProperty))
            {
                view.SortDescriptions.Add(description);
            }
        }

        internal IObjectReferenceViewModel objectReference(int symbol, Dictionary<Guid, MModule> modules)
        {
            if (this.references == null)
                return this.workspace.GetObjectReference(symbol);
            if (this.references.TryGetValue(symbol, out var shared))
                return shared;
            var symbols = this.workspace.Symbols;
            var reference = symbols.Dereference(symbol);
            var qualifiable = new QualifiableObjectReference(FSharpValueOption<Guid>.NewValueSome(reference.Module), reference.Object);
            modules.TryGetValue(reference.Module, out var module);
            return new ObjectReferenceViewModel(this.workspace, qualifiable, symbols.Name(symbol), null, module, null);
        }
    }
}
