/*
 * Decides how module dependency graph nodes and edges look and act: a rejected-candidate edge gets
 * a dashed style and skin colors, and each module node gets a status from its Id, its resolution
 * and its workspace module. The view model owns the selection state that
 * toggleActiveSelectedModule reads and writes, then it calls FormatGraph. showNodeMenu looks up
 * the module under the cursor, builds a context menu whose actions each capture the view model and
 * the module Id, and passes the menu to the graph viewer. The generic factories wrap the view
 * model in F# function values.
 */
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Vallavan.Workspace;
using Vallavan.Prism.Msagl;
using Vallavan.Prism.Mvvm;
using Vallavan.Prism.ViewModel.ModuleDependencyGraph;
using static Vallavan.Prism.Skin.Graph.Module;
using static Vallavan.Prism.SkinColors;
using Edge = Microsoft.Msagl.Drawing.Edge;

namespace af.ae;

internal static class ExploreModuleRelations
{
    /// <summary>
    /// Styles the edge and sets its stroke and label text colors from skin resource keys, so the
    /// colors follow the active skin.
    /// </summary>
    internal static void styleRejectedCandidateEdge(Edge edge)
    {
        edge.Attr.AddStyle(global::Microsoft.Msagl.Drawing.Style.Dashed);
        edge.Attr.Color = lookupMsaglColor(Color.RejectedCandidateEdgeStrokeColor.ResourceKey);
        global::Microsoft.Msagl.Drawing.Label label = edge.Label;
        label.FontColor = lookupMsaglColor(Color.RejectedCandidateEdgeTextFillColor.ResourceKey);
        return;
    }

    /// <summary>
    /// F# options arrive as null for None, so each null test below is a check for a missing
    /// resolution or a missing module.
    /// </summary>
    internal static ModuleNodeStatus getModuleNodeStatus(global::System.Guid moduleId, FSharpOption<ResolvedModule> resolutionOpt, FSharpOption<global::Vallavan.Workspace.Module> moduleOpt, Unit unitVar)
    {
        // The well-known Ids are tested before resolution state, so these modules keep their fixed
        // status whether or not they resolve.
        if (moduleId.Equals(global::Vallavan.Workspace.Modules.Artificial.Id))
            return ModuleNodeStatus.Artificial;
        if (moduleId.Equals(global::Vallavan.Workspace.Modules.System.Id))
            return ModuleNodeStatus.System;
        if (moduleId.Equals(global::Vallavan.Workspace.Modules.SystemApplication.Id))
            return ModuleNodeStatus.System;
        if (moduleId.Equals(global::Vallavan.Workspace.Modules.BaseApplication.Id))
            return ModuleNodeStatus.System;
        // With a resolution, a module found in the workspace may be marked Propagator; a missing
        // module still counts as Resolved.
        if (resolutionOpt is not null)
        {
            if (moduleOpt is not null)
            {
                global::Microsoft.FSharp.Core.FSharpOption<global::Vallavan.Workspace.Module> moduleOpt2 = moduleOpt;
                if (WorkspaceModuleExtensions.__na8ac75c86a00300a236233d9(moduleOpt2.Value))
                    return ModuleNodeStatus.Propagator;
            }
            return ModuleNodeStatus.Resolved;
        }
        // Without a resolution, the status depends only on whether the workspace knows the module:
        // UnresolvedKnown if found, UnresolvedUnknown if not.
        if (!(moduleOpt is null))
            return ModuleNodeStatus.UnresolvedKnown;
        return ModuleNodeStatus.UnresolvedUnknown;
    }

    /// <summary>
    /// Hands back one value kept per T, not a new instance on each call.
    /// </summary>
    internal static global::Microsoft.FSharp.Core.FSharpFunc<T, bool> staticPredicate<T>() where T : class
    {
        return global::h.ae.ExploreModuleRelations.cfx<T>.ksj;
    }

    /// <summary>
    /// Each of these factories returns a new function object that captures the given view model.
    /// </summary>
    internal static global::Microsoft.FSharp.Core.FSharpFunc<T, global::Microsoft.FSharp.Core.Unit> makeHandler<T>(Vallavan.Prism.ViewModel.ModuleDependencyGraph.ModuleDependencyGraphViewModel viewModel)
    {
        return new global::h.ae.ExploreModuleRelations.cfy<T>(viewModel);
    }

