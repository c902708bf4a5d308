/*
 * Carries the two endpoints of a shortest path scenario, a source node descriptor and a target
 * node descriptor, along with a workspace service. The constructor only stores its three
 * arguments.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using CommunityToolkit.Mvvm.Input;
using Vallavan.Basis;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.ViewModel;
using Vallavan.Semantics;
using Vallavan.Syntax;

namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

[Serializable]
public sealed class ShortestPathScenarioViewModel
    : ViewModel
{
    internal IMemorySafeWorkspaceService workspaceService;
    internal NodeDescriptor target;
    internal NodeDescriptor source;

    public ShortestPathScenarioViewModel(IMemorySafeWorkspaceService workspaceService, NodeDescriptor source, NodeDescriptor target)
    {
        this.workspaceService = workspaceService;
        this.source = source;
        this.target = target;
    }
}
