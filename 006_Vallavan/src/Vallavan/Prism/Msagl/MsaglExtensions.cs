/*
 * Adds helpers over MSAGL drawing objects and the WPF GraphViewer, several of which reach
 * non-public members by reflection. SetAttr copies selected attribute values into an existing Attr
 * object. TryGetUserData narrows user data to a type. TryGetFrameworkElement reads a private VNode
 * field, which SetCursor and SetToolTip use. The drag-marking methods invoke LayoutEditor methods
 * that findByName looks up by name once and caches lazily.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.FSharp.Core;
using Microsoft.Msagl.Drawing;
using Microsoft.Msagl.WpfGraphControl;
using System.Windows.Input;
using System.Windows;

namespace Vallavan.Prism.Msagl
{
  [AutoOpen]
  public static partial class MsaglExtensions
  {
    /// <summary>
    /// Each MethodInfo is resolved on the first read of .Value and then reused; its value is null
    /// when LayoutEditor has no non-public method of that name.
    /// </summary>
    private static readonly Lazy<MethodInfo> selectObjectForDragging =
      new Lazy<MethodInfo>(() => MsaglExtensions.findByName("SelectObjectForDragging"));

    private static readonly Lazy<MethodInfo> unselectObjectForDragging =
      new Lazy<MethodInfo>(() => MsaglExtensions.findByName("UnselectObjectForDragging"));

    private static readonly Lazy<MethodInfo> unselectEverything =
      new Lazy<MethodInfo>(() => MsaglExtensions.findByName("UnselectEverything"));

    /// <summary>
    /// Copies values one by one into the node's current Attr, so the node keeps its own attribute
    /// object and any property not listed stays as it was. A null attr, or a node whose Attr is
    /// null, changes nothing.
    /// </summary>
    public static void SetAttr(
      global::Microsoft.Msagl.Drawing.Node @this,
      global::Microsoft.Msagl.Drawing.NodeAttr attr)
    {
      if ((object) attr != null)
      {
        global::Microsoft.Msagl.Drawing.NodeAttr attr1 = @this.Attr;
        if ((object) attr1 != null)
        {
          ((AttributeBase) attr1).LineWidth = ((AttributeBase) attr).LineWidth;
          ((AttributeBase) attr1).Color = ((AttributeBase) attr).Color;
          attr1.FillColor = attr.FillColor;
          attr1.Shape = attr.Shape;
          attr1.LabelWidthToHeightRatio = attr.LabelWidthToHeightRatio;
          attr1.Padding = attr.Padding;
          attr1.ClusterLabelMargin = attr.ClusterLabelMargin;
          attr1.XRadius = attr.XRadius;
          attr1.YRadius = attr.YRadius;
        }
      }
    }

    /// <summary>
    /// Same in-place copy as the node overload, with the edge's arrowhead, length and separation
    /// values instead of shape and padding values.
    /// </summary>
    public static void SetAttr(global::Microsoft.Msagl.Drawing.Edge @this, global::Microsoft.Msagl.Drawing.EdgeAttr attr)
    {
      if ((object) attr != null)
      {
        global::Microsoft.Msagl.Drawing.EdgeAttr attr1 = @this.Attr;
        if ((object) attr1 != null)
        {
          ((AttributeBase) attr1).LineWidth = ((AttributeBase) attr).LineWidth;
          ((AttributeBase) attr1).Color = ((AttributeBase) attr).Color;
          attr1.ArrowheadAtSource = attr.ArrowheadAtSource;
          attr1.ArrowheadAtTarget = attr.ArrowheadAtTarget;
          attr1.ArrowheadLength = attr.ArrowheadLength;
          attr1.Length = attr.Length;
          attr1.Separation = attr.Separation;
        }
      }
    }

    /// <summary>
    /// Gives Some only when user data exists and is a Tag or derives from it; missing data and data
    /// of another type both give None.
    /// </summary>
    public static FSharpOption<Tag> TryGetUserData<Tag>(global::Microsoft.Msagl.Drawing.DrawingObject drawingObject)
    {
      FSharpValueOption<object> valueOption = MsaglActivePatterns.UserData(drawingObject);
      // Tag 1 is the ValueSome case of FSharpValueOption.
      if (valueOption.Tag == 1)
      {
        object userData = valueOption.Item;
        if (userData is Tag tag)
          return FSharpOption<Tag>.Some(tag);
        return null;
      }
      else
        return null;
    }

    /// <summary>
    /// Reads the non-public instance field fieldName from a VNode. Any other viewer object, such as
    /// an edge, gives ValueNone, as does a field value that is not a FrameworkElement.
    /// </summary>
    public static FSharpValueOption<FrameworkElement> TryGetFrameworkElement(
      IViewerObject @this,
      string fieldName)
    {
      VNode node = @this as VNode;
      if (node != null)
      {
        object obj = node.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue((object) node);
        FrameworkElement frameworkElement = obj as FrameworkElement;
        if (frameworkElement != null)
        {
          return FSharpValueOption<FrameworkElement>.NewValueSome(frameworkElement);
        }
        else
          return FSharpValueOption<FrameworkElement>.ValueNone;
      }
      else
        return FSharpValueOption<FrameworkElement>.ValueNone;
    }

    public static void SetCursor(IViewerObject @this, Cursor cursor)
    {
      // Sets the cursor on the element that draws the node's label; objects other than VNode are
      // left unchanged.
      FSharpValueOption<FrameworkElement> valueOption = MsaglExtensions.TryGetFrameworkElement(@this, "FrameworkElementOfNodeForLabel");
      if (valueOption.Tag == 1)
        valueOption.Item.Cursor = cursor;
    }

    public static void SetToolTip(IViewerObject @this, object value)
    {
      // The label element gets the tooltip value, while any tooltip on the boundary path element
      // is cleared, so only the label carries one.
      FSharpValueOption<FrameworkElement> valueOption = MsaglExtensions.TryGetFrameworkElement(@this, "FrameworkElementOfNodeForLabel");
      if (valueOption.Tag == 1)
        valueOption.Item.ToolTip = value;
      valueOption = MsaglExtensions.TryGetFrameworkElement(@this, "BoundaryPath");
      if (valueOption.Tag != 1)
        return;
      valueOption.Item.ToolTip = (object) null;
    }

    public static void SetObjectUnderMouseCursor(
      GraphViewer @this,
      IViewerObject viewerObject)
    {
      // ObjectUnderMouseCursor has a non-public setter, which GetSetMethod(true) returns.
      typeof (GraphViewer).GetProperty("ObjectUnderMouseCursor").GetSetMethod(true).Invoke((object) @this, new object[1]
      {
        viewerObject
      });
    }

    public static void RaiseLeftMouseUp(GraphViewer viewer)
    {
      // Builds a left-button-up event stamped with the current tick count and hands it straight to
      // the viewer's non-public OnMouseUp, acting as if the button were released; the event is not
      // routed through the element tree.
      MouseButtonEventArgs args = new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left);
      ((RoutedEventArgs) args).RoutedEvent = UIElement.MouseLeftButtonUpEvent;
      typeof (GraphViewer).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke((object) viewer, new object[1]
      {
        (object) args
      });
    }

    public static void AddPopupMenus(GraphViewer @this, params GraphNodeMenuItem[] items)
    {
      // Each item becomes a (Name, Action) tuple in the same order for PopupMenus; an empty array
      // adds no menu.
      if (items.Length > 0)
      {
        Tuple<string, VoidDelegate>[] menuItems = new Tuple<string, VoidDelegate>[items.Length];
        for (int index = 0; index < menuItems.Length; ++index)
          menuItems[index] = new Tuple<string, VoidDelegate>(items[index].Name, items[index].Action);
        @this.PopupMenus(menuItems);
      }
    }

    /// <summary>
    /// Adds the object to the layout editor's drag group through its non-public selection method.
    /// </summary>
    public static void MarkForDragging(LayoutEditor @this, IViewerObject viewerObject)
    {
      MsaglExtensions.LayoutEditor_SelectObjectForDragging.Value.Invoke((object) @this, new object[1]
      {
        (object) viewerObject
      });
    }

    public static void UnmarkForDragging(LayoutEditor @this, IViewerObject viewerObject)
    {
      // Reverses MarkForDragging by invoking the non-public unselect method with the same object.
      MsaglExtensions.LayoutEditor_UnselectObjectForDragging.Value.Invoke((object) @this, new object[1]
      {
        (object) viewerObject
      });
    }

    internal static Lazy<MethodInfo> LayoutEditor_SelectObjectForDragging
    {
      get
      {
        return MsaglExtensions.selectObjectForDragging;
      }
    }

    internal static Lazy<MethodInfo> LayoutEditor_UnselectObjectForDragging
    {
      get
      {
        return MsaglExtensions.unselectObjectForDragging;
      }
    }

    internal static Lazy<MethodInfo> LayoutEditor_UnselectEverything
    {
      get
      {
        return MsaglExtensions.unselectEverything;
      }
    }

    /// <summary>
    /// Matches names exactly and ordinally, and returns the first non-public instance method found
    /// or null; other overloads with the same name are ignored.
    /// </summary>
    internal static MethodInfo findByName(string name)
    {
      return typeof (global::Microsoft.Msagl.Drawing.LayoutEditor)
        .GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
        .Where(m => string.Equals(m.Name, name))
        .FirstOrDefault();
    }
  }
}