    internal static global::Microsoft.FSharp.Core.FSharpFunc<T, bool> makePredicate<T>(Vallavan.Prism.ViewModel.ModuleDependencyGraph.ModuleDependencyGraphViewModel @this)
    {
        return new global::h.ae.ExploreModuleRelations.cfz<T>(@this);
    }

    internal static global::Microsoft.FSharp.Core.FSharpFunc<T, global::Microsoft.FSharp.Core.Unit> makeViewModelHandler<T>(Vallavan.Prism.ViewModel.ModuleDependencyGraph.ModuleDependencyGraphViewModel @this)
    {
        return new global::h.ae.ExploreModuleRelations.cga<T>(@this);
    }

    internal static global::Microsoft.FSharp.Core.FSharpFunc<T, global::Microsoft.FSharp.Core.Unit> makeDeferredHandler<T>(Vallavan.Prism.ViewModel.ModuleDependencyGraph.ModuleDependencyGraphViewModel viewModel)
    {
        return new global::h.ae.ExploreModuleRelations.cgb<T>(viewModel);
    }

    internal static void toggleActiveSelectedModule(Vallavan.Prism.ViewModel.ModuleDependencyGraph.ModuleDependencyGraphViewModel @this, Unit unitVar0)
    {
        var currentViewModel = @this.ActiveSelectedModule;

        // F# generic equality counts two nulls as equal, so with no current module this branch
        // sets the selection to null again. Selecting the current module a second time clears the
        // selection instead of keeping it.
        if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Vallavan.Prism.Mvvm.ViewModels.Al.Module.ModuleViewModel>(currentViewModel, @this.CurrentModule))
        {
            @this.ActiveSelectedModule = null;
        }
        else
        {
            @this.ActiveSelectedModule = @this.CurrentModule;
        }
        // Called after either branch, so the graph is formatted again after any change to the
        // selection.
        @this.FormatGraph(null);
    }

    internal static void showNodeMenu(Vallavan.Prism.ViewModel.ModuleDependencyGraph.ModuleDependencyGraphViewModel @this, PrismGraphControl control, Unit unitVar0)
    {
        // With no module node data under the cursor, the method returns and no menu is shown.
        FSharpOption<ModuleNodeData> moduleNode = MsaglExtensions.ond<ModuleNodeData>(@this.nodeUnderCursor);
        if (moduleNode is null)
            return;
        FSharpOption<ModuleNodeData> _moduleNode = moduleNode;
        ModuleNodeData modNode = _moduleNode.Value;
        var moduleId = modNode.jqk;
        var symbols = @this.context.Symbols;
        var moduleOpt = symbols.TryGetModule(moduleId);
        var menuItems = new List<GraphNodeMenuItem>();
        // The menu keeps this fixed order; the name item comes before the highlight items when it
        // is present.
        menuItems.Add(GraphNodeMenuItem.Of("Show details", new global::h.ae.ExploreModuleRelations.cet(@this, moduleId)));
        menuItems.Add(GraphNodeMenuItem.Of("Show in Workspace", new global::h.ae.ExploreModuleRelations.ceu(@this, moduleId)));
        menuItems.Add(GraphNodeMenuItem.Of("Copy module Id", new global::h.ae.ExploreModuleRelations.cev(@this, moduleId)));
        if (moduleOpt is not null)
        {
            FSharpOption<Module> _moduleOpt = moduleOpt;
            Module module = _moduleOpt.Value;
            // Copy module name is added only for a module found in the symbols that has a
            // non-empty name.
            if (!string.IsNullOrEmpty(module.Name))
            {
                menuItems.Add(GraphNodeMenuItem.Of("Copy module name", new global::h.ae.ExploreModuleRelations.cew(@this, module)));
            }
        }
        // This action gets moduleOpt, which may be None when the symbols do not know the Id.
        menuItems.Add(GraphNodeMenuItem.Of("Highlight neighbourhood", new global::h.ae.ExploreModuleRelations.cex(@this, moduleId, moduleOpt)));
        menuItems.Add(GraphNodeMenuItem.Of("Clear highlights", new global::h.ae.ExploreModuleRelations.cez(@this)));
        MsaglExtensions.onj(control.GraphViewer, menuItems.ToArray());
    }
}
