/*
 * Represents a workspace module as a graph tree node with a fixed module label and no link. Search
 * matches the module's publisher or name. Navigation selects the module's entry in the workspace
 * code window, found by moduleId through the weakly held context; a failure there is logged and
 * rethrown wrapped in a new exception that keeps the original as its inner exception.
 */
using System;
using System.Windows.Input;

using Microsoft.FSharp.Core;

using Vallavan.Basis;
using Vallavan.Semantics; using static Vallavan.Semantics.SemanticAnalysis;
using Vallavan.Graph;

namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;

[Serializable]
public sealed class ModuleGraphNodeViewModel : GraphNodeViewModel
{
    internal long nodeId;
    internal Guid moduleId;
    internal WeakReference<IGraphNodeViewModelContext> context;
    internal Vallavan.Workspace.Module details;

    public override long Id
    {
        get => nodeId;
    }

    /// <summary>
    /// Every module node has this same label, and HeaderVisualStyle below is likewise fixed.
    /// </summary>
    public override NodeLabel Label { get => NodeLabel.module; }
    public override FSharpValueOption<Link> Link { get => FSharpValueOption<Link>.ValueNone; }

    /// <summary>
    /// The publisher is checked first, and the name only when the publisher does not match; both
    /// checks use the given string comparison.
    /// </summary>
    public override bool NodeMatches(string searchText, StringComparison stringComparison)
    {
        if (this.details.Publisher.Contains(searchText, stringComparison))
        {
            return true;
        }
        else
        {
            return this.details.Name.Contains(searchText, stringComparison);
        }
    }

    /// <summary>
    /// Built anew on every read. It runs synchronously, unlike the commands in
    /// GenericGraphNodeViewModel and ObjectGraphNodeViewModel, which wrap an asynchronous Navigate.
    /// </summary>
    public override ICommand NavigateCommand => FuncCommand.New(FSharpFunc<object, Unit>.FromConverter(_ =>
    {
        try
        {
            MemoryManagement.Target(this.context).Workspace.ModuleInCodeWindow(this.moduleId).IsSelected = true;
        }
        catch (Exception ex)
        {
            log_exception(ex, "ModuleGraphNodeViewModel.NavigateCommand");
            throw new Exception("Exception error occured while navigating to the module. See: bc6f1d9a-452c-489a-8efb-0a7cd116c954", ex);
        }
        return null;
    }));

    public Guid ModuleId => this.moduleId;
    public Vallavan.Workspace.Module Details => this.details;
    public HeaderVisualStyle HeaderVisualStyle => HeaderVisualStyle.Module;
}
