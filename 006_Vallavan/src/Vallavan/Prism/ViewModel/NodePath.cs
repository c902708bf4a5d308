/*
 * Helpers behind a node-path view model. They flatten its step tree, drive the compact-mode toggle
 * and the link navigation command, and resolve a scope to an object symbol. They also check
 * whether that symbol's module has a cache in the workspace. The FSharpFunc wrappers ignore their
 * argument and read the view model's current state each time they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Syntax;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.NodePath;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

internal static class NodePathModule
{
    /// <summary>
    /// Lazy pre-order walk: yields the step, then each child's subtree in order. Every child is
    /// cast to NodePathStepViewModel, so a child of another type throws when it is reached.
    /// </summary>
    internal static IEnumerable<NodePathStepViewModel> expandSteps(NodePathStepViewModel x)
    {
        yield return x;
        foreach (var child in (IEnumerable<TreeNodeViewModel>)x.readOnlyChildren)
        {
            foreach (var step in expandSteps((NodePathStepViewModel)child))
            {
                yield return step;
            }
        }
    }

    /// <summary>
    /// True for every step except a module step.
    /// </summary>
    private static bool withoutPreludeNodes(NodePathStepViewModel x) => x is not ModuleStepViewModel;

    /// <summary>
    /// Compacting is possible only when the compacted root's depth differs from the full root's
    /// depth.
    /// </summary>
    internal static FSharpFunc<T, bool> isCompact<T>(NodePathViewModel @this)
        => FuncConvert.FromFunc<T, bool>(_ => @this.fullRoot.GetDepth() != @this.compactedRoot.GetDepth());

    /// <summary>
    /// Sets IsCompactMode to the opposite of whether the compacted root is currently shown.
    /// </summary>
    internal static FSharpFunc<T, Unit> toggleIsCompact<T>(NodePathViewModel @this)
        => FuncConvert.FromAction<T>(_ => { @this.IsCompactMode = !@this.isCompactedRoot(); });

    /// <summary>
    /// The link command can run only while the view model has a link.
    /// </summary>
    internal static FSharpFunc<T, bool> onlinkSelected<T>(NodePathViewModel viewModel)
        => FuncConvert.FromFunc<T, bool>(_ => viewModel.link is not null);

    internal static FSharpFunc<T, Unit> linkSelected<T>(NodePathViewModel viewModel)
        => FuncConvert.FromAction<T>(_ =>
        {
            // Navigates to the link's value, with the other two navigation options left null.
            var options = new NavigationOptions(viewModel.link.Value, null, null);
            viewModel.workspace.Navigator.GoTo(options);
        });

    /// <summary>
    /// Requires voption to hold a scope. The cases are tried in order: a definition, then named
    /// object or typed data, then a callable, then visible metadata. A definition is looked up with
    /// its kind only when it binds a named type.
    /// </summary>
    internal static FSharpValueOption<int> traceSymbol(IWorkspaceService workspace, FSharpValueOption<ScopeModule.Scope> voption, Unit unit)
    {
        var scope = voption.Value;

        var definition = ScopeModule.Definition(scope);
        if (definition.IsValueSome)
        {
            var kind = definition.Item.Item2;
            var reference = Vallavan.Syntax.Extensions.NamedTypeBinding(definition.Item.Item1);
            if (reference.IsValueNone)
            {
                return FSharpValueOption<int>.ValueNone;
            }
            return workspace.Symbols.TryObjectSymbol(kind, reference.Item);
        }

        // Named objects and typed data resolve to no symbol. This check comes before the callable
        // case.
        if (ScopeModule.NamedObject(scope).IsValueSome || ScopeModule.TypedData(scope).IsValueSome)
        {
            return FSharpValueOption<int>.ValueNone;
        }

        var callable = ScopeModule.Callable(scope);
        if (callable.IsValueSome)
        {
            // A callable whose second item is null has no symbol to look up.
            if (callable.Item.Item2 is null)
            {
                return FSharpValueOption<int>.ValueNone;
            }
            return workspace.Symbols.TryContextFreeObjectSymbol(callable.Item.Item2.Value);
        }

        var metadata = ScopeModule.VisibleMetadata(scope);
        if (metadata.IsValueSome)
        {
            return workspace.Symbols.TryContextFreeObjectSymbol(metadata.Item);
        }

        // Reached only when the scope matches none of the four cases above.
        throw new Exception("Incomplete match");
    }

    /// <summary>
    /// No symbol counts as in the index (true). Otherwise the symbol's module id is matched against
    /// the workspace modules, and the result is true only if the module is found and its Cache is
    /// non-null.
    /// </summary>
    internal static bool isSymbolInLivingIndex(IWorkspaceService workspace, FSharpValueOption<int> osym)
    {
        if (osym.IsValueNone)
        {
            return true;
        }

        var moduleId = workspace.Symbols.ModuleId(osym.Item);
        var agent = workspace.Workspace.Modules.FirstOrDefault(a => a.Id == moduleId);
        return agent is not null && agent.Cache is not null;
    }
}
