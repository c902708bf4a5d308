/*
 * Window view model for graph translation errors. It holds an observable error list with a list
 * view over it and a selected error, and offers a command that flips each error's Busy flag. The
 * title counts the errors.
 */
namespace Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Tree;
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Input;

[Serializable]
[System.Diagnostics.CodeAnalysis.SuppressMessage(
    "Reliability",
    "CA2002:Do not lock on objects with weak identity",
    Justification = "<Pending>"
)]
public sealed class WorkspaceGraphDiagnosticsWindowViewModel:
    TreeNodeViewModel
{
    readonly ObservableCollection<WorkspaceGraphTranslationError> errors;
    public ObservableCollection<WorkspaceGraphTranslationError> Errors => this.errors;

    readonly ListCollectionView errorsView;
    public ListCollectionView ErrorsView => this.errorsView;

    WorkspaceGraphTranslationError? selectedItem;
    public WorkspaceGraphTranslationError? SelectedItem
    {
        get => this.selectedItem;
        set => this.Set(ref this.selectedItem, value);
    }

    /// <summary>
    /// Every error's Busy flag is inverted while holding a lock on the collection, so other code
    /// that locks the same collection cannot run during the loop.
    /// </summary>
    public ICommand BusyCycleCommand => FuncCommand.New(Microsoft.FSharp.Core.FuncConvert.FromAction<object>(_ =>
    {
        lock(this.errors)
            // ReSharper disable once ForeachCanBeConvertedToQueryUsingAnotherGetEnumerator
            foreach(var error in this.errors)
                error.Busy = !error.Busy;
    }));

    /// <summary>
    /// The count picks the plural: 1 gives "(1 error)", while 0 or 2 give "(0 errors)" and "(2
    /// errors)".
    /// </summary>
    public string WindowTitle => $"Graph diagnostics ({this.errors.Count} error{(this.errors.Count == 1? "": "s")})";
}
