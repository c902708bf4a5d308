/*
 * Base view model for nodes of the code graph tree, holding the filter and display state shared by
 * all nodes, while subclasses supply identity, label, link, search matching and navigation. Each
 * flag setter raises change notification through Set or SetAndThen. The accepted,
 * descendant-accepted and pinned setters also raise IsPathAccepted, which is true when the node is
 * accepted, pinned or has an accepted descendant. Pinning also keeps the context's Pinned
 * collection in step and may refresh the view. The context is held weakly and is resolved through
 * MemoryManagement.Target each time it is used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Semantics.ActivationGraph;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Graph;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

[Serializable]
public abstract class GraphNodeViewModel : TreeNodeViewModel
{
    /// <summary>
    /// Weakly held owner that supplies the workspace, the pinned set, the search options and view
    /// refreshing.
    /// </summary>
    internal WeakReference<IGraphNodeViewModelContext> context;

    internal bool isFlowNode = false;

    internal bool isFlowChild = false;

    internal bool? isLastSibling = null;

    internal bool isPinned = false;

    internal bool isIncludedStep = false;

    internal bool hasSearchText = false;

    internal bool isAccepted = false;

    internal bool hasAcceptedDescendant = false;

    internal ICollectionView childrenView;

    public abstract long Id { get; }

    public abstract FSharpValueOption<Link> Link { get; }

    public abstract bool NodeMatches(string searchText, StringComparison stringComparison);

    public abstract NodeLabel Label { get; }

    public abstract ICommand NavigateCommand { get; }

    public bool HasDeveloperFeature {
        get => MemoryManagement.Target(this.context).Workspace.Application.HasDeveloperFeature;
    }

    public bool IsTreeDebugVisible {
        get => false;
    }

    /// <summary>
    /// Defaults for nodes that have no step information; GenericGraphNodeViewModel overrides both
    /// from its step number and total.
    /// </summary>
    public virtual bool? IsFirstStep { get => default(bool?); }
    public virtual bool? IsLastStep { get => default(bool?); }
    public virtual bool IsEventPublisher { get => false; }

    // narrowing of base class property.
    public IEnumerable<GraphNodeViewModel> GraphNodeChildren {
        // Casts each child as it is enumerated, so a child that is not a GraphNodeViewModel throws
        // InvalidCastException at that point.
        get =>
            this.readOnlyChildren.Cast<GraphNodeViewModel>();
    }

    public ICollectionView ChildrenView {
        get => this.childrenView;
        set => this.Set(ref this.childrenView, value, nameof(ChildrenView));
    }

    public bool? IsLastSibling {
        get => this.isLastSibling;
        set => this.Set(ref this.isLastSibling, value, nameof(IsLastSibling));
    }

    public bool IsFlowNode {
        get => this.isFlowNode;
        set => this.Set(ref this.isFlowNode, value, nameof(IsFlowNode));
    }

    public bool IsFlowChild {
        get => this.isFlowChild;
        set => this.Set(ref this.isFlowChild, value, nameof(IsFlowChild));
    }

    public bool IsPinned {
        get => this.isPinned;
        set {
            // When exactly one node is pinned and unpinned nodes are hidden, unpinned nodes are
            // switched back on; this check runs before the new value is compared, even when the
            // value does not change.
            if (MemoryManagement.Target(this.context).Pinned.Count == 1 &&
                !MemoryManagement.Target(this.context).IncludeUnpinned) {
                MemoryManagement.Target(this.context).IncludeUnpinned = true;
            }

            // Captured before the flag changes; it holds true when the node was not path-accepted
            // beforehand.
            bool wasAccepted = !this.IsPathAccepted;

            // IsPathAccepted is derived from isPinned, so its change is raised by hand, and the
            // Pinned collection and refresh are handled only in this branch, which runs when
            // SetAndThen returns true.
            if (this.SetAndThen(ref this.isPinned, value, nameof(IsPinned))) {
                this.propertyChanged.Trigger(this, new PropertyChangedEventArgs(nameof(IsPathAccepted)));

                if (this.isPinned)
                    MemoryManagement.Target(this.context).Pinned.Add(this);
                else
                    MemoryManagement.Target(this.context).Pinned.Remove(this);

                // when the pinned collection has changed, we only need to refresh the
                // view if we are pinning and there were previously no accepted nodes.
                if (wasAccepted && this.isPinned)
                    MemoryManagement.Target(this.context).InvalidateView();
            }
        }
    }

    public bool HasSearchText {
        get => this.hasSearchText;
        set => this.Set(ref this.hasSearchText, value, nameof(HasSearchText));
    }

    public bool IsAccepted {
        get => this.isAccepted;
        set {
            // IsPathAccepted reads this flag, so its notification is raised along with this one.
            if (this.SetAndThen(ref this.isAccepted, value, nameof(IsAccepted)))
                this.propertyChanged.Trigger(this, new PropertyChangedEventArgs(nameof(IsPathAccepted)));
        }
    }

    public bool HasAcceptedDescendant {
        get => this.hasAcceptedDescendant;
        set {
            if (this.SetAndThen(ref this.hasAcceptedDescendant, value, nameof(HasAcceptedDescendant)))
                this.propertyChanged.Trigger(this, new PropertyChangedEventArgs(nameof(IsPathAccepted)));
        }
    }

    /// <summary>
    /// Has no setter of its own; listeners learn of changes only through the notifications raised
    /// by IsPinned, IsAccepted and HasAcceptedDescendant.
    /// </summary>
    public bool IsPathAccepted {
        get {
            // I am acceptable.
            if (this.isAccepted || this.isPinned)
                return true;

            // if a descendant is acceptable, then,
            // so am I in some sense.
            return this.hasAcceptedDescendant;
        }
    }

    public bool IsIncludedStep {
        get => this.isIncludedStep;
        set => Set(ref this.isIncludedStep, value, nameof(IsIncludedStep));
    }

    public bool IsDispatch {
        get => NodeLabelClassification.isDispatch(this.Label);
    }

    public bool IsRimd {
        get => NodeLabelClassification.isRimd(this.Label);
    }

    /// <summary>
    /// Passes this node to CodeGraph.applyExpansionCommand, with null and 0 as its other arguments.
    /// </summary>
    public void ApplyExpansion(ExpansionCommand instr) {
        CodeGraph.applyExpansionCommand(instr, null, this, 0);
    }

    /// <summary>
    /// Runs the command with a null parameter; a subclass whose NavigateCommand can be null must
    /// override this, as GenericGraphNodeViewModel does.
    /// </summary>
    public override void OnSelect() {
        this.NavigateCommand.Execute(null);
    }

    /// <summary>
    /// A new command is built on every read; it flips IsPinned through the property, so the Pinned
    /// collection and notifications follow.
    /// </summary>
    public ICommand ToggleIsPinnedCommand =>
        FuncCommand.New(FSharpFunc<object, Unit>.FromConverter(_ => { this.IsPinned = !this.IsPinned; return null; }));

    /// <summary>
    /// Builds a new command on every read. The origin node is looked up once, at that moment, from
    /// the context's search options, graph and symbols. The command is enabled only for a node with
    /// no children when an origin was found, and running it expands a shortest path from that
    /// origin through ApplyExpansion.
    /// </summary>
    public FeatureCommand FindShortestPathCommand {
        get {
            var workspace = MemoryManagement.Target(this.context).Workspace;
            var graph = workspace.GraphService.Value;
            var symbols = workspace.Symbols;
            var originNode = MemoryManagement.Target(this.context).SearchOptions.Origin.TryOriginNode(graph, symbols);
            return FeatureCommand
                .New(License.PrismFeature.FindShortestPath, null, null, null, null)
                .SetCondition(FSharpFunc<FSharpOption<object>, bool>.FromConverter(_ => this.readOnlyChildren.Count <= 0 && originNode.IsSome))
                .SetHandler(FSharpFunc<FSharpOption<object>, Unit>.FromConverter(_ => { this.ApplyExpansion(ExpansionCommand.NewFindShortestPath(originNode.Value)); return null; }));
        }
    }
}
