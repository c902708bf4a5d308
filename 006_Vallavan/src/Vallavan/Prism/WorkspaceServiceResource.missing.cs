namespace Vallavan.Prism;

using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Syntax;
using Vallavan.Workspace;
using ModuleDefinition = global::Vallavan.Workspace.Module;

/// <summary>
/// The proxy's construction, its resolution of the weakly held service, and the forwarding members
/// of IWorkspaceService that WorkspaceServiceResource.cs leaves out.
/// </summary>
public sealed partial class WorkspaceServiceResource : IDisposable
{
    internal WorkspaceServiceResource(WeakReference<IWorkspaceService> impl)
    {
        this.impl = impl;
        this.workspaceId = MemoryManagement.resolve(impl).Id;
        this.logger = Serilog.Log.ForContext<WorkspaceServiceResource>();
    }

    /// <summary>The proxied service; a collected or cleared target is an ObjectDisposedException.</summary>
    internal IWorkspaceService resolve() => MemoryManagement.resolve(impl);

    async ValueTask IAsyncDisposable.DisposeAsync()
    {
        logger.Information("WorkspaceServiceResource.DisposeAsync()");
        await resolve().DisposeAsync();
        impl.SetTarget(null);
    }

    void IWorkspaceService.NamespaceUsageDetailsDialog(NamespaceName source, NamespaceName target) =>
        resolve().NamespaceUsageDetailsDialog(source, target);

    Mvvm.ViewModels.ViewModel IWorkspaceService.GetModuleDependencyGraph(FSharpOption<Guid> focusModule) =>
        resolve().GetModuleDependencyGraph(focusModule);

    FSharpOption<Mvvm.ViewModels.ViewModel> IWorkspaceService.TryNamespace(NamespaceName ns) =>
        resolve().TryNamespace(ns);

    void IWorkspaceService.SelectNamespace(NamespaceName ns) => resolve().SelectNamespace(ns);

    void IWorkspaceService.GotoLineInVSCode(ModuleDefinition moduleDef, ObjectType objType, FSharpValueOption<int> objId, string objName, int lineNo) =>
        resolve().GotoLineInVSCode(moduleDef, objType, objId, objName, lineNo);

    FSharpOption<PrismPageKind> IWorkspaceService.CurrentPage => resolve().CurrentPage;

    void IWorkspaceService.SelectPage(PrismPageKind page) => resolve().SelectPage(page);
}
