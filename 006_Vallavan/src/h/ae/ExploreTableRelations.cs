/*
 * Holds the F# function objects and sequence state machines that drive a table-relations explorer
 * view model. They cover hover highlighting on an MSAGL graph viewer, the node context menu, graph
 * building, and finding relation edges not yet explored. They also hold the can-execute and
 * execute halves of its commands. Each class captures the view model, a symbol index, a control or
 * a viewer in public fields and forwards to it, so shared state lives on
 * ExploreTableRelationsViewModel: selection, the explored dependency graph and its builder,
 * expanded cards, hover attributes and navigation stacks. The sequence classes follow the
 * FSharp.Core GeneratedSequenceBase protocol: GenerateNext returns 0 when finished, 1 after
 * setting the current item, and 2 to continue with the sequence stored in next.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.Msagl.Drawing;
using Vallavan.Basis;
using Vallavan.Index;
using Vallavan.Index.Symbol;
using Vallavan.Prism;
using Vallavan.Prism.Msagl;
using Vallavan.Prism.ViewModel;
using Vallavan.Prism.ViewModel.GraphControl;
using Vallavan.Prism.ViewModel.GraphHost;
using Vallavan.Prism.ViewModel.Msagl;
using Vallavan.Prism.ViewModel.TableRelationsGraph;
using Vallavan.Semantics;
using Vallavan.Syntax;
using Vallavan.Workspace;
using Color = Vallavan.Prism.Skin.Graph.Table.Color;
using DpiScale = Vallavan.Prism.Mvvm.Helpers.DpiScale;
using GraphViewer = Microsoft.Msagl.WpfGraphControl.GraphViewer;
using PrismGraphControl = Vallavan.Prism.Mvvm.PrismGraphControl;

namespace h.ae
{
  internal static class ExploreTableRelations
  {
    /// <summary>
    /// Fills two static kind arrays on the view model: jqg gets only TableRelation, and jqh gets
    /// the four record kinds. Each array is assigned before its Volatile.Write to initStage. The
    /// release semantics of Volatile.Write keep the array store ahead of the stage store, so a
    /// reader using Volatile.Read that sees 54 also sees jqg, and one that sees 55 also sees jqh.
    /// </summary>
    static ExploreTableRelations()
    {
      ExploreTableRelationsViewModel.jqg = new ObjectDependencyKind[1]
      {
        ObjectDependencyKind.TableRelation
      };
      Volatile.Write<int>(ref ExploreTableRelationsViewModel.initStage, 54);
      ExploreTableRelationsViewModel.jqh = new ObjectDependencyKind[4]
      {
        ObjectDependencyKind.RecordVariable,
        ObjectDependencyKind.RecordGet,
        ObjectDependencyKind.RecordFind,
        ObjectDependencyKind.RecordCalcFields
      };
      Volatile.Write<int>(ref ExploreTableRelationsViewModel.initStage, 55);
    }

    /// <summary>
    /// Adapts symbols.Formattable to one tupled argument, so it can be passed where an F# function
    /// over a (node, optional bool) pair is expected. The option is passed through unchanged, None
    /// included.
    /// </summary>
    [Serializable]
    internal sealed class FormattableOfNode : FSharpFunc<Tuple<ObjectGraphNode, FSharpOption<bool>>, IFormattableObjectReference>
    {
      public WorkspaceSymbolIndex symbols;

      [DebuggerNonUserCode]
      internal FormattableOfNode(WorkspaceSymbolIndex symbols) => this.symbols = symbols;

      public override IFormattableObjectReference Invoke(Tuple<ObjectGraphNode, FSharpOption<bool>> args)
      {
        ObjectGraphNode node = args.Item1;
        FSharpOption<bool> option = args.Item2;
        return this.symbols.Formattable(node, option);
      }
    }

    /// <summary>
    /// Predicate that is true for exactly two layout kinds, Layered and Mds, and false for every
    /// other MsaglLayoutKind. Layered is tested first, so Mds is only compared when the first test
    /// fails. The object has no state, so one shared Instance is enough.
    /// </summary>
    [Serializable]
    internal sealed class IsLayeredOrMds : FSharpFunc<MsaglLayoutKind, bool>
    {
      [DebuggerNonUserCode]
      internal IsLayeredOrMds()
      {
      }

      public override bool Invoke(MsaglLayoutKind x)
      {
        MsaglLayoutKind layered = MsaglLayoutKind.Layered;
        // GenericEqualityComparer compares the union values structurally, not by reference.
        if (x.Equals(layered, LanguagePrimitives.GenericEqualityComparer))
          return true;
        MsaglLayoutKind mds = MsaglLayoutKind.Mds;
        return x.Equals(mds, LanguagePrimitives.GenericEqualityComparer);
      }

      internal static readonly IsLayeredOrMds Instance = new IsLayeredOrMds();
    }

    /// <summary>
    /// Ignores its argument and returns the binding path "Object.Id" for every view model, null
    /// included, because nameof(Object) is just the text Object.
    /// </summary>
    [Serializable]
    internal sealed class ObjectIdPath : FSharpFunc<GraphObjectReferenceViewModel, string>
    {
      [DebuggerNonUserCode]
      internal ObjectIdPath()
      {
      }

      public override string Invoke(GraphObjectReferenceViewModel x) => string.Concat(nameof (Object), ".", "Id");

      internal static readonly ObjectIdPath Instance = new ObjectIdPath();
    }

    /// <summary>
    /// Gives the same "Object.Id" result as ObjectIdPath but is a separate instance, so editing one
    /// path leaves the other unchanged.
    /// </summary>
    [Serializable]
    internal sealed class ObjectIdPathAlt : FSharpFunc<GraphObjectReferenceViewModel, string>
    {
      [DebuggerNonUserCode]
      internal ObjectIdPathAlt()
      {
      }

      public override string Invoke(GraphObjectReferenceViewModel x) => string.Concat(nameof (Object), ".", "Id");

      internal static readonly ObjectIdPathAlt Instance = new ObjectIdPathAlt();
    }

    /// <summary>
    /// Attaches a handler to the control's MouseUp and returns null, the runtime value of F# unit.
    /// To detach, pass the same delegate instance to RemoveControlMouseUp, because event removal
    /// matches delegates by equality.
    /// </summary>
    [Serializable]
    internal sealed class AddControlMouseUp : FSharpFunc<MouseButtonEventHandler, Unit>
    {
      public PrismGraphControl control;

      [DebuggerNonUserCode]
      internal AddControlMouseUp(PrismGraphControl control) => this.control = control;

      public override Unit Invoke(MouseButtonEventHandler eventDelegate)
      {
        this.control.MouseUp += eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Counterpart of AddControlMouseUp. Removing a delegate that was never added leaves the event
    /// unchanged.
    /// </summary>
    [Serializable]
    internal sealed class RemoveControlMouseUp : FSharpFunc<MouseButtonEventHandler, Unit>
    {
      public PrismGraphControl control;

      [DebuggerNonUserCode]
      internal RemoveControlMouseUp(PrismGraphControl control) => this.control = control;

      public override Unit Invoke(MouseButtonEventHandler eventDelegate)
      {
        this.control.MouseUp -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Bridges a curried F# callback (sender, then args) to the two-argument .NET handler shape.
    /// InvokeFast applies both arguments in one call rather than invoking the partial application
    /// step by step.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class MouseButtonCallbackInvoker
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback;

      public MouseButtonCallbackInvoker(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback) => this.callback = callback;

      internal void Invoke(object sender, MouseButtonEventArgs e) => FSharpFunc<object, MouseButtonEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
    }

    /// <summary>
    /// Each call builds a new invoker and a new delegate. Two calls with the same callback
    /// therefore give delegates with different targets, which do not compare equal. Keep the
    /// delegate that was subscribed if it must later be removed.
    /// </summary>
    [Serializable]
    internal sealed class CreateMouseButtonHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>>, MouseButtonEventHandler>
    {
      [DebuggerNonUserCode]
      internal CreateMouseButtonHandler()
      {
      }

      public override MouseButtonEventHandler Invoke(FSharpFunc<object, FSharpFunc<MouseButtonEventArgs, Unit>> callback) => new MouseButtonEventHandler(new MouseButtonCallbackInvoker(callback).Invoke);

      internal static readonly CreateMouseButtonHandler Instance = new CreateMouseButtonHandler();
    }

    /// <summary>
    /// Mouse-up reaction that ignores the event args and asks the view model to synchronise its
    /// selections, passing ObjectContext.List.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class SynchronizeSelectionsOnMouseUp
    {
      public ExploreTableRelationsViewModel @this;

      internal void Invoke(MouseButtonEventArgs args) => this.@this.SynchronizeSelections(ObjectContext.List);
    }

    /// <summary>
    /// Attaches to GraphViewer.ObjectUnderMouseCursorChanged. It pairs with
    /// RemoveObjectUnderCursorChanged, and the same delegate instance must go to both.
    /// </summary>
    [Serializable]
    internal sealed class AddObjectUnderCursorChanged : FSharpFunc<EventHandler<ObjectUnderMouseCursorChangedEventArgs>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public GraphViewer eventTarget;

      [DebuggerNonUserCode]
      internal AddObjectUnderCursorChanged(GraphViewer eventTarget) => this.eventTarget = eventTarget;

      public override Unit Invoke(EventHandler<ObjectUnderMouseCursorChangedEventArgs> eventDelegate)
      {
        this.eventTarget.ObjectUnderMouseCursorChanged += eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Counterpart of AddObjectUnderCursorChanged. It only detaches a delegate equal to one
    /// previously attached.
    /// </summary>
    [Serializable]
    internal sealed class RemoveObjectUnderCursorChanged : FSharpFunc<EventHandler<ObjectUnderMouseCursorChangedEventArgs>, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public GraphViewer eventTarget;

      [DebuggerNonUserCode]
      internal RemoveObjectUnderCursorChanged(GraphViewer eventTarget) => this.eventTarget = eventTarget;

      public override Unit Invoke(EventHandler<ObjectUnderMouseCursorChangedEventArgs> eventDelegate)
      {
        this.eventTarget.ObjectUnderMouseCursorChanged -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Same curried-to-delegate bridge as MouseButtonCallbackInvoker, for the cursor-changed event
    /// args.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class ObjectUnderCursorCallbackInvoker
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<ObjectUnderMouseCursorChangedEventArgs, Unit>> callback;

      public ObjectUnderCursorCallbackInvoker(FSharpFunc<object, FSharpFunc<ObjectUnderMouseCursorChangedEventArgs, Unit>> callback) => this.callback = callback;

      internal void Invoke(object sender, ObjectUnderMouseCursorChangedEventArgs e) => FSharpFunc<object, ObjectUnderMouseCursorChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
    }

    /// <summary>
    /// Wraps a curried callback as an EventHandler&lt;ObjectUnderMouseCursorChangedEventArgs&gt;.
    /// Every call gives a distinct delegate, as with CreateMouseButtonHandler.
    /// </summary>
    [Serializable]
    internal sealed class CreateObjectUnderCursorHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<ObjectUnderMouseCursorChangedEventArgs, Unit>>, EventHandler<ObjectUnderMouseCursorChangedEventArgs>>
    {
      [DebuggerNonUserCode]
      internal CreateObjectUnderCursorHandler()
      {
      }

      public override EventHandler<ObjectUnderMouseCursorChangedEventArgs> Invoke(FSharpFunc<object, FSharpFunc<ObjectUnderMouseCursorChangedEventArgs, Unit>> callback) => new EventHandler<ObjectUnderMouseCursorChangedEventArgs>(new ObjectUnderCursorCallbackInvoker(callback).Invoke);

      internal static readonly CreateObjectUnderCursorHandler Instance = new CreateObjectUnderCursorHandler();
    }

    /// <summary>
    /// Hover handler: it undoes the styling on the object the cursor left, then applies hover
    /// styling to the object now under the cursor. It keeps selectedObject and selectedObjectAttr
    /// on the view model as the record of what must be restored next time.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class ObjectUnderCursorChangedHandler
    {
      public ExploreTableRelationsViewModel @this;

      internal void Invoke(ObjectUnderMouseCursorChangedEventArgs e)
      {
        try
        {
          // The viewer is fetched before any state changes. If this throws, the catch below logs
          // it and the hover state is left as it was.
          GraphViewer viewer = this.@this.GetViewer();
          // selectedObject is first pointed at the old object's drawing object so that
          // RestoreSelectedObjAttr can undo its hover look. A null e, OldObject or DrawingObject
          // means there is nothing to restore.
          this.@this.selectedObject = e != null && e.OldObject != null && e.OldObject.DrawingObject != null ? e.OldObject.DrawingObject : null;
          if (this.@this.selectedObject != null)
          {
            this.@this.RestoreSelectedObjAttr();
            // Cleared after restoring so the same object is not restored twice by a later event.
            this.@this.selectedObject = null;
          }
          // Moving onto empty space stops here, leaving no hovered object and selectedObject null.
          if (viewer.ObjectUnderMouseCursor == null)
            return;
          // castAs yields null when the object under the cursor is not a DrawingObject. No switch
          // case then matches, and selectedObject stays null.
          this.@this.selectedObject = TypeOperations.castAs<DrawingObject>(viewer.ObjectUnderMouseCursor);
          switch (this.@this.selectedObject)
          {
            case Node node:
              // Starts node hover with the skin's UnderCursorNodeStrokeColor, width 1.5 and the
              // false flag. The returned attribute is kept so the next event can restore it.
              this.@this.selectedObjectAttr = MsaglGraphControlOps.beginNodeHover(node, SkinColors.lookupMsaglColor(Color.UnderCursorNodeStrokeColor.ResourceKey), 1.5, false);
              // A null attribute means hover styling was not applied. selectedObject is then
              // cleared so no restore is attempted and no redraw is requested.
              if (this.@this.selectedObjectAttr != null)
              {
                // Only the newly hovered object is invalidated. The old object is handled by
                // RestoreSelectedObjAttr above.
                viewer.Invalidate(e.NewObject);
                break;
              }
              this.@this.selectedObject = null;
              break;
            case Edge edge:
              // Edge hover has no null check on its result, so the edge is always invalidated
              // after beginEdgeHover returns.
              this.@this.selectedObjectAttr = MsaglGraphControlOps.beginEdgeHover(edge, SkinColors.lookupMsaglColor(Color.UnderCursorEdgeStrokeColor.ResourceKey));
              viewer.Invalidate(e.NewObject);
              break;
          }
        }
        catch (Exception ex)
        {
          // Exceptions are logged under the handler's name and not rethrown, so a failure here
          // does not propagate out of the viewer's event.
          LoggerErrorExtensions.LogError(this.@this.logger, ex, "GViewerObjectUnderMouseCursorChanged", Array.Empty<object>());
        }
      }
    }

    /// <summary>
    /// Attaches to the control's RightMouseUp, a plain EventHandler. It pairs with
    /// RemoveRightMouseUp.
    /// </summary>
    [Serializable]
    internal sealed class AddRightMouseUp : FSharpFunc<EventHandler, Unit>
    {
      public PrismGraphControl control;

      [DebuggerNonUserCode]
      internal AddRightMouseUp(PrismGraphControl control) => this.control = control;

      public override Unit Invoke(EventHandler eventDelegate)
      {
        this.control.RightMouseUp += eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Counterpart of AddRightMouseUp. The delegate must be the instance that was added.
    /// </summary>
    [Serializable]
    internal sealed class RemoveRightMouseUp : FSharpFunc<EventHandler, Unit>
    {
      public PrismGraphControl control;

      [DebuggerNonUserCode]
      internal RemoveRightMouseUp(PrismGraphControl control) => this.control = control;

      public override Unit Invoke(EventHandler eventDelegate)
      {
        this.control.RightMouseUp -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Curried-to-delegate bridge for plain EventArgs handlers such as RightMouseUp.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class EventCallbackInvoker
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

      public EventCallbackInvoker(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) => this.callback = callback;

      internal void Invoke(object sender, EventArgs e) => FSharpFunc<object, EventArgs>.InvokeFast<Unit>(this.callback, sender, e);
    }

    /// <summary>
    /// Builds a fresh EventHandler around a new invoker on each call, so its result is the only
    /// delegate that will later detach.
    /// </summary>
    [Serializable]
    internal sealed class CreateEventHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
    {
      [DebuggerNonUserCode]
      internal CreateEventHandler()
      {
      }

      public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) => new EventHandler(new EventCallbackInvoker(callback).Invoke);

      internal static readonly CreateEventHandler Instance = new CreateEventHandler();
    }

    /// <summary>
    /// Context-menu opener. It does nothing unless the graph viewer reports an object under the
    /// mouse, so a right click on empty space shows no menu.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class OpenContextMenu
    {
      public ExploreTableRelationsViewModel @this;
      public PrismGraphControl control;

      internal void Invoke(EventArgs e)
      {
        if (this.control.GraphViewer.ObjectUnderMouseCursor == null)
          return;
        // The cursor state is refreshed and BeforeOpenContextMenu runs before the menu items are
        // built. The TryEnabled calls below therefore read the view model after both updates.
        this.@this.UpdateObjectUnderCursor();
        this.@this.BeforeOpenContextMenu();
        // Builds nine candidate items in a fixed order: Debug, three explore-in and explore-out
        // pairs with filtered variants, exclude, Show Details… and Navigate to Object. The F# list
        // is built eagerly, so every TryEnabled call runs here. Choose with IdentityOption then
        // drops each None and keeps the remaining items in that order before handing them to onj.
        MsaglExtensions.onj(this.control.GraphViewer, SeqModule.Choose<FSharpOption<GraphNodeMenuItem>, GraphNodeMenuItem>(IdentityOption.Instance, FSharpList<FSharpOption<GraphNodeMenuItem>>.Cons(GraphNodeMenuItem.TryEnabled("Debug", this.@this.DebugCommand), FSharpList<FSharpOption<GraphNodeMenuItem>>.Cons(GraphNodeMenuItem.TryEnabled(this.@this.ExploreInObjectsText, this.@this.ExploreInObjectsCommand), FSharpList<FSharpOption<GraphNodeMenuItem>>.Cons(GraphNodeMenuItem.TryEnabled(this.@this.ExploreInObjectsTextFiltered, this.@this.ExploreInObjectsFilterCommand), FSharpList<FSharpOption<GraphNodeMenuItem>>.Cons(GraphNodeMenuItem.TryEnabled(this.@this.ExploreOutObjectsText, this.@this.ExploreOutObjectsCommand), FSharpList<FSharpOption<GraphNodeMenuItem>>.Cons(GraphNodeMenuItem.TryEnabled(this.@this.ExploreOutObjectsTextFiltered, this.@this.ExploreOutObjectsFilterCommand), FSharpList<FSharpOption<GraphNodeMenuItem>>.Cons(GraphNodeMenuItem.TryEnabled(this.@this.ExploreInOutObjectsText, this.@this.ExploreInOutObjectsCommand), FSharpList<FSharpOption<GraphNodeMenuItem>>.Cons(GraphNodeMenuItem.TryEnabled(this.@this.ExcludeObjectsText, this.@this.ExcludeObjectsCommand), FSharpList<FSharpOption<GraphNodeMenuItem>>.Cons(GraphNodeMenuItem.TryEnabled("Show Details…", this.@this.ShowTableRelationsDetailsCommand), FSharpList<FSharpOption<GraphNodeMenuItem>>.Cons(GraphNodeMenuItem.TryEnabled("Navigate to Object", this.@this.NavigateCommand), FSharpList<FSharpOption<GraphNodeMenuItem>>.Empty)))))))))));
      }
    }

    /// <summary>
    /// Identity on options, used with Choose so that Some items are unwrapped and None items are
    /// skipped.
    /// </summary>
    [Serializable]
    internal sealed class IdentityOption : FSharpFunc<FSharpOption<GraphNodeMenuItem>, FSharpOption<GraphNodeMenuItem>>
    {
      [DebuggerNonUserCode]
      internal IdentityOption()
      {
      }

      public override FSharpOption<GraphNodeMenuItem> Invoke(FSharpOption<GraphNodeMenuItem> x) => x;

      internal static readonly IdentityOption Instance = new IdentityOption();
    }

    /// <summary>
    /// True for a pair whose bool value is false, and false for one whose value is true.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal static class IsUnset
    {
      internal static bool Invoke(KeyValuePair<ObjectGraphNode, bool> x) => !x.Value;
    }

    /// <summary>
    /// Graph factory that rebuilds an MSAGL Graph from view-model state on each call. It sets the
    /// layout first, then adds highlighted nodes, then refreshes the explored-graph snapshot, then
    /// populates, then formats.
    /// </summary>
    [Serializable]
    internal sealed class BuildGraph : FSharpFunc<Unit, Graph>
    {
      public ExploreTableRelationsViewModel @this;

      public override Graph Invoke(Unit unit)
      {
        Graph graph = new Graph();
        // The layer direction comes from layoutConfig.jim.Value. applyToGraph is then called with
        // the whole config, so anything it sets on graph.Attr is applied after this direction.
        graph.Attr.LayerDirection = MsaglGraphLayoutConfigModule.toLayerDirection(this.@this.layoutConfig.jim.Value);
        MsaglGraphLayoutConfigModule.applyToGraph(this.@this.layoutConfig, graph);
        // Only highlighted objects that pass IsIncludedObject become initial nodes. Excluded ones
        // are skipped, not removed later.
        foreach (ObjectGraphNode current in this.@this.highlightedObjects)
        {
          if (this.@this.IsIncludedObject(current))
            graph.AddNode(this.@this.CreateNode(current));
        }
        // The immutable snapshot is refreshed from the builder before PopulateGraph. Code that
        // reads exploredDependencyGraph from here on sees the builder's current contents, not a
        // stale copy.
        this.@this.exploredDependencyGraph = this.@this.exploredDependencyGraphBuilder.ToImmutable();
        this.@this.PopulateGraph(graph);
        // Formatting runs after population so it reaches every node added by either step. It is
        // skipped entirely when nodeFormattingEnabled is false.
        if (this.@this.nodeFormattingEnabled)
          GraphStyler.formatEachNodes(graph, new FormatNodeClosure(this.@this));
        return graph;
      }
    }

    /// <summary>
    /// Per-node callback for GraphStyler.formatEachNodes that forwards each Node to the view
    /// model's FormatNode.
    /// </summary>
    [Serializable]
    internal sealed class FormatNodeClosure : FSharpFunc<Node, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(Node node)
      {
        this.@this.FormatNode(node);
        return null;
      }
    }

    /// <summary>
    /// Two-argument callback that ignores the viewer and registers node cards for the given graph
    /// only.
    /// </summary>
    [Serializable]
    internal sealed class RegisterNodeCardsClosure : OptimizedClosures.FSharpFunc<GraphViewer, Graph, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(GraphViewer viewer, Graph graph)
      {
        this.@this.RegisterNodeCards(graph);
        return null;
      }
    }

    /// <summary>
    /// Error callback for a failed graph swap. It only logs, and the message notes that work
    /// continues afterwards.
    /// </summary>
    [Serializable]
    internal sealed class LogGraphSwapFailure : FSharpFunc<Exception, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(Exception ex)
      {
        LoggerErrorExtensions.LogError(this.@this.logger, ex, "ExploreTableRelations: graph swap failed (continuing).", Array.Empty<object>());
        return null;
      }
    }

    /// <summary>
    /// Tests whether a relation of kind k touches the node in either direction. Incoming usages are
    /// looked up from node, and outgoing usings from the separate origin symbol.
    /// </summary>
    [Serializable]
    internal sealed class HasRelationOfKind : FSharpFunc<ObjectDependencyKind, bool>
    {
      public WorkspaceSymbolIndex symbols;
      public int origin;
      public ObjectGraphNode node;

      [DebuggerNonUserCode]
      internal HasRelationOfKind(WorkspaceSymbolIndex symbols, int origin, ObjectGraphNode node)
      {
        this.symbols = symbols;
        this.origin = origin;
        this.node = node;
      }

      public override bool Invoke(ObjectDependencyKind k)
      {
        FSharpOption<ObjectDependencyKind> kind = FSharpOption<ObjectDependencyKind>.Some(k);
        // The incoming test runs first and the outgoing one only if it finds nothing.
        // SeqModule.IsEmpty stops at the first element, so neither usage sequence is read in full.
        return !SeqModule.IsEmpty<int>(this.symbols.ObjectGraph.UsagesAsSymbols(this.node, kind)) || !SeqModule.IsEmpty<ObjectGraphNode>(this.symbols.ObjectGraph.UsingsAsNodes(this.origin, kind));
      }
    }

    /// <summary>
    /// Lazy sequence of the relation kinds in effect. It yields every element of CoreRelationKinds,
    /// then continues with ReadingRelationKinds only when includeReadingObjects is true at that
    /// moment. pc 0 means not started, 1 means enumerator created, 2 means an item was yielded, 3
    /// means the tail was handed over, and 4 means finished.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class ActiveRelationKindsSequence : GeneratedSequenceBase<ObjectDependencyKind>
    {
      public ExploreTableRelationsViewModel @this;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerator<ObjectDependencyKind> @enum;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int pc;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ObjectDependencyKind current;

      public override int GenerateNext(ref IEnumerable<ObjectDependencyKind> next)
      {
        // After the tail sequence has been handed over (pc 3), the base class has consumed it, so
        // this instance is simply finished.
        if (this.pc == 3)
          this.pc = 4;
        if (this.pc == 4)
        {
          this.current = default;
          return 0;
        }
        if (this.pc != 1)
        {
          if (this.pc != 2)
          {
            // The core enumerator is created on the first call only. Later calls at pc 2 reuse it.
            this.@enum = ((IEnumerable<ObjectDependencyKind>) ExploreTableRelationsViewModel.CoreRelationKinds).GetEnumerator();
            this.pc = 1;
          }
          if (this.@enum.MoveNext())
          {
            ObjectDependencyKind kind = this.@enum.Current;
            this.pc = 2;
            this.current = kind;
            return 1;
          }
        }
        // The core kinds are exhausted: their enumerator is disposed before deciding whether a
        // tail follows.
        this.pc = 4;
        LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
        this.@enum = null;
        // includeReadingObjects is read only now, after the last core kind. A change made while
        // the core kinds are being enumerated still affects whether the reading kinds follow.
        if (this.@this.includeReadingObjects)
        {
          this.pc = 3;
          // Returning 2 with next set makes the base class continue with ReadingRelationKinds in
          // place of further GenerateNext calls.
          next = ExploreTableRelationsViewModel.ReadingRelationKinds;
          return 2;
        }
        this.pc = 4;
        this.current = default;
        return 0;
      }

      /// <summary>
      /// Disposes the core enumerator if enumeration stopped mid-way, then marks the sequence
      /// finished. The loop repeats until pc reaches 4, and the last exception caught is rethrown
      /// after cleanup.
      /// </summary>
      public override void Close()
      {
        Exception exception = null;
        while (this.pc != 4)
        {
          try
          {
            if (this.pc == 1 || this.pc == 2)
            {
              this.pc = 4;
              LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
            }
            this.pc = 4;
            this.current = default;
          }
          catch (Exception ex)
          {
            exception = ex;
          }
        }
        if (exception != null)
          throw exception;
      }

      /// <summary>
      /// Cleanup is needed only while the core enumerator is live (pc 1 or 2).
      /// </summary>
      public override bool CheckClose => this.pc == 1 || this.pc == 2;

      [DebuggerNonUserCode]
      public override ObjectDependencyKind LastGenerated => this.current;

      /// <summary>
      /// Each enumeration starts from pc 0 with no enumerator, so iterating twice re-reads
      /// CoreRelationKinds and includeReadingObjects.
      /// </summary>
      [DebuggerNonUserCode]
      public override IEnumerator<ObjectDependencyKind> GetFreshEnumerator() => new ActiveRelationKindsSequence(this.@this, null, 0, default);
    }

    /// <summary>
    /// Lazy sequence of (source, target, kind) edges touching node that the explored dependency
    /// graph does not yet contain. It visits every active relation kind in turn, yielding incoming
    /// edges first when In is requested and then outgoing edges when Out is requested.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class UnexploredEdgesSequence : GeneratedSequenceBase<Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>>
    {
      public ExploreTableRelationsViewModel _;
      public ObjectGraphNode node;
      public Criteria<DirectionChoice> direction;
      public WorkspaceSymbolIndex symbols;
      public ObjectDependencyKind kind;
      public int nodeSym;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerator<ObjectDependencyKind> @enum;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerator<int> enum0;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerator<ObjectGraphNode> enum1;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int pc;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind> current;

      public UnexploredEdgesSequence(
        ExploreTableRelationsViewModel _,
        ObjectGraphNode node,
        Criteria<DirectionChoice> direction,
        WorkspaceSymbolIndex symbols,
        ObjectDependencyKind kind,
        int nodeSym,
        IEnumerator<ObjectDependencyKind> @enum,
        IEnumerator<int> enum0,
        IEnumerator<ObjectGraphNode> enum1,
        int pc,
        Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind> current)
      {
        this._ = _;
        this.node = node;
        this.direction = direction;
        this.symbols = symbols;
        this.kind = kind;
        this.nodeSym = nodeSym;
        this.@enum = @enum;
        this.enum0 = enum0;
        this.enum1 = enum1;
        this.pc = pc;
        this.current = current;
      }

      public override int GenerateNext(ref IEnumerable<Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>> next)
      {
        // Local step codes for the loop below. They are separate from pc, which records where a
        // resumed call must continue.
        const int NextKind = 0;
        const int NextIncoming = 1;
        const int EndIncoming = 2;
        const int StartOutgoing = 3;
        const int NextOutgoing = 4;
        const int EndOutgoing = 5;
        const int EndKinds = 6;
        int step;
        // pc 3 and pc 5 are the resume points after yielding an incoming or an outgoing edge, and
        // pc 6 means finished. Any other stored pc makes the next call close its current
        // enumerator and move on.
        switch (this.pc)
        {
          case 1:
            step = EndKinds;
            break;
          case 2:
            step = EndIncoming;
            break;
          case 3:
            step = NextIncoming;
            break;
          case 4:
            step = EndOutgoing;
            break;
          case 5:
            step = NextOutgoing;
            break;
          case 6:
            this.current = null;
            return 0;
          default:
            // First call: the symbol index and the enumerator over the active relation kinds are
            // captured once and used for the whole enumeration.
            this.symbols = this._.context.Symbols;
            this.@enum = LanguagePrimitives.IntrinsicFunctions.CheckThis(this._.@this.contents).ActiveRelationKinds.GetEnumerator();
            this.pc = 1;
            step = NextKind;
            break;
        }
        while (true)
        {
          switch (step)
          {
            case NextKind:
              if (!this.@enum.MoveNext())
              {
                step = EndKinds;
                break;
              }
              this.kind = this.@enum.Current;
              // Incoming edges come from the symbols that use node through this kind. When In is
              // not requested, the step jumps straight to the outgoing check.
              if (this.direction.Has(DirectionChoice.In))
              {
                this.enum0 = this.symbols.ObjectGraph.UsagesAsSymbols(this.node, FSharpOption<ObjectDependencyKind>.Some(this.kind)).GetEnumerator();
                this.pc = 2;
                step = NextIncoming;
              }
              else
                step = StartOutgoing;
              break;
            case NextIncoming:
              if (this.enum0.MoveNext())
              {
                int usage = this.enum0.Current;
                // An incoming edge is yielded only if the explored graph lacks (usage, kind,
                // node). For example, usage 3 of kind TableRelation on an unexplored node T yields
                // (Symbolic 3, T, TableRelation), and an already explored pair is skipped without
                // a yield.
                if (!this._.exploredDependencyGraph.Contains(usage, this.kind, this.node))
                {
                  this.pc = 3;
                  this.current = new Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>(ObjectGraphNode.NewSymbolic(usage), this.node, this.kind);
                  return 1;
                }
              }
              else
                step = EndIncoming;
              break;
            case EndIncoming:
              this.pc = 1;
              LanguagePrimitives.IntrinsicFunctions.Dispose(this.enum0);
              this.enum0 = null;
              step = StartOutgoing;
              break;
            // Outgoing edges need a symbol for node. A node without one, or a request without Out,
            // moves straight to the next kind and yields only incoming edges.
            case StartOutgoing:
              if (this.direction.Has(DirectionChoice.Out))
              {
                FSharpValueOption<int> symbol = this.node.Symbol;
                if (!symbol.IsNone)
                {
                  this.nodeSym = symbol.Item;
                  this.enum1 = this.symbols.ObjectGraph.UsingsAsNodes(this.nodeSym, FSharpOption<ObjectDependencyKind>.Some(this.kind)).GetEnumerator();
                  this.pc = 4;
                  step = NextOutgoing;
                  break;
                }
              }
              this.kind = default;
              step = NextKind;
              break;
            case NextOutgoing:
              if (this.enum1.MoveNext())
              {
                ObjectGraphNode used = this.enum1.Current;
                // The outgoing membership check uses the node's symbol as the source. It mirrors
                // the incoming test with the endpoints swapped.
                if (!this._.exploredDependencyGraph.Contains(this.nodeSym, this.kind, used))
                {
                  this.pc = 5;
                  this.current = new Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>(this.node, used, this.kind);
                  return 1;
                }
              }
              else
                step = EndOutgoing;
              break;
            // The per-kind outgoing enumerator is disposed and the per-kind fields are reset
            // before the next kind is fetched.
            case EndOutgoing:
              this.pc = 1;
              LanguagePrimitives.IntrinsicFunctions.Dispose(this.enum1);
              this.enum1 = null;
              this.nodeSym = default;
              this.kind = default;
              step = NextKind;
              break;
            // All kinds are done: the kinds enumerator is disposed and the captured symbols are
            // released.
            default:
              this.pc = 6;
              LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
              this.@enum = null;
              this.symbols = null;
              this.pc = 6;
              this.current = null;
              return 0;
          }
        }
      }

      /// <summary>
      /// Early-stop cleanup. pc 2 or 3 means the incoming enumerator is open, and any other pc
      /// except 0 and 1 means the outgoing one is. After disposing the open one, the kinds
      /// enumerator is disposed too. The last exception caught is rethrown after the loop ends.
      /// </summary>
      public override void Close()
      {
        Exception exception = null;
        while (this.pc != 6)
        {
          try
          {
            if (this.pc != 0)
            {
              if (this.pc == 2 || this.pc == 3)
              {
                this.pc = 1;
                LanguagePrimitives.IntrinsicFunctions.Dispose(this.enum0);
              }
              else if (this.pc != 1)
              {
                this.pc = 1;
                LanguagePrimitives.IntrinsicFunctions.Dispose(this.enum1);
              }
              this.pc = 6;
              LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
            }
            this.pc = 6;
            this.current = null;
          }
          catch (Exception ex)
          {
            exception = ex;
          }
        }
        if (exception != null)
          throw exception;
      }

      /// <summary>
      /// Cleanup is needed once enumeration has started and until it has finished.
      /// </summary>
      public override bool CheckClose => this.pc != 0 && this.pc != 6;

      [DebuggerNonUserCode]
      public override Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind> LastGenerated => this.current;

      /// <summary>
      /// A fresh enumeration keeps node and direction but resets every other field, so the symbols
      /// and active kinds are read again.
      /// </summary>
      [DebuggerNonUserCode]
      public override IEnumerator<Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>> GetFreshEnumerator() => new UnexploredEdgesSequence(this._, this.node, this.direction, null, default, default, null, null, null, 0, null);
    }

    /// <summary>
    /// Parameterless callback that runs UpdateGraph with UpdateChoice.Update.
    /// </summary>
    [Serializable]
    internal sealed class UpdateGraphClosure : FSharpFunc<Unit, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(Unit unit)
      {
        this.@this.UpdateGraph(UpdateChoice.Update);
        return null;
      }
    }

    /// <summary>
    /// Closes the selector dialog with a positive result. DialogResult is set before Close so that
    /// the code awaiting ShowDialog reads true.
    /// </summary>
    [Serializable]
    internal sealed class CloseSelectorWindow : FSharpFunc<Unit, Unit>
    {
      public Window selectorWindow;

      [DebuggerNonUserCode]
      internal CloseSelectorWindow(Window selectorWindow) => this.selectorWindow = selectorWindow;

      public override Unit Invoke(Unit unit)
      {
        this.selectorWindow.DialogResult = new bool?(true);
        this.selectorWindow.Close();
        return null;
      }
    }

    /// <summary>
    /// Picks the far endpoint of an edge relative to the direction. Out returns the target and any
    /// other direction returns the source. For example, (A, B, k) gives B for Out and A for In.
    /// </summary>
    [Serializable]
    internal sealed class SelectEndpoint : FSharpFunc<Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>, ObjectGraphNode>
    {
      public DirectionChoice direction;

      [DebuggerNonUserCode]
      internal SelectEndpoint(DirectionChoice direction) => this.direction = direction;

      public override ObjectGraphNode Invoke(Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind> args)
      {
        ObjectGraphNode source = args.Item1;
        ObjectGraphNode target = args.Item2;
        return this.direction.Tag != DirectionChoice.Tags.Out ? source : target;
      }
    }

    /// <summary>
    /// Attaches to the ListView's SelectionChanged. It pairs with RemoveSelectionChanged using the
    /// same delegate instance.
    /// </summary>
    [Serializable]
    internal sealed class AddSelectionChanged : FSharpFunc<SelectionChangedEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ListView eventTarget;

      [DebuggerNonUserCode]
      internal AddSelectionChanged(ListView eventTarget) => this.eventTarget = eventTarget;

      public override Unit Invoke(SelectionChangedEventHandler eventDelegate)
      {
        this.eventTarget.SelectionChanged += eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Counterpart of AddSelectionChanged.
    /// </summary>
    [Serializable]
    internal sealed class RemoveSelectionChanged : FSharpFunc<SelectionChangedEventHandler, Unit>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public ListView eventTarget;

      [DebuggerNonUserCode]
      internal RemoveSelectionChanged(ListView eventTarget) => this.eventTarget = eventTarget;

      public override Unit Invoke(SelectionChangedEventHandler eventDelegate)
      {
        this.eventTarget.SelectionChanged -= eventDelegate;
        return null;
      }
    }

    /// <summary>
    /// Curried-to-delegate bridge for SelectionChangedEventArgs.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class SelectionChangedCallbackInvoker
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<object, FSharpFunc<SelectionChangedEventArgs, Unit>> callback;

      public SelectionChangedCallbackInvoker(FSharpFunc<object, FSharpFunc<SelectionChangedEventArgs, Unit>> callback) => this.callback = callback;

      internal void Invoke(object sender, SelectionChangedEventArgs e) => FSharpFunc<object, SelectionChangedEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
    }

    /// <summary>
    /// Produces a new SelectionChangedEventHandler on each call. Keep the instance that was
    /// subscribed if it must later be removed.
    /// </summary>
    [Serializable]
    internal sealed class CreateSelectionChangedHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<SelectionChangedEventArgs, Unit>>, SelectionChangedEventHandler>
    {
      [DebuggerNonUserCode]
      internal CreateSelectionChangedHandler()
      {
      }

      public override SelectionChangedEventHandler Invoke(FSharpFunc<object, FSharpFunc<SelectionChangedEventArgs, Unit>> callback) => new SelectionChangedEventHandler(new SelectionChangedCallbackInvoker(callback).Invoke);

      internal static readonly CreateSelectionChangedHandler Instance = new CreateSelectionChangedHandler();
    }

    /// <summary>
    /// Forwards list selection changes to the picker view model's ObjectsSelectionChanged, passing
    /// the event args through unchanged.
    /// </summary>
    [Serializable]
    internal sealed class ForwardSelectionChanged : FSharpFunc<SelectionChangedEventArgs, Unit>
    {
      public TableNodePickerViewModel objectSelectorViewModel;

      [DebuggerNonUserCode]
      internal ForwardSelectionChanged(TableNodePickerViewModel objectSelectorViewModel) => this.objectSelectorViewModel = objectSelectorViewModel;

      public override Unit Invoke(SelectionChangedEventArgs e)
      {
        this.objectSelectorViewModel.ObjectsSelectionChanged(e);
        return null;
      }
    }

    /// <summary>
    /// Lazy sequence that turns each node in selectionResult into an edge with exploringNode. For
    /// Out, exploringNode is the source. Otherwise the selected node is the source. pc 0 means not
    /// started, 1 means enumerator created, 2 and 3 mean an item was yielded, and 4 means finished.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class SelectedEdgesSequence : GeneratedSequenceBase<Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>>
    {
      public ExploreTableRelationsViewModel @this;
      public ObjectGraphNode exploringNode;
      public DirectionChoice direction;
      public IEnumerable<ObjectGraphNode> selectionResult;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerator<ObjectGraphNode> @enum;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int pc;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind> current;

      public override int GenerateNext(ref IEnumerable<Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>> next)
      {
        if (this.pc == 4)
        {
          this.current = null;
          return 0;
        }
        if (this.pc != 1)
        {
          if (this.pc != 2 && this.pc != 3)
          {
            // selectionResult is enumerated only when iteration starts, so changes made to it
            // before then are seen.
            this.@enum = this.selectionResult.GetEnumerator();
            this.pc = 1;
          }
          if (this.@enum.MoveNext())
          {
            ObjectGraphNode selected = this.@enum.Current;
            if (this.direction.Tag == DirectionChoice.Tags.Out)
            {
              this.pc = 3;
              // Out: the edge runs from exploringNode to the selected node, and its kind comes
              // from kuq applied to exploringNode.
              this.current = new Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>(this.exploringNode, selected, af.ae.ExploreTableRelations.kuq(this.@this, this.exploringNode));
              return 1;
            }
            this.pc = 2;
            // Any other direction: the edge runs from the selected node to exploringNode, and its
            // kind comes from kuq applied to the selected node. In both cases kuq receives the
            // edge's source.
            this.current = new Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>(selected, this.exploringNode, af.ae.ExploreTableRelations.kuq(this.@this, selected));
            return 1;
          }
        }
        this.pc = 4;
        LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
        this.@enum = null;
        this.pc = 4;
        this.current = null;
        return 0;
      }

      /// <summary>
      /// Disposes the enumerator once enumeration has started, then marks the sequence finished.
      /// The last exception caught is rethrown after cleanup.
      /// </summary>
      public override void Close()
      {
        Exception exception = null;
        while (this.pc != 4)
        {
          try
          {
            if (this.pc != 0)
            {
              this.pc = 4;
              LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
            }
            this.pc = 4;
            this.current = null;
          }
          catch (Exception ex)
          {
            exception = ex;
          }
        }
        if (exception != null)
          throw exception;
      }

      public override bool CheckClose => this.pc != 0 && this.pc != 4;

      [DebuggerNonUserCode]
      public override Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind> LastGenerated => this.current;

      /// <summary>
      /// A fresh enumeration reuses the captured inputs and restarts at pc 0.
      /// </summary>
      [DebuggerNonUserCode]
      public override IEnumerator<Tuple<ObjectGraphNode, ObjectGraphNode, ObjectDependencyKind>> GetFreshEnumerator() => new SelectedEdgesSequence(this.@this, this.exploringNode, this.direction, this.selectionResult, null, 0, null);
    }

    /// <summary>
    /// Link predicate that passes only links whose Localize case tag is 21.
    /// </summary>
    [Serializable]
    internal sealed class LinkFilter : FSharpFunc<Link, bool>
    {
      [DebuggerNonUserCode]
      internal LinkFilter()
      {
      }

      public override bool Invoke(Link link) => link.Localize.Tag == 21;

      internal static readonly LinkFilter Instance = new LinkFilter();
    }

    /// <summary>
    /// Toggles one card's expanded state by name. HashSet.Add returns false when the name is
    /// already present, and the name is then removed. For example, adding "Item" to an empty set
    /// expands it, and a second call removes it. The graph is rebuilt afterwards with
    /// UpdateGraph(Update, false).
    /// </summary>
    [Serializable]
    internal sealed class ToggleCardExpanded : FSharpFunc<Unit, Unit>
    {
      public ExploreTableRelationsViewModel @this;
      public string name;

      public override Unit Invoke(Unit unit)
      {
        if (!this.@this.expandedCards.Add(this.name))
          this.@this.expandedCards.Remove(this.name);
        this.@this.UpdateGraph(UpdateChoice.Update, false);
        return null;
      }
    }

    /// <summary>
    /// Callback that runs UpdateGraph with its default arguments.
    /// </summary>
    [Serializable]
    internal sealed class UpdateGraphDefault : FSharpFunc<Unit, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(Unit unit)
      {
        this.@this.UpdateGraph();
        return null;
      }
    }

    /// <summary>
    /// Collapses all cards inside WithViewportPreserved. It does nothing when no card is expanded,
    /// so no needless rebuild happens.
    /// </summary>
    [Serializable]
    internal sealed class CollapseAllCards<TArg> : FSharpFunc<TArg, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(TArg parameter)
      {
        if (this.@this.expandedCards.Count > 0)
          this.@this.WithViewportPreserved(new ClearExpandedCards(this.@this));
        return null;
      }
    }

    /// <summary>
    /// Clears every expanded card and rebuilds the graph. CollapseAllCards runs it through
    /// WithViewportPreserved.
    /// </summary>
    [Serializable]
    internal sealed class ClearExpandedCards : FSharpFunc<Unit, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(Unit unit)
      {
        this.@this.expandedCards.Clear();
        this.@this.UpdateGraph();
        return null;
      }
    }

    /// <summary>
    /// Returns the symbol of a node only when that symbol's object type is exactly Table. Syntactic
    /// nodes and table extensions give None, which is null at runtime.
    /// </summary>
    [Serializable]
    internal sealed class TryTableSymbol : FSharpFunc<ObjectGraphNode, FSharpOption<int>>
    {
      public WorkspaceSymbolIndex symbols;

      [DebuggerNonUserCode]
      internal TryTableSymbol(WorkspaceSymbolIndex symbols) => this.symbols = symbols;

      public override FSharpOption<int> Invoke(ObjectGraphNode node)
      {
        if (node is ObjectGraphNode.Syntactic)
          return null;
        // Anything that is not Syntactic is treated as Symbolic. The cast assumes these are the
        // only two cases.
        ObjectGraphNode.Symbolic symbolic = (ObjectGraphNode.Symbolic) node;
        int objectSym = symbolic.Item;
        return this.symbols.Object(objectSym).ObjectType != ObjectType.Table ? null : FSharpOption<int>.Some(objectSym);
      }
    }

    /// <summary>
    /// Explores node in the In direction and updates the graph.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class ExploreIn
    {
      public ExploreTableRelationsViewModel @this;
      public ObjectGraphNode node;

      internal void Invoke() => this.@this.ExploreObject(this.node, Criteria<DirectionChoice>.NewFind(DirectionChoice.In), UpdateChoice.Update);
    }

    /// <summary>
    /// Explores node in the Out direction and updates the graph.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class ExploreOut
    {
      public ExploreTableRelationsViewModel @this;
      public ObjectGraphNode node;

      internal void Invoke() => this.@this.ExploreObject(this.node, Criteria<DirectionChoice>.NewFind(DirectionChoice.Out), UpdateChoice.Update);
    }

    /// <summary>
    /// Node equality used to find a view model. Syntactic nodes compare their references with
    /// ObjectReferenceEqualityComparer, symbolic nodes compare symbol ints, and a syntactic node
    /// never equals a symbolic one.
    /// </summary>
    [Serializable]
    internal sealed class SameNodeAsViewModel : FSharpFunc<GraphObjectReferenceViewModel, bool>
    {
      public ObjectGraphNode node;

      [DebuggerNonUserCode]
      internal SameNodeAsViewModel(ObjectGraphNode node) => this.node = node;

      public override bool Invoke(GraphObjectReferenceViewModel node2)
      {
        ObjectGraphNode objectGraphNode = node2.ObjectGraphNode;
        if (this.node is ObjectGraphNode.Syntactic syntactic)
          return objectGraphNode is ObjectGraphNode.Syntactic otherSyntactic && ObjectReferenceEqualityComparer.Instance.Equals(syntactic.Item, otherSyntactic.Item);
        ObjectGraphNode.Symbolic symbolic = (ObjectGraphNode.Symbolic) this.node;
        return objectGraphNode is ObjectGraphNode.Symbolic otherSymbolic && symbolic.Item == otherSymbolic.Item;
      }
    }

    /// <summary>
    /// Same matching rule as SameNodeAsViewModel, kept as a separate class.
    /// </summary>
    [Serializable]
    internal sealed class SameNodeAsViewModelAlt : FSharpFunc<GraphObjectReferenceViewModel, bool>
    {
      public ObjectGraphNode node;

      [DebuggerNonUserCode]
      internal SameNodeAsViewModelAlt(ObjectGraphNode node) => this.node = node;

      public override bool Invoke(GraphObjectReferenceViewModel node2)
      {
        ObjectGraphNode objectGraphNode = node2.ObjectGraphNode;
        if (this.node is ObjectGraphNode.Syntactic syntactic)
          return objectGraphNode is ObjectGraphNode.Syntactic otherSyntactic && ObjectReferenceEqualityComparer.Instance.Equals(syntactic.Item, otherSyntactic.Item);
        ObjectGraphNode.Symbolic symbolic = (ObjectGraphNode.Symbolic) this.node;
        return objectGraphNode is ObjectGraphNode.Symbolic otherSymbolic && symbolic.Item == otherSymbolic.Item;
      }
    }

    /// <summary>
    /// Criteria All matches every view model. Otherwise a selected view model matches only if the
    /// criteria contain Selected, and an unselected one only if they contain Unselected. For
    /// example, Find Unselected passes only unselected view models.
    /// </summary>
    [Serializable]
    internal sealed class MatchesSelection : FSharpFunc<GraphObjectReferenceViewModel, bool>
    {
      public Criteria<SelectionChoice> selection;

      [DebuggerNonUserCode]
      internal MatchesSelection(Criteria<SelectionChoice> selection) => this.selection = selection;

      public override bool Invoke(GraphObjectReferenceViewModel x) => this.selection.Equals(Criteria<SelectionChoice>.All, LanguagePrimitives.GenericEqualityComparer) || (x.IsSelected ? this.selection.Has(SelectionChoice.Selected) : this.selection.Has(SelectionChoice.Unselected));
    }

    /// <summary>
    /// Lazy sequence of view models filtered by selection. Included objects are yielded first when
    /// inclusion has Included, and excluded ones follow when inclusion has Excluded. pc 0 means not
    /// started, 1 and 2 mean the included part is running, 3 means the excluded part was handed
    /// over, and 4 means finished.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class ObjectViewModelsSequence : GeneratedSequenceBase<GraphObjectReferenceViewModel>
    {
      public ExploreTableRelationsViewModel @this;
      public Criteria<SelectionChoice> selection;
      public Criteria<InclusionChoice> inclusion;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public IEnumerator<GraphObjectReferenceViewModel> @enum;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int pc;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public GraphObjectReferenceViewModel current;

      public override int GenerateNext(ref IEnumerable<GraphObjectReferenceViewModel> next)
      {
        if (this.pc == 3)
          this.pc = 4;
        if (this.pc == 4)
        {
          this.current = null;
          return 0;
        }
        // pc 2 resumes the included enumerator, and pc 1 after an interrupted call goes straight
        // to disposing it.
        bool moveNext = this.pc == 2;
        bool disposeIncluded = this.pc == 1;
        // The included query runs only on the first call, and only if Included is requested.
        // Otherwise the included part is skipped entirely.
        if (this.pc != 1 && this.pc != 2 && this.inclusion.Has(InclusionChoice.Included))
        {
          this.@enum = this.@this.FindObjectViewModelsWhere(this.selection, InclusionChoice.Included).GetEnumerator();
          this.pc = 1;
          moveNext = true;
        }
        if (moveNext)
        {
          if (this.@enum.MoveNext())
          {
            GraphObjectReferenceViewModel viewModel = this.@enum.Current;
            this.pc = 2;
            this.current = viewModel;
            return 1;
          }
          disposeIncluded = true;
        }
        if (disposeIncluded)
        {
          this.pc = 4;
          LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
          this.@enum = null;
        }
        // The excluded part is returned as a tail sequence, so FindObjectViewModelsWhere for
        // Excluded is called only after every included item has been yielded.
        if (this.inclusion.Has(InclusionChoice.Excluded))
        {
          this.pc = 3;
          next = this.@this.FindObjectViewModelsWhere(this.selection, InclusionChoice.Excluded);
          return 2;
        }
        this.pc = 4;
        this.current = null;
        return 0;
      }

      /// <summary>
      /// Disposes the included enumerator if enumeration stopped inside it, then marks the sequence
      /// finished. The last exception caught is rethrown after cleanup.
      /// </summary>
      public override void Close()
      {
        Exception exception = null;
        while (this.pc != 4)
        {
          try
          {
            if (this.pc == 1 || this.pc == 2)
            {
              this.pc = 4;
              LanguagePrimitives.IntrinsicFunctions.Dispose(this.@enum);
            }
            this.pc = 4;
            this.current = null;
          }
          catch (Exception ex)
          {
            exception = ex;
          }
        }
        if (exception != null)
          throw exception;
      }

      public override bool CheckClose => this.pc == 1 || this.pc == 2;

      [DebuggerNonUserCode]
      public override GraphObjectReferenceViewModel LastGenerated => this.current;

      [DebuggerNonUserCode]
      public override IEnumerator<GraphObjectReferenceViewModel> GetFreshEnumerator() => new ObjectViewModelsSequence(this.@this, this.selection, this.inclusion, null, 0, null);
    }

    /// <summary>
    /// Projects a view model to its ObjectGraphNode.
    /// </summary>
    [Serializable]
    internal sealed class ToObjectGraphNode : FSharpFunc<GraphObjectReferenceViewModel, ObjectGraphNode>
    {
      [DebuggerNonUserCode]
      internal ToObjectGraphNode()
      {
      }

      public override ObjectGraphNode Invoke(GraphObjectReferenceViewModel viewModel) => viewModel.ObjectGraphNode;

      internal static readonly ToObjectGraphNode Instance = new ToObjectGraphNode();
    }

    /// <summary>
    /// Same projection as ToObjectGraphNode, held as a separate instance.
    /// </summary>
    [Serializable]
    internal sealed class ToObjectGraphNodeAlt : FSharpFunc<GraphObjectReferenceViewModel, ObjectGraphNode>
    {
      [DebuggerNonUserCode]
      internal ToObjectGraphNodeAlt()
      {
      }

      public override ObjectGraphNode Invoke(GraphObjectReferenceViewModel viewModel) => viewModel.ObjectGraphNode;

      internal static readonly ToObjectGraphNodeAlt Instance = new ToObjectGraphNodeAlt();
    }

    /// <summary>
    /// Chooser that keeps a viewer entity only when it is an IViewerNode whose drawing object is a
    /// Node. That Node, read through GraphDrawingNodeExtensions.ksk, must equal objectGraphNode
    /// under the usual rule: references for syntactic nodes, symbol ints for symbolic ones.
    /// </summary>
    [Serializable]
    internal sealed class TryViewerNodeForObject : FSharpFunc<IViewerObject, FSharpOption<IViewerObject>>
    {
      public ExploreTableRelationsViewModel _;
      public ObjectGraphNode objectGraphNode;

      [DebuggerNonUserCode]
      internal TryViewerNodeForObject(ExploreTableRelationsViewModel _, ObjectGraphNode objectGraphNode)
      {
        this._ = _;
        this.objectGraphNode = objectGraphNode;
      }

      public override FSharpOption<IViewerObject> Invoke(IViewerObject entity)
      {
        if (!(entity is IViewerNode))
          return null;
        Node drawingNode = TypeOperations.castAs<Node>(entity.DrawingObject);
        if (drawingNode == null)
          return null;
        ObjectGraphNode graphNode = GraphDrawingNodeExtensions.ksk(drawingNode);
        bool matches;
        if (graphNode is ObjectGraphNode.Syntactic syntactic)
          matches = this.objectGraphNode is ObjectGraphNode.Syntactic targetSyntactic && ObjectReferenceEqualityComparer.Instance.Equals(syntactic.Item, targetSyntactic.Item);
        else
          matches = this.objectGraphNode is ObjectGraphNode.Symbolic targetSymbolic && ((ObjectGraphNode.Symbolic) graphNode).Item == targetSymbolic.Item;
        return matches ? FSharpOption<IViewerObject>.Some(entity) : null;
      }
    }

    /// <summary>
    /// Predicate that defers to the view model's IsActiveRelationKind, so it always reflects the
    /// view model's current setting.
    /// </summary>
    [Serializable]
    internal sealed class IsActiveRelationKindClosure : FSharpFunc<ObjectDependencyKind, bool>
    {
      public ExploreTableRelationsViewModel @this;

      public override bool Invoke(ObjectDependencyKind kind) => this.@this.IsActiveRelationKind(kind);
    }

    /// <summary>
    /// Counts the node's dependencies in the full symbol graph, limited to the requested directions
    /// and to kinds accepted by isActive.
    /// </summary>
    [Serializable]
    internal sealed class AllDependencyCount : FSharpFunc<Unit, int>
    {
      public ObjectGraphNode node;
      public Criteria<DirectionChoice> direction;
      public WorkspaceSymbolIndex symbols;
      public FSharpFunc<ObjectDependencyKind, bool> isActive;

      [DebuggerNonUserCode]
      internal AllDependencyCount(
        ObjectGraphNode node,
        Criteria<DirectionChoice> direction,
        WorkspaceSymbolIndex symbols,
        FSharpFunc<ObjectDependencyKind, bool> isActive)
      {
        this.node = node;
        this.direction = direction;
        this.symbols = symbols;
        this.isActive = isActive;
      }

      public override int Invoke(Unit unit) => this.symbols.ObjectGraph.DependencyCount(this.node, this.direction.Has(DirectionChoice.In), this.direction.Has(DirectionChoice.Out), this.isActive);
    }

    /// <summary>
    /// Same count as AllDependencyCount but taken over the explored dependency graph only, read at
    /// the moment of the call.
    /// </summary>
    [Serializable]
    internal sealed class ExploredDependencyCount : FSharpFunc<Unit, int>
    {
      public ExploreTableRelationsViewModel @this;
      public ObjectGraphNode node;
      public Criteria<DirectionChoice> direction;
      public FSharpFunc<ObjectDependencyKind, bool> isActive;

      public override int Invoke(Unit unit) => this.@this.exploredDependencyGraph.DependencyCount(this.node, this.direction.Has(DirectionChoice.In), this.direction.Has(DirectionChoice.Out), this.isActive);
    }

    /// <summary>
    /// Unexplored connections are the full count minus the explored count, for example 10 − 4 = 6.
    /// Both Lazy values are computed at most once, so repeated calls return the first result even
    /// if the graphs change later.
    /// </summary>
    [Serializable]
    internal sealed class UnexploredCount : FSharpFunc<Unit, int>
    {
      public Lazy<int> all;
      public Lazy<int> seen;

      [DebuggerNonUserCode]
      internal UnexploredCount(Lazy<int> all, Lazy<int> seen)
      {
        this.all = all;
        this.seen = seen;
      }

      public override int Invoke(Unit unit) => this.all.Value - this.seen.Value;
    }

    /// <summary>
    /// True when the node has at least one connection matching both the exploration and the
    /// direction criteria.
    /// </summary>
    [Serializable]
    internal sealed class HasConnections : FSharpFunc<ObjectGraphNode, bool>
    {
      public ExploreTableRelationsViewModel @this;
      public Criteria<ExplorationChoice> exploration;
      public Criteria<DirectionChoice> direction;

      public override bool Invoke(ObjectGraphNode selected) => this.@this.ConnectionCountWhere(selected, this.exploration, this.direction) > 0;
    }

    /// <summary>
    /// Table test. Syntactic nodes count only when their type is Table, while symbolic nodes also
    /// accept TableExtension, so the two cases are not symmetric.
    /// </summary>
    [Serializable]
    internal sealed class IsTableNode : FSharpFunc<ObjectGraphNode, bool>
    {
      public WorkspaceSymbolIndex symbols;

      [DebuggerNonUserCode]
      internal IsTableNode(WorkspaceSymbolIndex symbols) => this.symbols = symbols;

      public override bool Invoke(ObjectGraphNode node)
      {
        if (node is ObjectGraphNode.Syntactic syntactic)
          return syntactic.Item.Type == ObjectType.Table;
        ObjectGraphNode.Symbolic symbolic = (ObjectGraphNode.Symbolic) node;
        switch (this.symbols.Object(symbolic.Item).ObjectType)
        {
          case ObjectType.Table:
          case ObjectType.TableExtension:
            return true;
          default:
            return false;
        }
      }
    }

    /// <summary>
    /// Wraps kut over the captured view-model option as a parameterless predicate.
    /// </summary>
    [Serializable]
    internal sealed class IsSelectedClosure : FSharpFunc<Unit, bool>
    {
      public FSharpOption<GraphObjectReferenceViewModel> viewModelOpt;

      [DebuggerNonUserCode]
      internal IsSelectedClosure(FSharpOption<GraphObjectReferenceViewModel> viewModelOpt) => this.viewModelOpt = viewModelOpt;

      public override bool Invoke(Unit unit) => af.ae.ExploreTableRelations.kut(this.viewModelOpt, unit);
    }

    /// <summary>
    /// Click-selection rule. With additive set, only this node is toggled. Without it, clicking a
    /// selected node clears the whole selection, while clicking an unselected node clears the
    /// others and selects it alone.
    /// </summary>
    [Serializable]
    internal sealed class ToggleSelection : FSharpFunc<bool, Unit>
    {
      public ExploreTableRelationsViewModel @this;
      public ObjectGraphNode objectGraphNode;
      public FSharpOption<GraphObjectReferenceViewModel> viewModelOpt;

      public override Unit Invoke(bool additive)
      {
        // The current state is read once, before any change, so the branch below follows the state
        // at the time of the click.
        bool flag = af.ae.ExploreTableRelations.kut(this.viewModelOpt, null);
        if (additive)
        {
          SelectionChoice selection = flag ? SelectionChoice.Unselected : SelectionChoice.Selected;
          this.@this.UpdateObjectSelection(this.objectGraphNode, selection);
        }
        else if (flag)
          this.@this.UnselectObjects();
        else
        {
          this.@this.UnselectObjects();
          this.@this.UpdateObjectSelection(this.objectGraphNode, SelectionChoice.Selected);
        }
        return null;
      }
    }

    /// <summary>
    /// Field predicate comparing identifier names with ordinal, case-insensitive rules, so "No" and
    /// "NO" match.
    /// </summary>
    [Serializable]
    internal sealed class FieldNameEquals : FSharpFunc<FieldSymbolNode<SymbolContext>, bool>
    {
      public string n;

      [DebuggerNonUserCode]
      internal FieldNameEquals(string n) => this.n = n;

      public override bool Invoke(FieldSymbolNode<SymbolContext> f) => StringComparer.OrdinalIgnoreCase.Equals(((IDeclarationSymbolNode<SymbolContext>) f).Identifier.Name, this.n);
    }

    /// <summary>
    /// Passes the second string to an already partly applied formatter and returns its result
    /// unchanged.
    /// </summary>
    [Serializable]
    internal sealed class FormatterInnerA : FSharpFunc<string, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> inner;

      [DebuggerNonUserCode]
      internal FormatterInnerA(FSharpFunc<string, string> inner) => this.inner = inner;

      public override string Invoke(string second) => this.inner.Invoke(second);
    }

    /// <summary>
    /// Applies the first string to a curried two-string formatter and wraps the remaining function.
    /// The final result equals format first second.
    /// </summary>
    [Serializable]
    internal sealed class FormatterA : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> format;

      [DebuggerNonUserCode]
      internal FormatterA(FSharpFunc<string, FSharpFunc<string, string>> format) => this.format = format;

      public override FSharpFunc<string, string> Invoke(string first)
      {
        FSharpFunc<string, string> inner = this.format.Invoke(first);
        return new FormatterInnerA(inner);
      }
    }

    /// <summary>
    /// Same forwarding as FormatterInnerA.
    /// </summary>
    [Serializable]
    internal sealed class FormatterInnerB : FSharpFunc<string, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> inner;

      [DebuggerNonUserCode]
      internal FormatterInnerB(FSharpFunc<string, string> inner) => this.inner = inner;

      public override string Invoke(string second) => this.inner.Invoke(second);
    }

    /// <summary>
    /// Same curried wrapping as FormatterA, held as a separate class.
    /// </summary>
    [Serializable]
    internal sealed class FormatterB : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> format;

      [DebuggerNonUserCode]
      internal FormatterB(FSharpFunc<string, FSharpFunc<string, string>> format) => this.format = format;

      public override FSharpFunc<string, string> Invoke(string first)
      {
        FSharpFunc<string, string> inner = this.format.Invoke(first);
        return new FormatterInnerB(inner);
      }
    }

    /// <summary>
    /// True for a related-field row that has no navigation target, or whose target table differs
    /// from nameText, compared case-insensitively. nameText is a ref cell read on every call, so it
    /// follows later assignments.
    /// </summary>
    [Serializable]
    internal sealed class IsOtherFieldRow : FSharpFunc<NodeCardFactory.RelatedFieldRow, bool>
    {
      public FSharpRef<string> nameText;

      [DebuggerNonUserCode]
      internal IsOtherFieldRow(FSharpRef<string> nameText) => this.nameText = nameText;

      public override bool Invoke(NodeCardFactory.RelatedFieldRow r)
      {
        FSharpOption<NodeCardFactory.FieldNavTarget> target = r.ktb;
        return target == null || !StringComparer.OrdinalIgnoreCase.Equals(target.Value.TargetTable, this.nameText.contents);
      }
    }

    /// <summary>
    /// Same forwarding as FormatterInnerA.
    /// </summary>
    [Serializable]
    internal sealed class FormatterInnerC : FSharpFunc<string, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> inner;

      [DebuggerNonUserCode]
      internal FormatterInnerC(FSharpFunc<string, string> inner) => this.inner = inner;

      public override string Invoke(string second) => this.inner.Invoke(second);
    }

    /// <summary>
    /// Same curried wrapping as FormatterA.
    /// </summary>
    [Serializable]
    internal sealed class FormatterC : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> format;

      [DebuggerNonUserCode]
      internal FormatterC(FSharpFunc<string, FSharpFunc<string, string>> format) => this.format = format;

      public override FSharpFunc<string, string> Invoke(string first)
      {
        FSharpFunc<string, string> inner = this.format.Invoke(first);
        return new FormatterInnerC(inner);
      }
    }

    /// <summary>
    /// Explores the captured node in the given single direction and updates the graph.
    /// </summary>
    [Serializable]
    internal sealed class ExploreDirection : FSharpFunc<DirectionChoice, Unit>
    {
      public ExploreTableRelationsViewModel @this;
      public ObjectGraphNode objectGraphNode;

      public override Unit Invoke(DirectionChoice direction)
      {
        this.@this.ExploreObject(this.objectGraphNode, Criteria<DirectionChoice>.NewFind(direction), UpdateChoice.Update);
        return null;
      }
    }

    /// <summary>
    /// Unpacks the (name, name, optional field) triple and forwards it with the captured graph to
    /// NavigateToTableNode.
    /// </summary>
    [Serializable]
    internal sealed class NavigateToTableNodeClosure : FSharpFunc<Tuple<string, string, FSharpOption<string>>, Unit>
    {
      public ExploreTableRelationsViewModel @this;
      public Graph graph;

      public override Unit Invoke(Tuple<string, string, FSharpOption<string>> args)
      {
        string first = args.Item1;
        string second = args.Item2;
        FSharpOption<string> field = args.Item3;
        this.@this.NavigateToTableNode(this.graph, first, second, field);
        return null;
      }
    }

    /// <summary>
    /// Toggles collapse for the card named by the ref cell's value at call time, not at creation.
    /// </summary>
    [Serializable]
    internal sealed class ToggleCardCollapsedClosure : FSharpFunc<Unit, Unit>
    {
      public ExploreTableRelationsViewModel @this;
      public FSharpRef<string> nameText;

      public override Unit Invoke(Unit unit)
      {
        this.@this.ToggleCardCollapsed(this.nameText.contents);
        return null;
      }
    }

    /// <summary>
    /// Card factory that ignores the drawing object passed in. Every call builds a new element from
    /// the same captured data.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class CreateNodeCard
    {
      public NodeCardFactory.NodeCardData data;

      public CreateNodeCard(NodeCardFactory.NodeCardData data) => this.data = data;

      internal FrameworkElement Invoke(DrawingObject drawingObject) => NodeCardFactory.create(this.data);
    }

    /// <summary>
    /// Matches a drawing node to a table name, ignoring case. A syntactic node matches only when
    /// its reference tag is 1, and the last identifier of its qualified name is compared. For
    /// example, A.B.Sales compares Sales. A symbolic node compares its symbol name, and a null name
    /// never matches. A node with no ObjectGraphNode never matches.
    /// </summary>
    [Serializable]
    internal sealed class IsTargetTableNode : FSharpFunc<Node, bool>
    {
      public string targetTableName;
      public WorkspaceSymbolIndex symbols;

      [DebuggerNonUserCode]
      internal IsTargetTableNode(string targetTableName, WorkspaceSymbolIndex symbols)
      {
        this.targetTableName = targetTableName;
        this.symbols = symbols;
      }

      public override bool Invoke(Node n)
      {
        ObjectGraphNode objectGraphNode = GraphDrawingNodeExtensions.ksk(n);
        if (objectGraphNode == null)
          return false;
        if (objectGraphNode is ObjectGraphNode.Syntactic syntactic)
        {
          Vallavan.Syntax.Reference reference = syntactic.Item.Reference;
          if (reference.Tag != 1)
            return false;
          QualifiedName qname = reference.qname;
          return StringComparer.OrdinalIgnoreCase.Equals(qname.Identifiers[qname.Identifiers.Length - 1].Name, this.targetTableName);
        }
        string name = this.symbols.Name(((ObjectGraphNode.Symbolic) objectGraphNode).Item);
        return name != null && StringComparer.OrdinalIgnoreCase.Equals(name, this.targetTableName);
      }
    }

    /// <summary>
    /// Fires the back-edge highlighter registered for the target table, passing the source table
    /// and the optional related field.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class TriggerBackEdgeHighlight
    {
      public ExploreTableRelationsViewModel @this;
      public string targetTableName;
      public string sourceTableName;
      public FSharpOption<string> relatedFieldOnTarget;

      internal void Invoke()
      {
        try
        {
          // The lookup key is the lower-cased target name. Entries must be stored under that form
          // unless the dictionary's comparer ignores case. A null or empty name does nothing.
          string key = string.IsNullOrEmpty(this.targetTableName) ? "" : this.targetTableName.ToLowerInvariant();
          if (string.IsNullOrEmpty(key))
            return;
          FSharpEvent<Tuple<string, FSharpOption<string>>> highlighter;
          // A missing highlighter is not an error and nothing is fired. Any exception from the
          // lookup or from the event's handlers is swallowed.
          if (this.@this.backEdgeHighlighters.TryGetValue(key, out highlighter))
            highlighter.Trigger(new Tuple<string, FSharpOption<string>>(this.sourceTableName, this.relatedFieldOnTarget));
        }
        catch (Exception)
        {
        }
      }
    }

    /// <summary>
    /// Finds where the currently centred table sits in the laid-out graph. The snapshot argument is
    /// ignored.
    /// </summary>
    [Serializable]
    internal sealed class CenteredTablePosition : FSharpFunc<PrismGraphControl.ViewportSnapshot, FSharpOption<Tuple<double, double>>>
    {
      public ExploreTableRelationsViewModel @this;

      public override FSharpOption<Tuple<double, double>> Invoke(PrismGraphControl.ViewportSnapshot snapshot)
      {
        FSharpOption<string> currentCenteredTable = this.@this.currentCenteredTable;
        // Each missing piece returns None: no centred table, an empty name, an unresolved viewer,
        // no graph, no matching node, or a node without geometry. None is null at runtime.
        if (currentCenteredTable != null)
        {
          string tableName = currentCenteredTable.Value;
          if (!string.IsNullOrEmpty(tableName))
          {
            FSharpOption<GraphViewer> viewerOption = MsaglGraphControlOps.tryResolveViewer(this.@this.graphControlRef);
            if (viewerOption == null)
              return null;
            GraphViewer graphViewer = viewerOption.Value;
            Graph graph = graphViewer.Graph;
            if (graph == null)
              return null;
            WorkspaceSymbolIndex symbols = this.@this.context.Symbols;
            // The node is found with IsNamedTableNode, and the first match in graph.Nodes wins.
            FSharpOption<Node> nodeOption = SeqModule.TryFind<Node>(new IsNamedTableNode(tableName, symbols), graph.Nodes);
            if (nodeOption == null)
              return null;
            Node node = nodeOption.Value;
            if (node.GeometryNode == null)
              return null;
            // The coordinates come from the node's geometry centre, so they are only meaningful
            // after layout has produced geometry.
            Microsoft.Msagl.Core.Geometry.Point center = node.GeometryNode.Center;
            double x = center.X;
            center = node.GeometryNode.Center;
            double y = center.Y;
            return FSharpOption<Tuple<double, double>>.Some(new Tuple<double, double>(x, y));
          }
        }
        return null;
      }
    }

    /// <summary>
    /// Same name-matching rule as IsTargetTableNode, used to locate the centred table.
    /// </summary>
    [Serializable]
    internal sealed class IsNamedTableNode : FSharpFunc<Node, bool>
    {
      public string name;
      public WorkspaceSymbolIndex symbols;

      [DebuggerNonUserCode]
      internal IsNamedTableNode(string name, WorkspaceSymbolIndex symbols)
      {
        this.name = name;
        this.symbols = symbols;
      }

      public override bool Invoke(Node n)
      {
        ObjectGraphNode objectGraphNode = GraphDrawingNodeExtensions.ksk(n);
        if (objectGraphNode == null)
          return false;
        if (objectGraphNode is ObjectGraphNode.Syntactic syntactic)
        {
          Vallavan.Syntax.Reference reference = syntactic.Item.Reference;
          if (reference.Tag != 1)
            return false;
          QualifiedName qname = reference.qname;
          return StringComparer.OrdinalIgnoreCase.Equals(qname.Identifiers[qname.Identifiers.Length - 1].Name, this.name);
        }
        string symbolName = this.symbols.Name(((ObjectGraphNode.Symbolic) objectGraphNode).Item);
        return symbolName != null && StringComparer.OrdinalIgnoreCase.Equals(symbolName, this.name);
      }
    }

    /// <summary>
    /// Logs a failed viewport restore from WithViewportPreserved. The failure is not rethrown.
    /// </summary>
    [Serializable]
    internal sealed class LogViewportRestoreFailure : FSharpFunc<Exception, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(Exception ex)
      {
        LoggerErrorExtensions.LogError(this.@this.logger, ex, "ExploreTableRelations: WithViewportPreserved restore failed.", Array.Empty<object>());
        return null;
      }
    }

    /// <summary>
    /// Asks a view model to refresh its properties.
    /// </summary>
    [Serializable]
    internal sealed class UpdateViewModelProperties : FSharpFunc<GraphObjectReferenceViewModel, Unit>
    {
      [DebuggerNonUserCode]
      internal UpdateViewModelProperties()
      {
      }

      public override Unit Invoke(GraphObjectReferenceViewModel viewModel)
      {
        viewModel.UpdateProperties();
        return null;
      }

      internal static readonly UpdateViewModelProperties Instance = new UpdateViewModelProperties();
    }

    /// <summary>
    /// Same action as UpdateViewModelProperties, held as a separate instance.
    /// </summary>
    [Serializable]
    internal sealed class UpdateViewModelPropertiesAlt : FSharpFunc<GraphObjectReferenceViewModel, Unit>
    {
      [DebuggerNonUserCode]
      internal UpdateViewModelPropertiesAlt()
      {
      }

      public override Unit Invoke(GraphObjectReferenceViewModel viewModel)
      {
        viewModel.UpdateProperties();
        return null;
      }

      internal static readonly UpdateViewModelPropertiesAlt Instance = new UpdateViewModelPropertiesAlt();
    }

    /// <summary>
    /// Computes the unexplored incoming connection count for the selected objects and discards the
    /// result.
    /// </summary>
    [Serializable]
    internal sealed class CountUnexploredIncoming<TArg> : FSharpFunc<TArg, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(TArg parameter)
      {
        this.@this.SelectedObjectsConnnectionCountWhere(Criteria<ExplorationChoice>.NewFind(ExplorationChoice.Unexplored), Criteria<DirectionChoice>.NewFind(DirectionChoice.In));
        return null;
      }
    }

    /// <summary>
    /// Enabled only when a pair of object symbols is under the cursor. The invariant is checked
    /// first.
    /// </summary>
    [Serializable]
    internal sealed class CanExploreTableRelation<TArg> : FSharpFunc<TArg, bool>
    {
      public ExploreTableRelationsViewModel @this;

      public override bool Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        return this.@this.ObjectSymbolsUnderCursor.IsSome;
      }
    }

    [Serializable]
    internal sealed class ExploreTableRelationCommand<TArg> : FSharpFunc<TArg, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        // Reads Value without checking, so it relies on CanExploreTableRelation having been true.
        // The tuple's Item1 goes in as the first argument and Item2 as the second.
        Tuple<int, int> tuple = this.@this.ObjectSymbolsUnderCursor.Value;
        int objectSym = tuple.Item2;
        int nodeSym = tuple.Item1;
        this.@this.ExploreTableRelation(nodeSym, objectSym);
        this.@this.Invariant(InvariantLevel.Strict);
        return null;
      }
    }

    /// <summary>
    /// Include is enabled when no edge is under the cursor and at least one selected object is
    /// currently excluded.
    /// </summary>
    [Serializable]
    internal sealed class CanIncludeSelected<TArg> : FSharpFunc<TArg, bool>
    {
      public ExploreTableRelationsViewModel @this;

      public override bool Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        return !this.@this.HasEdgeUnderCursor && this.@this.ObjectsExistWhere(Criteria<SelectionChoice>.NewFind(SelectionChoice.Selected), InclusionChoice.Excluded);
      }
    }

    /// <summary>
    /// Includes the selected objects, with the invariant checked before and after.
    /// </summary>
    [Serializable]
    internal sealed class IncludeSelectedCommand<TArg> : FSharpFunc<TArg, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        this.@this.IncludeSelected();
        this.@this.Invariant(InvariantLevel.Strict);
        return null;
      }
    }

    /// <summary>
    /// Exclude-selected is enabled when no edge is under the cursor and some selected object is
    /// included.
    /// </summary>
    [Serializable]
    internal sealed class CanExcludeSelected<TArg> : FSharpFunc<TArg, bool>
    {
      public ExploreTableRelationsViewModel @this;

      public override bool Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        return !this.@this.HasEdgeUnderCursor && this.@this.ObjectsExistWhere(Criteria<SelectionChoice>.NewFind(SelectionChoice.Selected), InclusionChoice.Included);
      }
    }

    /// <summary>
    /// Excludes the selected objects, with the invariant checked before and after.
    /// </summary>
    [Serializable]
    internal sealed class ExcludeSelectedCommand<TArg> : FSharpFunc<TArg, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        this.@this.ExcludeSelected();
        this.@this.Invariant(InvariantLevel.Strict);
        return null;
      }
    }

    /// <summary>
    /// Exclude-unselected is enabled when no edge is under the cursor and some unselected object is
    /// included.
    /// </summary>
    [Serializable]
    internal sealed class CanExcludeUnselected<TArg> : FSharpFunc<TArg, bool>
    {
      public ExploreTableRelationsViewModel @this;

      public override bool Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        return !this.@this.HasEdgeUnderCursor && this.@this.ObjectsExistWhere(Criteria<SelectionChoice>.NewFind(SelectionChoice.Unselected), InclusionChoice.Included);
      }
    }

    /// <summary>
    /// Excludes the unselected objects, with the invariant checked before and after.
    /// </summary>
    [Serializable]
    internal sealed class ExcludeUnselectedCommand<TArg> : FSharpFunc<TArg, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        this.@this.ExcludeUnselected();
        this.@this.Invariant(InvariantLevel.Strict);
        return null;
      }
    }

    /// <summary>
    /// Explore-in is enabled when no edge is under the cursor and a selected object still has an
    /// unexplored incoming connection.
    /// </summary>
    [Serializable]
    internal sealed class CanExploreIn<TArg> : FSharpFunc<TArg, bool>
    {
      public ExploreTableRelationsViewModel @this;

      public override bool Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        return !this.@this.HasEdgeUnderCursor && this.@this.SelectedObjectConnectionExistsWhere(Criteria<ExplorationChoice>.NewFind(ExplorationChoice.Unexplored), Criteria<DirectionChoice>.NewFind(DirectionChoice.In));
      }
    }

    /// <summary>
    /// Explores the selected objects' incoming relations and updates the graph.
    /// </summary>
    [Serializable]
    internal sealed class ExploreInCommand<TArg> : FSharpFunc<TArg, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        this.@this.ExploreSelectedObjects(Criteria<DirectionChoice>.NewFind(DirectionChoice.In), UpdateChoice.Update);
        this.@this.Invariant(InvariantLevel.Strict);
        return null;
      }
    }

    /// <summary>
    /// Explore-out is enabled under the same test as explore-in, but for outgoing connections.
    /// </summary>
    [Serializable]
    internal sealed class CanExploreOut<TArg> : FSharpFunc<TArg, bool>
    {
      public ExploreTableRelationsViewModel @this;

      public override bool Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        return !this.@this.HasEdgeUnderCursor && this.@this.SelectedObjectConnectionExistsWhere(Criteria<ExplorationChoice>.NewFind(ExplorationChoice.Unexplored), Criteria<DirectionChoice>.NewFind(DirectionChoice.Out));
      }
    }

    /// <summary>
    /// Explores the selected objects' outgoing relations and updates the graph.
    /// </summary>
    [Serializable]
    internal sealed class ExploreOutCommand<TArg> : FSharpFunc<TArg, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        this.@this.ExploreSelectedObjects(Criteria<DirectionChoice>.NewFind(DirectionChoice.Out), UpdateChoice.Update);
        this.@this.Invariant(InvariantLevel.Strict);
        return null;
      }
    }

    /// <summary>
    /// Explore-both is enabled when a selected object has unexplored connections in either
    /// direction, using Criteria All.
    /// </summary>
    [Serializable]
    internal sealed class CanExploreInOut<TArg> : FSharpFunc<TArg, bool>
    {
      public ExploreTableRelationsViewModel @this;

      public override bool Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        return !this.@this.HasEdgeUnderCursor && this.@this.SelectedObjectConnectionExistsWhere(Criteria<ExplorationChoice>.NewFind(ExplorationChoice.Unexplored), Criteria<DirectionChoice>.All);
      }
    }

    /// <summary>
    /// Explores both directions for the selected objects and updates the graph.
    /// </summary>
    [Serializable]
    internal sealed class ExploreInOutCommand<TArg> : FSharpFunc<TArg, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        this.@this.ExploreSelectedObjects(Criteria<DirectionChoice>.All, UpdateChoice.Update);
        this.@this.Invariant(InvariantLevel.Strict);
        return null;
      }
    }

    /// <summary>
    /// Enabled only when a node is under the cursor, exactly one included object is selected, and
    /// SelectionEdgeCountEq holds for unexplored incoming edges with 2.
    /// </summary>
    [Serializable]
    internal sealed class CanExploreDetailsIn<TArg> : FSharpFunc<TArg, bool>
    {
      public ExploreTableRelationsViewModel @this;

      public override bool Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        return this.@this.HasNodeUnderCursor && this.@this.ObjectsCountWhere(Criteria<SelectionChoice>.NewFind(SelectionChoice.Selected), InclusionChoice.Included) == 1 && this.@this.SelectionEdgeCountEq(Criteria<ExplorationChoice>.NewFind(ExplorationChoice.Unexplored), Criteria<DirectionChoice>.NewFind(DirectionChoice.In), 2);
      }
    }

    [Serializable]
    internal sealed class ExploreDetailsInCommand<TArg> : FSharpFunc<TArg, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        // First is defined here because the can-execute test demands exactly one selected included
        // object. Without that test, First throws on an empty selection.
        ObjectGraphNode node = this.@this.FindObjectsWhere(Criteria<SelectionChoice>.NewFind(SelectionChoice.Selected), InclusionChoice.Included).First<ObjectGraphNode>();
        this.@this.ExploreDetailsObject(node, DirectionChoice.In, UpdateChoice.Update);
        this.@this.Invariant(InvariantLevel.Strict);
        return null;
      }
    }

    /// <summary>
    /// Outgoing counterpart of CanExploreDetailsIn, with the same three conditions.
    /// </summary>
    [Serializable]
    internal sealed class CanExploreDetailsOut<TArg> : FSharpFunc<TArg, bool>
    {
      public ExploreTableRelationsViewModel @this;

      public override bool Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        return this.@this.HasNodeUnderCursor && this.@this.ObjectsCountWhere(Criteria<SelectionChoice>.NewFind(SelectionChoice.Selected), InclusionChoice.Included) == 1 && this.@this.SelectionEdgeCountEq(Criteria<ExplorationChoice>.NewFind(ExplorationChoice.Unexplored), Criteria<DirectionChoice>.NewFind(DirectionChoice.Out), 2);
      }
    }

    [Serializable]
    internal sealed class ExploreDetailsOutCommand<TArg> : FSharpFunc<TArg, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        // First relies on the single-selection guarantee of CanExploreDetailsOut.
        ObjectGraphNode node = this.@this.FindObjectsWhere(Criteria<SelectionChoice>.NewFind(SelectionChoice.Selected), InclusionChoice.Included).First<ObjectGraphNode>();
        this.@this.ExploreDetailsObject(node, DirectionChoice.Out, UpdateChoice.Update);
        this.@this.Invariant(InvariantLevel.Strict);
        return null;
      }
    }

    /// <summary>
    /// Navigation is enabled only when the object under the cursor has a symbol. Syntactic objects
    /// without one cannot be navigated to.
    /// </summary>
    [Serializable]
    internal sealed class CanNavigate<TArg> : FSharpFunc<TArg, bool>
    {
      public ExploreTableRelationsViewModel @this;

      public override bool Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        FSharpOption<ObjectGraphNode> objectUnderCursor = this.@this.ObjectUnderCursor;
        if (objectUnderCursor == null)
          return false;
        ObjectGraphNode objectGraphNode = objectUnderCursor.Value;
        FSharpValueOption<int> symbol = objectGraphNode.Symbol;
        return symbol.IsSome;
      }
    }

    /// <summary>
    /// Wraps the navigation in an F# async Delay, so the cursor object is read when the async
    /// starts, not when the command is invoked.
    /// </summary>
    [Serializable]
    internal sealed class NavigateAsync<TArg> : FSharpFunc<TArg, FSharpAsync<Unit>>
    {
      public ExploreTableRelationsViewModel @this;

      public override FSharpAsync<Unit> Invoke(TArg parameter) => ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new NavigateBody(this.@this));
    }

    [Serializable]
    internal sealed class NavigateBody : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public ExploreTableRelationsViewModel @this;

      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        // Assumes the object under the cursor and its symbol are still present, as checked by
        // CanNavigate.
        int item = this.@this.ObjectUnderCursor.Value.Symbol.Value;
        QualifiedObjectReference qualifiedNameReference = this.@this.context.Symbols.Object(item).QualifiedNameReference;
        // Builds an external object link from the symbol's qualified reference, with no usage
        // metadata.
        FSharpAsync<Unit> navigation = this.@this.context.Navigator.GoToAsync(new LinkNavigationOptions(Link.NewExternalObjectLink(qualifiedNameReference, FSharpValueOption<ObjectUsageMetadata>.ValueNone), null, null));
        return AsyncPrimitives.MakeAsync<Unit>(new BindNavigation(this.@this, navigation));
      }
    }

    /// <summary>
    /// Continuation that invokes shiftIntoForeground and completes with an empty async.
    /// </summary>
    [Serializable]
    internal sealed class ShiftIntoForeground : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public ExploreTableRelationsViewModel @this;

      public override FSharpAsync<Unit> Invoke(Unit unit)
      {
        this.@this.shiftIntoForeground.Invoke(null);
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }
    }

    /// <summary>
    /// Binds the navigation computation to ShiftIntoForeground, so the foreground shift happens
    /// only after navigation completes and is skipped if navigation fails.
    /// </summary>
    [Serializable]
    internal sealed class BindNavigation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
    {
      public ExploreTableRelationsViewModel @this;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpAsync<Unit> computation;

      public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.computation, new ShiftIntoForeground(this.@this));
    }

    /// <summary>
    /// Saves the graph as a PNG. A cancelled dialog (None) does nothing. The control is rendered at
    /// DpiScale.Double, and the saved file is then shown in the file explorer.
    /// </summary>
    [Serializable]
    internal sealed class SaveGraphImage<TArg> : FSharpFunc<TArg, Unit>
    {
      public ExploreTableRelationsViewModel _;

      [DebuggerNonUserCode]
      internal SaveGraphImage(ExploreTableRelationsViewModel _) => this._ = _;

      public override Unit Invoke(TArg parameter)
      {
        FSharpOption<FileInfo> fileOption = Vallavan.Prism.DialogServiceExtensions.nsz(this._.context.DialogService, "Save graph to image file", ".png", "Image files (*.png)|*.png", null, null);
        if (fileOption == null)
          return null;
        FileInfo file = fileOption.Value;
        PrismGraphControl prismGraphControl = MemoryManagement.Deref<PrismGraphControl>(this._.graphControlRef);
        prismGraphControl.SaveToPngFile(file.FullName, DpiScale.Double);
        Vallavan.Basis.Shell.revealInFileExplorer(file.FullName);
        return null;
      }
    }

    /// <summary>
    /// Moves back in the table navigation history.
    /// </summary>
    [Serializable]
    internal sealed class NavigateBackClosure : FSharpFunc<Unit, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(Unit unit)
      {
        this.@this.NavigateBack();
        return null;
      }
    }

    /// <summary>
    /// Back is enabled only while the back stack is non-empty.
    /// </summary>
    [Serializable]
    internal sealed class CanNavigateBack : FSharpFunc<Unit, bool>
    {
      public ExploreTableRelationsViewModel @this;

      public override bool Invoke(Unit unit) => this.@this.navBackStack.Count > 0;
    }

    /// <summary>
    /// Tells the bound UI to re-query the back command's CanExecute after the stacks change.
    /// </summary>
    [Serializable]
    internal sealed class NotifyBackCanExecuteChanged : FSharpFunc<Unit, Unit>
    {
      public IRelayCommand<Unit> c;

      [DebuggerNonUserCode]
      internal NotifyBackCanExecuteChanged(IRelayCommand<Unit> c) => this.c = c;

      public override Unit Invoke(Unit unit)
      {
        this.c.NotifyCanExecuteChanged();
        return null;
      }
    }

    /// <summary>
    /// Moves forward in the table navigation history.
    /// </summary>
    [Serializable]
    internal sealed class NavigateForwardClosure : FSharpFunc<Unit, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(Unit unit)
      {
        this.@this.NavigateForward();
        return null;
      }
    }

    /// <summary>
    /// Forward is enabled only while the forward stack is non-empty.
    /// </summary>
    [Serializable]
    internal sealed class CanNavigateForward : FSharpFunc<Unit, bool>
    {
      public ExploreTableRelationsViewModel @this;

      public override bool Invoke(Unit unit) => this.@this.navForwardStack.Count > 0;
    }

    /// <summary>
    /// Re-queries the forward command's CanExecute.
    /// </summary>
    [Serializable]
    internal sealed class NotifyForwardCanExecuteChanged : FSharpFunc<Unit, Unit>
    {
      public IRelayCommand<Unit> c;

      [DebuggerNonUserCode]
      internal NotifyForwardCanExecuteChanged(IRelayCommand<Unit> c) => this.c = c;

      public override Unit Invoke(Unit unit)
      {
        this.c.NotifyCanExecuteChanged();
        return null;
      }
    }

    /// <summary>
    /// Updating is disabled while a layout is running, which prevents a second update from starting
    /// mid-layout.
    /// </summary>
    [Serializable]
    internal sealed class CanUpdateGraph<TArg> : FSharpFunc<TArg, bool>
    {
      public ExploreTableRelationsViewModel @this;

      public override bool Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        return !this.@this.LayoutInProgress;
      }
    }

    /// <summary>
    /// Runs a default graph update, with the invariant checked before and after.
    /// </summary>
    [Serializable]
    internal sealed class UpdateGraphCommand<TArg> : FSharpFunc<TArg, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        this.@this.UpdateGraph();
        this.@this.Invariant(InvariantLevel.Strict);
        return null;
      }
    }

    /// <summary>
    /// The exact inverse of CanUpdateGraph, true only while a layout runs.
    /// </summary>
    [Serializable]
    internal sealed class IsLayoutInProgress<TArg> : FSharpFunc<TArg, bool>
    {
      public ExploreTableRelationsViewModel @this;

      public override bool Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        return this.@this.LayoutInProgress;
      }
    }

    /// <summary>
    /// Debug command body that only checks the invariant twice.
    /// </summary>
    [Serializable]
    internal sealed class DebugCommandClosure<TArg> : FSharpFunc<TArg, Unit>
    {
      public ExploreTableRelationsViewModel @this;

      public override Unit Invoke(TArg parameter)
      {
        this.@this.Invariant(InvariantLevel.Strict);
        this.@this.Invariant(InvariantLevel.Strict);
        return null;
      }
    }

    /// <summary>
    /// Matches a view model to objectGraphNode under the same reference-or-symbol rule used by the
    /// other node matchers.
    /// </summary>
    [Serializable]
    internal sealed class ViewModelMatchesNode : FSharpFunc<GraphObjectReferenceViewModel, bool>
    {
      public ObjectGraphNode objectGraphNode;

      [DebuggerNonUserCode]
      internal ViewModelMatchesNode(ObjectGraphNode objectGraphNode) => this.objectGraphNode = objectGraphNode;

      public override bool Invoke(GraphObjectReferenceViewModel x)
      {
        ObjectGraphNode viewModelNode = x.ObjectGraphNode;
        if (viewModelNode is ObjectGraphNode.Syntactic syntactic)
          return this.objectGraphNode is ObjectGraphNode.Syntactic targetSyntactic && ObjectReferenceEqualityComparer.Instance.Equals(syntactic.Item, targetSyntactic.Item);
        ObjectGraphNode.Symbolic symbolic = (ObjectGraphNode.Symbolic) viewModelNode;
        return this.objectGraphNode is ObjectGraphNode.Symbolic targetSymbolic && symbolic.Item == targetSymbolic.Item;
      }
    }

    /// <summary>
    /// Same rule as ViewModelMatchesNode, held as a separate class.
    /// </summary>
    [Serializable]
    internal sealed class ViewModelMatchesNodeAlt : FSharpFunc<GraphObjectReferenceViewModel, bool>
    {
      public ObjectGraphNode objectGraphNode;

      [DebuggerNonUserCode]
      internal ViewModelMatchesNodeAlt(ObjectGraphNode objectGraphNode) => this.objectGraphNode = objectGraphNode;

      public override bool Invoke(GraphObjectReferenceViewModel x)
      {
        ObjectGraphNode viewModelNode = x.ObjectGraphNode;
        if (viewModelNode is ObjectGraphNode.Syntactic syntactic)
          return this.objectGraphNode is ObjectGraphNode.Syntactic targetSyntactic && ObjectReferenceEqualityComparer.Instance.Equals(syntactic.Item, targetSyntactic.Item);
        ObjectGraphNode.Symbolic symbolic = (ObjectGraphNode.Symbolic) viewModelNode;
        return this.objectGraphNode is ObjectGraphNode.Symbolic targetSymbolic && symbolic.Item == targetSymbolic.Item;
      }
    }

    /// <summary>
    /// Same rule as ViewModelMatchesNode, held as a third class.
    /// </summary>
    [Serializable]
    internal sealed class ViewModelMatchesNodeThird : FSharpFunc<GraphObjectReferenceViewModel, bool>
    {
      public ObjectGraphNode objectGraphNode;

      [DebuggerNonUserCode]
      internal ViewModelMatchesNodeThird(ObjectGraphNode objectGraphNode) => this.objectGraphNode = objectGraphNode;

      public override bool Invoke(GraphObjectReferenceViewModel x)
      {
        ObjectGraphNode viewModelNode = x.ObjectGraphNode;
        if (viewModelNode is ObjectGraphNode.Syntactic syntactic)
          return this.objectGraphNode is ObjectGraphNode.Syntactic targetSyntactic && ObjectReferenceEqualityComparer.Instance.Equals(syntactic.Item, targetSyntactic.Item);
        ObjectGraphNode.Symbolic symbolic = (ObjectGraphNode.Symbolic) viewModelNode;
        return this.objectGraphNode is ObjectGraphNode.Symbolic targetSymbolic && symbolic.Item == targetSymbolic.Item;
      }
    }

    /// <summary>
    /// Base for command closures that hold only the view model. Subclasses supply Invoke.
    /// </summary>
    [Serializable]
    internal abstract class DeferredCommandClosure<TArg> : FSharpFunc<TArg, Unit>
    {
      public ExploreTableRelationsViewModel @this;
    }
  }
}
