/*
 * Gathers a graph index's per-object translation errors into one observable list, with a list view
 * over it and a selected entry. Create turns each syntax error, and then each name-resolution
 * error, into a WorkspaceGraphTranslationError. For each one it resolves the object key to a
 * reference through the workspace service and wraps the message in an Exception, so all syntax
 * errors come before all name-resolution errors in the list.
 */
using System;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Core;
using Vallavan.Graph;
using Vallavan.Prism.Mvvm.ViewModels;
using Vallavan.Workspace;

namespace Vallavan.Prism.ViewModel;

[Serializable, Resource(ResourceOptions.Select)]
public sealed class WorkspaceGraphDiagnosticsViewModel : Mvvm.ViewModels.ViewModel
{
  internal ObservableCollection<WorkspaceGraphTranslationError> errors;
  internal ListCollectionView<WorkspaceGraphTranslationError, ObservableCollection<WorkspaceGraphTranslationError>> errorsView;
  internal WorkspaceGraphTranslationError selectedItem;

  public static WorkspaceGraphDiagnosticsViewModel Create(
    IMemorySafeWorkspaceService workspaceService,
    WorkspaceCodeGraphIndex graphIndex)
  {
    var viewModel = new WorkspaceGraphDiagnosticsViewModel();

    // Each key is an object key in the index and each value is that object's error message.
    foreach (var kvp in graphIndex.ObjectSyntaxTranslationErrors)
    {
      var oref = workspaceService.GetObjectReference(kvp.Key);

      var err =
        new WorkspaceGraphTranslationError(
          workspaceService,
          oref,
          WorkspaceGraphTranslationErrorKind.Syntax,
          new Exception(kvp.Value));

      viewModel.Errors.Add(err);
    }

    foreach (var kvp in graphIndex.ObjectNameResolutionTranslationErrors)
    {
      var oref = workspaceService.GetObjectReference(kvp.Key);

      var err =
        new WorkspaceGraphTranslationError(
          workspaceService,
          oref,
          WorkspaceGraphTranslationErrorKind.NameResolution,
          new Exception(kvp.Value));

      viewModel.Errors.Add(err);
    }

    // With exactly one error it is preselected. With none, or with several, nothing is selected.
    if (viewModel.Errors.Count == 1)
      viewModel.SelectedItem = viewModel.Errors[0];

    return viewModel;
  }

  /// <summary>
  /// Internal, so instances normally come from Create. It only sets up the empty collection and the
  /// view.
  /// </summary>
  internal WorkspaceGraphDiagnosticsViewModel()
  {
    errors = new ObservableCollection<WorkspaceGraphTranslationError>();
    // The view is built over the same collection instance that Create fills afterwards.
    errorsView = new ListCollectionView<WorkspaceGraphTranslationError, ObservableCollection<WorkspaceGraphTranslationError>>(errors);
  }

  public ObservableCollection<WorkspaceGraphTranslationError> Errors => errors;

  public ListCollectionView<WorkspaceGraphTranslationError, ObservableCollection<WorkspaceGraphTranslationError>> ErrorsView => errorsView;

  public WorkspaceGraphTranslationError SelectedItem
  {
    get => selectedItem;
    set => this.Set(ref selectedItem, value, "SelectedItem");
  }

  public IRelayCommand<object> BusyCycleCommand =>
    Command.Sync<object>(FuncConvert.FromAction<object>(_ => { }), null);
}
