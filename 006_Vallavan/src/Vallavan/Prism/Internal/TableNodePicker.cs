/*
 * Small helpers over the table node picker view models: closing the picker with an OK result, and
 * reading a pickable node's graph node, selection and check state.
 */
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Internal {
  internal static class TableNodePicker {
    /// <summary>
    /// The command parameter is ignored.
    /// </summary>
    internal static Unit acceptAndClose(TableNodePickerViewModel vm, object parameter) {
      return vm.closeOk.Invoke(null);
    }

    internal static ObjectGraphNode nodeOf(PickableTableNodeViewModel node) {
      return node.ObjectGraphNode;
    }

    internal static bool isSelected(PickableTableNodeViewModel node) {
      return node.IsSelected;
    }

    internal static bool isChecked(PickableTableNodeViewModel node) {
      return node.IsChecked;
    }
  }
}
