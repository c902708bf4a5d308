namespace Vallavan.Prism.ViewModel;

using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Vallavan.Basis.Cleanup;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.Mvvm.ViewModels.Pages;

public sealed partial class ObjectPickerViewModel
{
    /// <summary>
    /// The workspace's object index (the objects the filter accepts) in a window of its own; the
    /// selected tree node, when it is an object, is the picker's result.
    /// </summary>
    internal ObjectPickerViewModel(IMemorySafeWorkspaceService workspace, IEnumerable<ModuleViewModel> modules, FSharpOption<FSharpFunc<int, bool>> filter)
        : base(PageNavigationItems.Provider, PrismSettings.Instance, "Select object")
    {
        usage = ResourceTracker.CreateSync<ObjectPickerViewModel>();
        objectIndex = ObjectIndexViewModel.New(workspace, modules, FuncConvert.FromFunc<ObjectIndexProperty, string>(Container.ObjectIndexDataPath), filter);
        EventHandler<SelectedNodeChangedEventArgs> handler = (_, _) => updateSelectedObject(objectIndex.Forest.SelectedNode);
        objectIndex.Forest.SelectedNodeChanged += handler;
        selectedNodeChangedSubscription = new ActionDisposable(() => objectIndex.Forest.SelectedNodeChanged -= handler);
    }

    /// <summary>Stops following the object index's selection (the picker's cleanup on disposal).</summary>
    internal void MakeAppearAsView()
    {
        selectedNodeChangedSubscription?.Dispose();
        selectedNodeChangedSubscription = null;
    }

    /// <summary>Turns the object-type level of the index's tree on or off.</summary>
    internal void selectivelyEnableLevels(bool enable)
    {
        foreach (var level in objectIndex.ViewSettings.Levels)
        {
            if (level.GetLevel().IsType)
            {
                level.IsEnabled = enable;
            }
        }
    }

    sealed class ActionDisposable : IDisposable
    {
        Action action;
        internal ActionDisposable(Action action) => this.action = action;
        public void Dispose()
        {
            action?.Invoke();
            action = null;
        }
    }
}
