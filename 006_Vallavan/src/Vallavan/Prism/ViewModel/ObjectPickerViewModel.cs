/*
 * Backs a window where the user picks one object from an object index tree. Tree selection changes
 * reach updateSelectedObject, which keeps the node's data only when it is an object reference and
 * then raises a change notice for HasResult. Result reads the lazily computed symbol of that
 * reference. Disposal goes through the resource tracker, which is handed a callback that runs
 * MakeAppearAsView.
 */
namespace Vallavan.Prism.ViewModel;

using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Vallavan.Basis.Cleanup;
using Vallavan.Index;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Al.Module;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Pages;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

using System;
using System.Collections.Generic;
using System.Linq;

[Sealed]
public sealed partial class ObjectPickerViewModel : NavigationWindowViewModel, IDisposable
{ 
    internal ResourceTracker<ObjectPickerViewModel> usage;
    internal ObjectIndexViewModel objectIndex;
    internal ObjectReferenceViewModel? selectedObject;
    internal IDisposable? selectedNodeChangedSubscription;
    
    public static ObjectPickerViewModel New(IMemorySafeWorkspaceService workspace, IEnumerable<ModuleViewModel> modules, 
                                            FSharpOption<FSharpFunc<int,bool>> filter = null) =>
        new ObjectPickerViewModel(workspace, modules, filter);

    public void AddDefaultPages()
    {
        // The objects page is added first and receives Some(true); the info page gets no options.
        Pages.Add(PageNavigationItems.Create(PrismPageKind.Objects, FSharpOption<bool>.Some(true), null));
        Pages.Add(PageNavigationItems.Create(PrismPageKind.Info, null, null));
    }

    public ObjectIndexViewModel ObjectIndex => objectIndex;

    /// <summary>
    /// With nothing selected this is ValueNone; otherwise it is the value of the reference's
    /// lazySymbol, which is itself an option and may be none.
    /// </summary>
    public FSharpValueOption<int> Result => selectedObject == null ? FSharpValueOption<int>.ValueNone : selectedObject.lazySymbol.Value;

    /// <summary>
    /// Stays false when a reference is selected but its symbol resolves to none.
    /// </summary>
    public bool HasResult => Result.IsSome;

    /// <summary>
    /// Implemented explicitly, so callers can dispose only through an IDisposable reference.
    /// </summary>
    void IDisposable.Dispose() => usage.DisposeSync(FuncConvert.FromAction(() => MakeAppearAsView()));

    internal void notUsed_adjustLevels()
    {
        // Keeps one visible, depth-first descendant per distinct object type; for example, two
        // types give a length of 2, so levels are enabled.
        var distinctTreeNodeTypes = TreeNodeViewSeq.toTreeNodeViewsWithData<ObjectTypeViewModel>(ObjectIndex.Forest.DepthFirstVisibleDescendants)
                                                                .DistinctBy(_ => _.Data.Value)
                                                                .ToArray();
        selectivelyEnableLevels(distinctTreeNodeTypes.Length > 1);
        ObjectIndex.ApplyViewSettings();
    }

    internal void updateSelectedObject(ObservableTreeNode? node)
    {
        // A null node or a node holding non-reference data both clear the selection.
        if (node == null)
            selectedObject = null;
        else
            switch (node.Data)
            {
                case ObjectReferenceViewModel nodeData:
                    selectedObject = nodeData;
                    break;

                default:
                    selectedObject = null;
                    break;
            }

        // Raised even when the selection did not change.
        OnPropertyChanged(nameof(HasResult));
    }
}
