using System;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

/// <summary>
/// A module the workspace's modules require and no discovery resolved: which module, which
/// modules ask for it, and in which versions. Its command shows the module dependency graph
/// around it.
/// </summary>
[Serializable]
public sealed class UnresolvedModuleDependencyViewModel : Mvvm.ViewModels.ViewModel
{
    internal IMemorySafeWorkspaceService workspaceService;
    internal ModuleRef moduleRef;
    internal RequiredModuleStatus status;
    internal Guid id;

    public UnresolvedModuleDependencyViewModel(IMemorySafeWorkspaceService workspaceService, ModuleRef moduleRef, RequiredModuleStatus status)
    {
        this.workspaceService = workspaceService;
        this.moduleRef = moduleRef;
        this.status = status;
        this.id = moduleRef.Item;
    }

    public Guid Id => this.id;

    public string Name => this.moduleRef.Reference.Name;

    /// <summary>The modules that require it, by name, each once.</summary>
    public string RequiredBy =>
        string.Join(", ", this.status.Constraints.Select(c => c.SourceModule.Name).Distinct());

    /// <summary>The versions asked for, each once.</summary>
    public string VersionConstraints =>
        string.Join(", ", this.status.Constraints.Select(c => c.Constraint.ToString()).Distinct());

    public IRelayCommand<object> ShowModuleGraphCommand =>
        Command.Sync<object>(af.ae.Container.UnresolvedDependencyExecute<object>(this), null);
}
