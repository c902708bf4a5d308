/*
 * Supplies F# function values for the table-node picker: a display path, an OK command body, and
 * predicate and projection pairs that pick out ObjectGraphNode values from
 * PickableTableNodeViewModel items. Stateless closures share a static Instance, while
 * CloseOkCommand captures the TableNodePickerViewModel it acts on.
 */
using System;
using Vallavan.Index;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Pickers.Closures
{
  static class TableNodePicker
  {
    [Serializable]
    internal sealed class DisplayMemberPath : Microsoft.FSharp.Core.FSharpFunc<PickableTableNodeViewModel, string>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal DisplayMemberPath() {
      }

      public override string Invoke(PickableTableNodeViewModel x)
      {
        // Ignores its argument and always yields the binding path "Object.Id", so every item
        // displays through the same member path.
        return "Object" + "." + "Id";
      }

      internal static readonly DisplayMemberPath Instance = new DisplayMemberPath();
    }

    [Serializable]
    internal sealed class CloseOkCommand : Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.Unit>
    {
      public Vallavan.Prism.ViewModel.TableNodePickerViewModel viewModel;
      [System.Diagnostics.DebuggerNonUserCode]
      internal CloseOkCommand(Vallavan.Prism.ViewModel.TableNodePickerViewModel viewModel) {
        this.viewModel = viewModel;
      }

      public override Microsoft.FSharp.Core.Unit Invoke(object parameter)
      {
        // The command parameter is discarded; closeOk is always invoked with null, so closing does
        // not depend on what the view passes.
        return viewModel.closeOk.Invoke(null);
      }
    }

    [Serializable]
    internal sealed class IsSelectedPredicate : Microsoft.FSharp.Core.FSharpFunc<PickableTableNodeViewModel, bool>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal IsSelectedPredicate() {
      }

      public override bool Invoke(PickableTableNodeViewModel node)
      {
        // Reads IsSelected at call time, so the result reflects the item's state when filtering
        // runs, not when the closure was created.
        return node.IsSelected;
      }

      internal static readonly IsSelectedPredicate Instance = new IsSelectedPredicate();
    }

    [Serializable]
    internal sealed class SelectedNodeSelector : Microsoft.FSharp.Core.FSharpFunc<PickableTableNodeViewModel, ObjectGraphNode>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal SelectedNodeSelector() {
      }

      public override ObjectGraphNode Invoke(PickableTableNodeViewModel node)
      {
        // Returns the item's ObjectGraphNode unchanged; together with IsSelectedPredicate it can
        // filter and then project the selected items.
        return node.ObjectGraphNode;
      }

      internal static readonly SelectedNodeSelector Instance = new SelectedNodeSelector();
    }

    [Serializable]
    internal sealed class IsCheckedPredicate : Microsoft.FSharp.Core.FSharpFunc<PickableTableNodeViewModel, bool>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal IsCheckedPredicate() {
      }

      public override bool Invoke(PickableTableNodeViewModel node)
      {
        // Tests IsChecked rather than IsSelected, letting checked items be gathered apart from the
        // selected ones.
        return node.IsChecked;
      }

      internal static readonly IsCheckedPredicate Instance = new IsCheckedPredicate();
    }

    [Serializable]
    internal sealed class CheckedNodeSelector : Microsoft.FSharp.Core.FSharpFunc<PickableTableNodeViewModel, ObjectGraphNode>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal CheckedNodeSelector() {
      }

      public override ObjectGraphNode Invoke(PickableTableNodeViewModel node)
      {
        // Same projection as SelectedNodeSelector, held in its own static Instance.
        return node.ObjectGraphNode;
      }

      internal static readonly CheckedNodeSelector Instance = new CheckedNodeSelector();
    }
  }
}
