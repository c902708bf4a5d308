/*
 * Backs an outline window for the current object: it holds a forest of tree nodes, a filter and
 * the view settings, and decides per node whether that node stays visible. The matches method
 * folds four tests into one accept or reject: the filter's verdict, the search expression, an
 * extension-only mode for tables, and whether virtual nodes are shown. UpdateNodeCounts and
 * CountNodes feed totals back to the view and to the filter. RevealDeclaration finds a node by
 * navigation target, expands the tree to it and raises NodeRevealed. Two small metadata classes
 * pair an object with its snapshot index node and rebuild an object context from them.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Serilog;
using Vallavan.Basis;
using Vallavan.Basis.Cleanup;
using Vallavan.Index.Snapshot;
using Vallavan.Index.Symbol;
using Vallavan.Prism.Mvvm.ViewModels.Windows;
using Vallavan.Prism.Views;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Prism.ViewModel;

[Serializable]
public sealed partial class ExploreOutlineViewModel : WindowViewModel, IAsyncDisposable
{
    internal IMemorySafeWorkspaceService workspaceService = default!;

    internal ObjectViewSettingsViewModel objectViewSettings = default!;

    internal string objectTypeKey = default!;

    /// <summary>
    /// Takes the view settings and a logger and produces an OutlineResult.
    /// </summary>
    internal FSharpFunc<Tuple<ObjectViewSettingsViewModel, ILogger>, OutlineResult> generator = default!;

    internal static Trace<ExploreOutlineViewModel> trace = default!;

    internal ILogger logger = default!;

    internal CleanupQueue<string> cleanup = default!;

    internal ObservableForest forest = default!;

    internal OutlineFilterViewModel filter = default!;

    /// <summary>
    /// Written only by UpdateNodeCounts, so it reads 0 until that first runs.
    /// </summary>
    internal int shownNodeCount = 0;

    internal int totalNodeCount = 0;

    internal SearchDebouncer searchDebouncer = default!;

    /// <summary>
    /// Set by RevealDeclaration only when the found node differs from the current selection.
    /// </summary>
    internal ObservableTreeNode? revealedNode = default!;

    /// <summary>
    /// Backs the NodeRevealed event, which RevealDeclaration triggers.
    /// </summary>
    internal FSharpEvent<ObservableTreeNode> nodeRevealed = default!;

    /// <summary>
    /// Runs the same two setup calls that New runs after construction, in the same order: settings
    /// first, then the selected node.
    /// </summary>
    public void Initialize()
    {
        var self = this;

        self.handleSettingsChanged(this);

        handleSelectedNodeChanged(this);
    }

    public static ExploreOutlineViewModel New(IMemorySafeWorkspaceService workspaceService, string windowTitle, ObjectViewSettingsViewModel objectViewSettings, string objectTypeKey, FSharpFunc<Tuple<ObjectViewSettingsViewModel, ILogger>, OutlineResult> generator)
    {
        ExploreOutlineViewModel vm = new(workspaceService, windowTitle, objectViewSettings, objectTypeKey, generator);

        vm.handleSettingsChanged(vm);

        vm.handleSelectedNodeChanged(vm);

        return vm;
    }

    public ObservableForest Forest => forest;

    public OutlineFilterViewModel Filter => filter;

    public IMemorySafeWorkspaceService WorkspaceService => workspaceService;

    public bool HasDeveloperFeature => workspaceService.Application.HasDeveloperFeature;

    public int ShownNodeCount => shownNodeCount;

    public int TotalNodeCount => totalNodeCount;

    /// <summary>
    /// A whitespace-only filter expression counts as no filter, so the outline is narrowed only by
    /// an active filter or a non-blank expression.
    /// </summary>
    public bool IsNarrowed
    {
        get
        {
            if (filter.HasFilter)
            {
                return true;
            }

            var settings = objectViewSettings;

            return !string.IsNullOrWhiteSpace(settings.filterExpression);
        }
    }

    /// <summary>
    /// Counts the outline's nodes (virtual ones left out), and those the filter accepts, and
    /// publishes both totals.
    /// </summary>
    internal void UpdateNodeCounts()
    {
        // These refs are filled by the depth-first visitor; because they start at zero, an empty
        // forest publishes 0 shown and 0 total.
        var shownRef = new FSharpRef<int>(0);
        
        var totalRef = new FSharpRef<int>(0);

        forest.RecurseDepthFirst<OutlineDataViewModel>(new h.ae.Container.CountOutlineNodes(shownRef, totalRef));

        shownNodeCount = shownRef.Value;

        totalNodeCount = totalRef.Value;

        // IsNarrowed is raised together with the counts so that bindings on all three refresh at
        // once.
        OnPropertiesChanged([nameof(ShownNodeCount), nameof(TotalNodeCount), nameof(IsNarrowed)]);

        // FilterSummary lives on the filter view model, so its change notice has to be raised
        // there and not through this object.
        filter.OnPropertyChanged(nameof(filter.FilterSummary));
    }

    public event FSharpHandler<ObservableTreeNode> NodeRevealed
    {
        add
        {
            // Subscriptions are forwarded to the F# event's Publish side, so handlers see every
            // Trigger call.
            nodeRevealed.Publish.AddHandler(value);
        }

        remove
        {
            nodeRevealed.Publish.RemoveHandler(value);
        }
    }

    public void RevealDeclaration(NavigationKey target)
    {
        var symbolIndex = workspaceService.Symbols;

        // TryFind stops at the first match in depth-first order, so when several nodes match the
        // target, the one nearest the top wins.
        var found = SeqModule.TryFind(FuncConvert.FromFunc<ObservableTreeNode, bool>(node =>
            h.ae.Container.MatchesNavigationTarget(node, target, symbolIndex)), forest.DepthFirstDescendants);

        if (found is null)
        {
            return;
        }

        var targetNode = found.Value;

        // If the match is already selected, the selection and revealedNode stay unchanged, but the
        // event below still fires for every reveal that found a node.
        if (!ReferenceEquals(targetNode, forest.selectedNode))
        {
            revealedNode = targetNode;

            forest.ExpandToAndSelect(targetNode);
        }

        nodeRevealed.Trigger(targetNode);
    }

    /// <summary>
    /// Each read of this property calls Command.Sync again and returns a new command that passes
    /// its argument to SetExpansion.
    /// </summary>
    public IRelayCommand<ExpansionCommand> ChangeExpansionStateCommand => Command.Sync<ExpansionCommand>(FuncConvert.FromAction<ExpansionCommand>(@this =>
    {
        var self = this;

        self.SetExpansion(@this);
    }), null);

    public IRelayCommand<object?> RefreshCommand => Command.Sync<object?>(FuncConvert.FromAction<object?>(@this =>
    {
        // The current object is loaded again (its page and outline are built anew).
        workspaceService.Navigator.GoToCurrent(ReloadPolicy.Reload);
    }), null);

    /// <summary>
    /// Starts from empty maps and a zero reference count, lets Generator.iter_counting tally the
    /// result's forest per filter type and per procedure access, then hands those totals and the
    /// extension-import flag to the filter.
    /// </summary>
    internal void CountNodes(OutlineResult outlineResult)
    {
        var typeCounts = new FSharpRef<FSharpMap<OutlineFilterType, int>>(MapModule.Empty<OutlineFilterType, int>());

        var accessCounts = new FSharpRef<FSharpMap<ProcedureAccess, int>>(MapModule.Empty<ProcedureAccess, int>());

        var referenceCount = new FSharpRef<int>(0);

        Generator.iter_counting(typeCounts, accessCounts, referenceCount, outlineResult.Forest);

        filter.SetCounts(typeCounts.Value, accessCounts.Value, referenceCount.Value, outlineResult.HasExtensionImports);
    }

    /// <summary>
    /// Runs the cleanup queue's F# async disposal as a task and wraps that task in a ValueTask.
    /// </summary>
    ValueTask IAsyncDisposable.DisposeAsync()
    {
        return new ValueTask(FSharpAsync.StartAsTask(cleanup.DisposeAsync(), null, null));
    }

    internal NodeMatch matches(OutlineDataViewModel data)
    {
        var matched = filter.Match(data.descriptor);

        // RejectDescendantsAndSelf short-circuits here and skips the remaining tests; any other
        // verdict that is not Accept ends as a plain Reject below.
        if (matched.Tag == NodeMatch.Tags.RejectDescendantsAndSelf)
        {
            return NodeMatch.RejectDescendantsAndSelf;
        }

        // With no search expression every node passes; with one, only nodes whose declaration is a
        // DeclarationViewModel that matches it pass.
        var matchedSearch = objectViewSettings.searchExpression.IsNone ||

            (data.declaration is DeclarationViewModel declarationViewModel && declarationViewModel.Matches(objectViewSettings.searchExpression));

        var reverseExtensionFilterPass = false;

        {
            var symbolIndex = workspaceService.Symbols;

            // Reads the current object's symbol value, so this test needs a current object to be
            // set.
            var objectId = workspaceService.CurrentObjectSymbol.Value;

            var isTableOrTableExtension = ObjectTypeNameExtensions.IsAnyTable(symbolIndex.Object(objectId).ObjectType);

            // Extension-only mode applies only when the current object is a table or table
            // extension; for any other object type it is ignored.
            var showsOnlyExtensionChanges = isTableOrTableExtension && filter.ShowsOnlyExtensionChanges;

            // This test reads inheritedDescriptor, while the virtual test below reads the node's
            // own descriptor.
            var thisNodesDescriptor = data.inheritedDescriptor;

            var isExtension = thisNodesDescriptor.attrs.HasFlag(OutlineNodeAttrs.ExtensionImport);

            reverseExtensionFilterPass = !showsOnlyExtensionChanges || isExtension;
        }

        var virtualNodeFilterPass = false;

        {
            ref var thisNodesDescriptor = ref data.descriptor;

            var isVirtual = thisNodesDescriptor.attrs.HasFlag(OutlineNodeAttrs.Virtual);

            var virtualNodesShowVirtual = data.ShowVirtual;

            // A virtual node passes only if its ShowVirtual flag is set; non-virtual nodes always
            // pass.
            virtualNodeFilterPass = !isVirtual || virtualNodesShowVirtual;
        }

        // Example: the filter says Accept, there is no search, and the object is a table in
        // extension-only mode; a node without ExtensionImport fails the extension test and the
        // result is Reject.
        var finalResult = matched.Tag == NodeMatch.Tags.Accept && matchedSearch && reverseExtensionFilterPass && virtualNodeFilterPass;

        return finalResult ? NodeMatch.Accept : NodeMatch.Reject;
    }
}

/// <summary>
/// Pairs an object with its snapshot index node; AdaptContext uses that node's module id and the
/// object to derive a new context from a given one.
/// </summary>
[Serializable]
public sealed class ExtensionObjectMetadata
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal AlObject _object;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ObjectSnapshotIndexNode<NodePath> indexNode;

    public AlObject Object => _object;

    public ObjectSnapshotIndexNode<NodePath> IndexNode => indexNode;

    /// <summary>
    /// Tells the trimmer to keep this type's public and non-public fields and properties whenever
    /// this constructor is kept.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(ExtensionObjectMetadata))]
    public ExtensionObjectMetadata(AlObject @object, ObjectSnapshotIndexNode<NodePath> indexNode)
    {
        _object = @object;
        this.indexNode = indexNode;
    }

    public override string ToString()
    {
        return "ExtensionObjectMetadata { Object = " + Object
            + "; IndexNode = " + IndexNode + " }";
    }

    public ObjectContextViewModel AdaptContext(ObjectContextViewModel context)
    {
        return context.WithNodePath(indexNode.ModuleId, _object);
    }
}

/// <summary>
/// Like ExtensionObjectMetadata, but it also carries a declaring interface number and a source
/// file; AdaptContext uses neither of them.
/// </summary>
[Serializable]
public sealed class InheritedInterfaceMetadata
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int declaringInterface;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal AlObject _object;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal ObjectSnapshotIndexNode<NodePath> indexNode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal SourceFileInfo source;

    public int DeclaringInterface => declaringInterface;

    public AlObject Object => _object;

    public ObjectSnapshotIndexNode<NodePath> IndexNode => indexNode;

    public SourceFileInfo Source => source;

    /// <summary>
    /// Keeps this type's fields and properties from being trimmed whenever this constructor is
    /// kept.
    /// </summary>
    [DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(InheritedInterfaceMetadata))]
    public InheritedInterfaceMetadata(int declaringInterface, AlObject @object, ObjectSnapshotIndexNode<NodePath> indexNode, SourceFileInfo source)
    {
        this.declaringInterface = declaringInterface;
        _object = @object;
        this.indexNode = indexNode;
        this.source = source;
    }

    public override string ToString()
    {
        return "InheritedInterfaceMetadata { DeclaringInterface = " + DeclaringInterface
            + "; Object = " + Object
            + "; IndexNode = " + IndexNode
            + "; Source = " + Source + " }";
    }

    public ObjectContextViewModel AdaptContext(ObjectContextViewModel context)
    {
        return context.WithNodePath(indexNode.ModuleId, _object);
    }
}
