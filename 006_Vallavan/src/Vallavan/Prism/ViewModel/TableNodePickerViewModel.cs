/*
 * Backs a window that lists graph nodes, each wrapped with its own selection and check flags. The
 * OK command calls the closeOk callback. SelectedObjects and CheckedObjects filter the list by
 * those flags whenever they are enumerated.
 */
namespace Vallavan.Prism.ViewModel;
using ViewModel = global::Vallavan.Prism.Mvvm.ViewModels.ViewModel;

using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Prism.Mvvm.ViewModels.Windows;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


[Sealed]
public sealed partial class TableNodePickerViewModel : WindowViewModel
{
    internal IMemorySafeWorkspaceService context;
    internal FSharpFunc<Unit, Unit> closeOk;

    internal ObservableCollection<PickableTableNodeViewModel> objects;
    internal ListCollectionView<PickableTableNodeViewModel, ObservableCollection<PickableTableNodeViewModel>> objectsView;

    public ListCollectionView<PickableTableNodeViewModel, ObservableCollection<PickableTableNodeViewModel>> ObjectsView => objectsView;

    /// <summary>
    /// Each read builds a new command; the command argument is ignored, and null is passed as the
    /// F# unit value.
    /// </summary>
    public IRelayCommand<object?> OkCommand => Command.Sync<object?>(FuncConvert.FromAction<object?>(_ => closeOk.Invoke(null!)), null);

    /// <summary>
    /// The query is deferred, so it reflects the flags as they are when it is enumerated, not when
    /// it is read.
    /// </summary>
    public IEnumerable<ObjectGraphNode> SelectedObjects => objects.Where(_ => _.isSelected).Select(_ => _.node);

    public IEnumerable<ObjectGraphNode> CheckedObjects => objects.Where(_ => _.isChecked).Select(_ => _.node);
}


[Sealed]
public sealed partial class PickableTableNodeViewModel : ViewModel
{
    internal ObjectReferenceViewModel objectRef;
    internal ObjectGraphNode node;

    internal bool isSelected;
    internal bool isChecked;

    public bool IsSelected
    {
        get => isSelected;
        // Both setters go through the base Set with the property name so bound views get a change
        // notice.
        set => Set(ref isSelected, value, nameof(IsSelected));
    }

    public bool IsChecked
    {
        get => isChecked;
        set => Set(ref isChecked, value, nameof(IsChecked));
    }
}
