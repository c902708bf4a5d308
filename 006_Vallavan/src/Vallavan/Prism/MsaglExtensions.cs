/*
 * Extension methods that reach non-public members of the MSAGL WPF viewer and layout editor
 * through reflection. They read a named private field of a VNode as a WPF element, set the
 * viewer's object under the mouse cursor, and call its protected mouse-up handler with a
 * synthesized left-button release. LayoutEditor methods are looked up by name once and cached. Two
 * Copy overloads move selected rendering attributes from a NodeAttr or EdgeAttr onto an existing
 * node or edge.
 */
using Microsoft.FSharp.Core;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Microsoft.Msagl.Drawing;
using Microsoft.Msagl.WpfGraphControl;
using Mouse = System.Windows.Input.Mouse;

namespace Vallavan.Prism;

public static class MsaglExtensions
{
    /// <summary>
    /// Yields ValueSome only when the object is a VNode, the named field exists, and its current
    /// value is a FrameworkElement; every other case, including a null field value, yields
    /// ValueNone.
    /// </summary>
    public static FSharpValueOption<FrameworkElement> Label(this IViewerObject @this, string fieldName) {
        var flags = BindingFlags.Instance | BindingFlags.NonPublic;
        var nvo = @this as VNode;
        if (nvo != null) {
            var value = nvo;
            // The lookup uses the runtime type, so a private field declared only on a base class
            // of that type is not found.
            var field = ((object)value).GetType().GetField(fieldName, flags);
            
            if (field == null) {
                return FSharpValueOption<FrameworkElement>.ValueNone;
            }

            var valueobj = field.GetValue(value);
            var frameworkElement = valueobj as FrameworkElement;
            if (frameworkElement != null) {
                var element = frameworkElement;
                return FSharpValueOption<FrameworkElement>.NewValueSome(element);
            }

            return FSharpValueOption<FrameworkElement>.ValueNone;
        }

        return FSharpValueOption<FrameworkElement>.ValueNone;
    }

    /// <summary>
    /// Matches names exactly and case-sensitively and returns null when nothing matches; with
    /// overloads, which one comes first follows GetMethods order, which is not fixed.
    /// </summary>
    internal static MethodInfo findByName(string name) {
        return typeof(LayoutEditor).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Where((MethodInfo m) => string.Equals(((MemberInfo)m).Name, name)).FirstOrDefault();
    }

    /// <summary>
    /// Select an object that is being dragged.
    /// </summary>
    public static void SelectObjectForDragging(this GraphViewer @this, IViewerObject viewerObject) {
        // GetSetMethod(true) also returns a non-public setter, so the property is assigned even
        // though the viewer does not expose that setter publicly.
        var res = typeof(GraphViewer).GetProperty("ObjectUnderMouseCursor").GetSetMethod(true).Invoke(@this, new object[1] { viewerObject });
    }

    /// <summary>
    /// Simulate a Mouse-Up event.
    /// </summary>
    public static void SimulateMouseUp(this GraphViewer @this) {
        // The current tick count serves as the event timestamp, so the synthetic release looks
        // recent to the handler.
        var args = new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left);
        // Without this the arguments would not be marked as a left-button-up event.
        args.RoutedEvent = UIElement.MouseLeftButtonUpEvent;
        // Calling OnMouseUp directly runs the viewer's own handler without routing the event
        // through the visual tree.
        var res = typeof(GraphViewer).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(@this, new object[1] { args });
    }

    /// <summary>
    /// Copy the rendering attributes of <paramref name="attr" /> onto this node.
    /// </summary>
    public static void Copy(this Node @this, NodeAttr attr) {
        // A missing attribute object on either side turns the copy into a no-op instead of
        // throwing.
        if (attr == null || @this.Attr == null) {
            return;
        }
        // Only these nine properties are copied; the label and any other attributes keep their
        // current values.
        @this.Attr.ClusterLabelMargin = attr.ClusterLabelMargin;
        @this.Attr.Color = attr.Color;
        @this.Attr.FillColor = attr.FillColor;
        @this.Attr.LabelWidthToHeightRatio = attr.LabelWidthToHeightRatio;
        @this.Attr.LineWidth = attr.LineWidth;
        @this.Attr.Padding = attr.Padding;
        @this.Attr.Shape = attr.Shape;
        @this.Attr.XRadius = attr.XRadius;
        @this.Attr.YRadius = attr.YRadius;
    }

    /// <summary>
    /// Copy the rendering attributes of <paramref name="attr" /> onto this edge.
    /// </summary>
    public static void Copy(this Edge @this, EdgeAttr attr) {
        if (attr == null || @this.Attr == null) {
            return;
        }
        // Only these seven properties are copied; the edge's label and other attributes stay
        // unchanged.
        @this.Attr.Color = attr.Color;
        @this.Attr.LineWidth = attr.LineWidth;
        @this.Attr.ArrowheadAtSource = attr.ArrowheadAtSource;
        @this.Attr.ArrowheadAtTarget = attr.ArrowheadAtTarget;
        @this.Attr.ArrowheadLength = attr.ArrowheadLength;
        @this.Attr.Length = attr.Length;
        @this.Attr.Separation = attr.Separation;
    }

    /// <summary>
    /// Simple getter for embedded reflection calls.
    /// </summary>
    internal static Lazy<MethodInfo> LayoutEditor_SelectObjectForDragging { get; } =
        new Lazy<MethodInfo>(delegate {
            // The lookup runs once, on the first read of Value, and its result may be null.
            return findByName("SelectObjectForDragging");
        });

    /// <summary>
    /// Simple getter for embedded reflection calls.
    /// </summary>
    internal static Lazy<MethodInfo> LayoutEditor_UnselectObjectForDragging { get; } =
        new Lazy<MethodInfo>(delegate {
            return findByName("UnselectObjectForDragging");
        });

    /// <summary>
    /// Simple getter for embedded reflection calls.
    /// </summary>
    internal static Lazy<MethodInfo> LayoutEditor_UnselectEverything { get; } =
        new Lazy<MethodInfo>(delegate {
            return findByName("UnselectEverything");
        });
}
