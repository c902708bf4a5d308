/*
 * Builds the commands and helpers that an object picker view model binds to, and a factory for its
 * module nodes. Selecting sets isOk before closing the window, while unselecting closes it without
 * setting isOk. Expand and collapse walk the node tree recursively from the children of rootNode.
 * CreateModuleNode returns an F# function that turns a module and its object references into a
 * module node, with the children optionally grouped by object type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Tree;

namespace Vallavan.Vscode.Panes;

#pragma warning disable VSEXTPREVIEW_TOOLWINDOWS

static class ObjectPicker
{
  /// <summary>
  /// Can run only while currentObject is set, and the command parameter is ignored; isOk is set
  /// first so that code reading it after the window closes sees a confirmed selection.
  /// </summary>
  public static ICommand SelectNodeCommand<T>(this ObjectPickerViewModel @this) => NotifyingCommand.NewParam<T>(
    FuncConvert.FromFunc<T, bool>(_ => @this.currentObject is not null),
    FuncConvert.FromAction<T>(_ =>
    {
      @this.isOk = true;
      @this.CloseWindow();
    })
  );

  public static ICommand UnselectCommand(this ObjectPickerViewModel @this) => NotifyingCommand.NewParam<object>(
    FuncConvert.FromFunc<object, bool>(_ => true),
    FuncConvert.FromAction<object>(_ => { @this.CloseWindow(); })
  );

  /// <summary>
  /// Reads the backing field but assigns through the EnableFavouritesFilter property, so each run
  /// flips the current value.
  /// </summary>
  public static ICommand ToggleFavouritesFilterCommand(this ObjectPickerViewModel @this) => NotifyingCommand.NewParam<object>(
    FuncConvert.FromFunc<object, bool>(_ => true),
    FuncConvert.FromAction<object>(_ => { @this.EnableFavouritesFilter = !@this.enableFavouritesFilter; })
  );

  public static ICommand RescanCommand(this ObjectPickerViewModel @this) => NotifyingCommand.NewParam<object>(
    FuncConvert.FromFunc<object, bool>(_ => true),
    FuncConvert.FromAction<object>(_ => { using var cursor = BusyCursor.Start(FSharpOption<DispatcherPriority>.Some(DispatcherPriority.Background)); })
  );

  /// <summary>
  /// Sets IsExpanded on every node below rootNode, depth first; rootNode itself is left unchanged.
  /// </summary>
  public static void SetExpanded(this ObjectPickerViewModel @this, bool isExpanded)
  {
    void DoExpand(TreeNodeViewModel node)
    {
      node.IsExpanded = isExpanded;
      foreach (TreeNodeViewModel child in node.readOnlyChildren)
        DoExpand(child);
    }

    foreach (TreeNodeViewModel node in @this.rootNode.readOnlyChildren)
      DoExpand(node);
  }

  public static ICommand ExpandCommand(this ObjectPickerViewModel @this) => NotifyingCommand.NewParam<object>(
    FuncConvert.FromFunc<object, bool>(_ => true),
    FuncConvert.FromAction<object>(expandCmd =>
    {
      // Any parameter that is not an ExpansionCommand, or any other ExpansionCommand value, does
      // nothing.
      if (expandCmd is ExpansionCommand ec)
      {
        switch (ec)
        {
          case ExpansionCommand.ExpandAll:
            @this.SetExpanded(true);
            break;
          case ExpansionCommand.CollapseAll:
            @this.SetExpanded(false);
            break;
        }
      }
    })
  );

  public static FSharpFunc<Tuple<ModuleDefinitionViewModel, IEnumerable<ObjectReferenceViewModel>>, ModuleNodeObjectPickerViewModel> CreateModuleNode(IWorkspaceService workspaceService, Predicate<object> filter, bool groupByType) =>
    FuncConvert.FromFunc<Tuple<ModuleDefinitionViewModel, IEnumerable<ObjectReferenceViewModel>>, ModuleNodeObjectPickerViewModel>(tupledArg =>
    {
      ModuleDefinitionViewModel moduleDefVm = tupledArg.Item1;
      IEnumerable<ObjectReferenceViewModel> objectRefsVm = tupledArg.Item2;

      // With groupByType, each object type becomes one TypeNodeObjectPickerViewModel that shares
      // the same filter, with groups in order of first appearance; for example, two tables and a
      // page give two type nodes. Otherwise the references stay a flat list.
      IList children =
        groupByType
          ? new ObservableCollection<TypeNodeObjectPickerViewModel>(
              objectRefsVm
                .GroupBy(_ => _.qualifiableObjectRef.Object.Type)
                .Select(group => new TypeNodeObjectPickerViewModel(workspaceService, group.Key, new ObservableCollection<ObjectReferenceViewModel>(group), filter)))
          : new ObservableCollection<ObjectReferenceViewModel>(objectRefsVm);

      // The children list is never null here, so the module node always builds a filtered view.
      return new ModuleNodeObjectPickerViewModel(workspaceService, moduleDefVm, children, filter);
    });
}
