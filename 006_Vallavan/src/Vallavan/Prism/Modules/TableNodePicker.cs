/*
 * Supplies the accessors a table node picker uses on its rows: a key string, the wrapped graph
 * node as both data and key, and the selected and checked flags. A double-click invokes the view
 * model's closeOk with null and ignores the parameter.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;

namespace Vallavan.Prism.Modules;

static class TableNodePicker {
	internal static string localKey(PickableTableNodeViewModel x) {
		// Ignores the node, so every row gets the same key, "Object.Id".
		return "Object" + "." + "Id";
	}
	internal static Unit handleDoubleClick(TableNodePickerViewModel viewModel, object parameter) {
		return viewModel.closeOk.Invoke(null);
	}
	internal static ObjectGraphNode getData(PickableTableNodeViewModel node) {
		return node.ObjectGraphNode;
	}
	internal static bool IsSelected(PickableTableNodeViewModel node) {
		return node.IsSelected;
	}
	internal static ObjectGraphNode getKey(PickableTableNodeViewModel node) {
		return node.ObjectGraphNode;
	}
	internal static bool IsChecked(PickableTableNodeViewModel node) {
		return node.IsChecked;
	}
}
