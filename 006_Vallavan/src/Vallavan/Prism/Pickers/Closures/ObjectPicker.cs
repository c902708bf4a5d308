/*
 * Wraps small operations as F# function values (FSharpFunc subclasses) for the object picker:
 * mapping an index property to its path, a tree node to its ObjectType, and adapting the forest's
 * selectedNodeChanged event. CreateSelectedNodeChangedHandler turns a curried F# callback into an
 * EventHandler through SelectedNodeChangedInvoker, and the Add and Remove closures subscribe or
 * unsubscribe that delegate on a captured ObservableForest. Classes with no captured state share
 * one static Instance, while those holding a forest or view model are built per capture.
 */
using System;
using Microsoft.FSharp.Core;
using Vallavan.Index;
using Vallavan.Prism;
using Vallavan.Prism.Mvvm.ViewModels.Al.Object;
using Vallavan.Prism.ViewModel;
using Vallavan.Syntax;

namespace Vallavan.Prism.Pickers.Closures
{
  static class ObjectPicker
  {
    [Serializable]
    internal sealed class PropertyToPath : FSharpFunc<Vallavan.Prism.ViewModel.ObjectIndexProperty, string>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal PropertyToPath() {
      }

      /// <summary>
      /// Returns whatever ObjectIndexPathCache.DataTo gives for the property; this closure adds no
      /// logic of its own.
      /// </summary>
      public override string Invoke(Vallavan.Prism.ViewModel.ObjectIndexProperty property)
      {
        return ObjectIndexPathCache.DataTo(property);
      }

      /// <summary>
      /// Stateless, so one shared instance serves every caller instead of allocating a new closure
      /// per use.
      /// </summary>
      internal static readonly PropertyToPath Instance = new PropertyToPath();
    }

    [Serializable]
    internal sealed class NodeToObjectType : FSharpFunc<TreeNodeView<ObjectTypeViewModel>, ObjectType>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal NodeToObjectType() {
      }

      public override ObjectType Invoke(TreeNodeView<ObjectTypeViewModel> node)
      {
        // Reads through node.Data, so a node whose Data is null throws NullReferenceException
        // here.
        return node.Data.ObjectType;
      }

      internal static readonly NodeToObjectType Instance = new NodeToObjectType();
    }

    [Serializable]
    internal sealed class AddSelectedNodeChangedHandler : FSharpFunc<EventHandler<SelectedNodeChangedEventArgs>, Unit>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public ObservableForest eventTarget;

      [System.Diagnostics.DebuggerNonUserCode]
      internal AddSelectedNodeChangedHandler(ObservableForest eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(EventHandler<SelectedNodeChangedEventArgs> eventDelegate)
      {
        this.eventTarget.selectedNodeChanged.Publish.AddHandler(eventDelegate);
        // Returns null because F# represents the unit value as null in .NET; the same holds for
        // every Invoke below that returns Unit.
        return null;
      }
    }

    [Serializable]
    internal sealed class RemoveSelectedNodeChangedHandler : FSharpFunc<EventHandler<SelectedNodeChangedEventArgs>, Unit>
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public ObservableForest eventTarget;

      [System.Diagnostics.DebuggerNonUserCode]
      internal RemoveSelectedNodeChangedHandler(ObservableForest eventTarget)
      {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(EventHandler<SelectedNodeChangedEventArgs> eventDelegate)
      {
        // .NET removes a handler only when the delegate equals a subscribed one (same target and
        // method), so callers must pass the delegate given to AddSelectedNodeChangedHandler; a
        // fresh one from CreateSelectedNodeChangedHandler wraps a new SelectedNodeChangedInvoker
        // and would not match.
        this.eventTarget.selectedNodeChanged.Publish.RemoveHandler(eventDelegate);
        return null;
      }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class SelectedNodeChangedInvoker
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<SelectedNodeChangedEventArgs, Unit>> callback;

      public SelectedNodeChangedInvoker(FSharpFunc<object, FSharpFunc<SelectedNodeChangedEventArgs, Unit>> callback)
      {
        this.callback = callback;
      }

      internal void Invoke(object sender, SelectedNodeChangedEventArgs e)
      {
        // InvokeFast applies both curried arguments in one call when callback is an optimized
        // two-argument closure, otherwise it applies sender and then e one at a time; the Unit
        // result is discarded.
        FSharpFunc<object, SelectedNodeChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
      }
    }

    [Serializable]
    internal sealed class CreateSelectedNodeChangedHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<SelectedNodeChangedEventArgs, Unit>>, EventHandler<SelectedNodeChangedEventArgs>>
    {
      [System.Diagnostics.DebuggerNonUserCode]
      internal CreateSelectedNodeChangedHandler() {
      }

      public override EventHandler<SelectedNodeChangedEventArgs> Invoke(FSharpFunc<object, FSharpFunc<SelectedNodeChangedEventArgs, Unit>> callback)
      {
        // The invoker instance becomes the delegate's target, so the callback stays reachable for
        // as long as the handler is subscribed.
        return new EventHandler<SelectedNodeChangedEventArgs>(new SelectedNodeChangedInvoker(callback).Invoke);
      }

      internal static readonly CreateSelectedNodeChangedHandler Instance = new CreateSelectedNodeChangedHandler();
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class SelectedNodeChangedClosure
    {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Vallavan.Prism.ViewModel.ObjectPickerViewModel @this;

      internal void Invoke(SelectedNodeChangedEventArgs e)
      {
        // Only e.newValue is forwarded to the view model.
        @this.updateSelectedObject(e.newValue);
      }
    }

    [Serializable]
    internal sealed class ViewModelCallback : FSharpFunc<Unit, Unit>
    {
      public Vallavan.Prism.ViewModel.ObjectPickerViewModel viewModel;
      [System.Diagnostics.DebuggerNonUserCode]
      internal ViewModelCallback(Vallavan.Prism.ViewModel.ObjectPickerViewModel viewModel) {
        this.viewModel = viewModel;
      }

      /// <summary>The picker's cleanup: it stops following the object index's selection.</summary>
      public override Unit Invoke(Unit unitVar)
      {
        // The unit argument carries nothing; the only effect is MakeAppearAsView on the captured
        // view model.
        viewModel.MakeAppearAsView();
        return null;
      }
    }
  }
}
