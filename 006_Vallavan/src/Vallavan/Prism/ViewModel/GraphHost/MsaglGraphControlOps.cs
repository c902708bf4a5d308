/*
 * Helpers for a graph host that reaches its PrismGraphControl only through a weak reference, plus
 * hover highlighting and hit testing on the MSAGL viewer. The resolve functions turn the weak
 * reference into the control or its GraphViewer and either throw or return None when it is gone.
 * beginNodeHover and beginEdgeHover recolour an element and hand back its earlier attributes, and
 * restoreSavedAttr later writes those back, so the two calls bracket a hover.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Quotations;
using Microsoft.Msagl.WpfGraphControl;
using Microsoft.Msagl.Drawing;
using Vallavan.Prism.Msagl;
using Vallavan.Prism.Mvvm;
using System.Drawing.Drawing2D;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows;
using Shape = System.Windows.Shapes.Shape;
using System.Reflection;
using Microsoft.Msagl.Core.Routing;

namespace Vallavan.Prism.ViewModel.GraphHost
{
  [CompilationMapping(SourceConstructFlags.Module)]
  [RequireQualifiedAccess]
  public static class MsaglGraphControlOps
  {
    /// <summary>
    /// Throwing variant for callers that need the control: a collected control raises an exception
    /// instead of yielding null.
    /// </summary>
    public static GraphViewer resolveViewer(WeakReference<PrismGraphControl> controlRef)
    {
      PrismGraphControl prismGraphControl;
      bool trueOrFalse = controlRef.TryGetTarget(out prismGraphControl);
      if (!trueOrFalse)
      {
        throw new Exception("Could not access PrismGraphControl. Garbage collected or otherwise gone.");
      }
      return prismGraphControl.GraphViewer;
    }

    /// <summary>
    /// Returns None (null) when the control has been collected, or when the control or its viewer
    /// is null, so callers can skip the work quietly.
    /// </summary>
    public static FSharpOption<GraphViewer> tryResolveViewer(WeakReference<PrismGraphControl> controlRef)
    {
      PrismGraphControl prismGraphControl;
      if (controlRef.TryGetTarget(out prismGraphControl) && prismGraphControl != null && prismGraphControl.GraphViewer != null)
      {
        return FSharpOption<GraphViewer>.Some(prismGraphControl.GraphViewer);
      }
      return null;
    }

    public static FSharpOption<PrismGraphControl> tryResolveControl(WeakReference<PrismGraphControl> controlRef)
    {
      PrismGraphControl prismGraphControl;
      if (controlRef.TryGetTarget(out prismGraphControl) && prismGraphControl != null)
      {
        return FSharpOption<PrismGraphControl>.Some(prismGraphControl);
      }
      return null;
    }

    /// <summary>
    /// Writes a saved attribute copy back onto a node or edge; None, a null object and any other
    /// kind of drawing object do nothing. The saved value is cast to NodeAttr or EdgeAttr to match
    /// the object, so it must come from the same kind of element it is restored to.
    /// </summary>
    public static void restoreSavedAttr(DrawingObject drawingObject, FSharpOption<AttributeBase> savedAttr)
    {
      if (savedAttr == null)
      {
        return;
      }
      FSharpOption<AttributeBase> fSharpOption = savedAttr;
      AttributeBase value = fSharpOption.Value;
      if (drawingObject != null)
      {
        if (drawingObject is Node)
        {
          global::Vallavan.Prism.Msagl.MsaglExtensions.SetAttr((Node)drawingObject, (NodeAttr)value);
          return;
        }
        if (drawingObject is Edge)
        {
          global::Vallavan.Prism.Msagl.MsaglExtensions.SetAttr((Edge)drawingObject, (EdgeAttr)value);
          return;
        }
      }
    }

    /// <summary>
    /// Draws the node under the cursor in the hover colour with a thicker line and returns a copy
    /// of its attributes before the change, for restoreSavedAttr. A node drawn as a card
    /// (nodeCards) keeps its look, and None is returned.
    /// </summary>
    public static FSharpOption<AttributeBase> beginNodeHover(Node node, Microsoft.Msagl.Drawing.Color color, double extraLineWidth, bool nodeCards)
    {
      // A node that has no attributes is also left alone, so there is nothing to restore.
      if (nodeCards || node.Attr == null)
      {
        return null;
      }
      // The copy is taken before any change, so the restore brings back the original colour and
      // width rather than the hover values.
      NodeAttr saved = node.Attr.Clone();
      node.Attr.Color = color;
      // For example, a line width of 1 with extraLineWidth 2 becomes 3 and returns to 1 on
      // restore.
      node.Attr.LineWidth += extraLineWidth;
      return FSharpOption<AttributeBase>.Some(saved);
    }

    /// <summary>
    /// Draws the edge under the cursor in the hover colour and returns a copy of its attributes
    /// before the change.
    /// </summary>
    public static FSharpOption<AttributeBase> beginEdgeHover(Edge edge, Microsoft.Msagl.Drawing.Color color)
    {
      // Unlike the node version there is no null or card check here, so edge.Attr must be present.
      EdgeAttr saved = edge.Attr.Clone();
      edge.Attr.Color = color;
      return FSharpOption<AttributeBase>.Some(saved);
    }

    /// <summary>
    /// The node or edge under the viewer's mouse cursor (see cursorObjectUnderMouse).
    /// </summary>
    public static CursorObject resolveCursor(GraphViewer viewer)
    {
      return cursorObjectUnderMouse(viewer, null);
    }

    /// <summary>
    /// Reports a node only when its UserData is set, and an edge only when both of its end nodes
    /// carry UserData; anything else under the cursor, including nothing, yields CursorObject.None.
    /// </summary>
    internal static CursorObject cursorObjectUnderMouse(GraphViewer viewer, Unit unitVar)
    {
      IViewerObject objectUnderMouseCursor = viewer.ObjectUnderMouseCursor;
      IViewerNode viewerNode = objectUnderMouseCursor as IViewerNode;
      if (viewerNode != null)
      {
        IViewerNode viewerNode2 = viewerNode;
        Node node = viewerNode2.Node;
        if (node != null && node.UserData != null)
        {
          return CursorObject.NewNode(viewerNode2.Node);
        }
        return CursorObject.None;
      }
      IViewerEdge viewerEdge = objectUnderMouseCursor as IViewerEdge;
      if (viewerEdge != null)
      {
        IViewerEdge viewerEdge2 = viewerEdge;
        Edge edge = viewerEdge2.Edge;
        if (edge.SourceNode != null && edge.SourceNode.UserData != null && edge.TargetNode != null && edge.TargetNode.UserData != null)
        {
          return CursorObject.NewEdge(edge);
        }
        return CursorObject.None;
      }
      return CursorObject.None;
    }
  }
}
