using System;
using Vallavan.Semantics;

namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

// The query descriptors the flow results view shows for its scenario (FlowSearchResultsViewModel.QueryDescriptor):
// each holds the workspace and the declaration the query starts from or ends at.

/// <summary>The query of the flows into a target declaration.</summary>
[Serializable]
public sealed class FlowsToScenarioViewModel : ViewModel
{
    internal IMemorySafeWorkspaceService workspaceService;
    internal DeclarationReference target;

    public FlowsToScenarioViewModel(IMemorySafeWorkspaceService workspaceService, DeclarationReference target)
    {
        this.workspaceService = workspaceService;
        this.target = target;
    }
}

/// <summary>The query of the flows out of a source declaration.</summary>
[Serializable]
public sealed class FlowsFromScenarioViewModel : ViewModel
{
    internal IMemorySafeWorkspaceService workspaceService;
    internal DeclarationReference source;

    public FlowsFromScenarioViewModel(IMemorySafeWorkspaceService workspaceService, DeclarationReference source)
    {
        this.workspaceService = workspaceService;
        this.source = source;
    }
}

/// <summary>The query of the nodes reachable from a source declaration that perform Commit.</summary>
[Serializable]
public sealed class ReachableCommittingScenarioModel : ViewModel
{
    internal IMemorySafeWorkspaceService workspaceService;
    internal DeclarationReference source;

    public ReachableCommittingScenarioModel(IMemorySafeWorkspaceService workspaceService, DeclarationReference source)
    {
        this.workspaceService = workspaceService;
        this.source = source;
    }
}

/// <summary>The query of the nodes reachable from a source declaration that read, insert, modify or delete records of a table.</summary>
[Serializable]
public sealed class ReachableRimdingScenarioModel : ViewModel
{
    internal IMemorySafeWorkspaceService workspaceService;
    internal DeclarationReference source;
    internal int table;

    public ReachableRimdingScenarioModel(IMemorySafeWorkspaceService workspaceService, DeclarationReference source, int table)
    {
        this.workspaceService = workspaceService;
        this.source = source;
        this.table = table;
    }
}
