/*
 * Adapts the selectedNodeChanged event of an ObservableForest to curried function values for an
 * object picker. The subscriber and unsubscriber closures add or remove a handler on that one
 * published event. The converter wraps a two-argument callback as a standard EventHandler, and the
 * handler passes the new selected value to the view model. The other helpers give the clipboard
 * text for an object index property and the object type held by a tree node.
 */
using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Vallavan.Prism;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.Mvvm.ViewModels.Al.ObjectIndex;
using Vallavan.Syntax;

namespace Vallavan.Prism.Modules;

static class ObjectPicker {
	internal static string printableObjectIndexPropertyForClipboard(ObjectIndexProperty property) {
		return ObjectIndexPathCache.DataTo(property);
	}
	internal static FSharpFunc<EventHandler<SelectedNodeChangedEventArgs>, Unit> selectedNodeChangedSubscriber(ObservableForest eventTarget) {
		return FuncConvert.FromFunc<EventHandler<SelectedNodeChangedEventArgs>, Unit>(delegate(EventHandler<SelectedNodeChangedEventArgs> eventDelegate) {
			eventTarget.selectedNodeChanged.Publish.AddHandler(eventDelegate);
			return null;
		});
	}
	internal static FSharpFunc<EventHandler<SelectedNodeChangedEventArgs>, Unit> selectedNodeChangedUnsubscriber(ObservableForest eventTarget) {
		return FuncConvert.FromFunc<EventHandler<SelectedNodeChangedEventArgs>, Unit>(delegate(EventHandler<SelectedNodeChangedEventArgs> eventDelegate) {
			// Removal matches by delegate, so this must receive the same EventHandler instance
			// that was passed to the subscriber.
			eventTarget.selectedNodeChanged.Publish.RemoveHandler(eventDelegate);
			return null;
		});
	}

	internal static EventHandler<SelectedNodeChangedEventArgs> selectedNodeChangedConverter(FSharpFunc<object, FSharpFunc<SelectedNodeChangedEventArgs, Unit>> callback) {
		return delegate(object delegateArg0, SelectedNodeChangedEventArgs delegateArg1) {
			// InvokeFast applies the curried callback to both the sender and the event arguments
			// in one call.
			FSharpFunc<object, SelectedNodeChangedEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
		};
	}
	internal static void handleSelectedNodeChanged(ObjectPickerViewModel @this, SelectedNodeChangedEventArgs e) {
		@this.updateSelectedObject(e.newValue);
	}
	internal static ObjectType contentTypeExtractor(TreeNodeView<ObjectTypeViewModel> node) {
		return node.Data.ObjectType;
	}
}
