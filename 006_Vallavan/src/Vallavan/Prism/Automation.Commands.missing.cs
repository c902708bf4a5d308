using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm;
using IViewerObject = Microsoft.Msagl.Drawing.IViewerObject;

namespace Vallavan.Prism
{
  // Graph-node lookups and the tooltip helper the automation commands use.
  public static partial class WindowInteraction
  {
    /// <summary>
    /// The graph node whose (visible) label shows the id, on any graph control of the window:
    /// its control, its viewer object and its label element.
    /// </summary>
    internal static FSharpOption<Tuple<PrismGraphControl, IViewerObject, FrameworkElement>> tryFindGraphNode(string id, Window window)
    {
      var nodes = ListModule.OfSeq(
        visualsOf(window)
          .Select(visual => ChooseGraphControl.Instance.Invoke(visual))
          .Where(control => control != null)
          .SelectMany(control => control.Value.GraphViewer.Entities
            .Select(entity => new ChooseVisibleLabel(control.Value).Invoke(entity))
            .Where(node => node != null)
            .Select(node => node.Value)));
      return FindNode(nodes, id);
    }

    /// <summary>
    /// For an unscoped <c>text:</c> target that a graph node shows: highlights the node as the
    /// mouse would (the control is remembered in hovered) and gives its control and label element.
    /// None for any other target.
    /// </summary>
    internal static FSharpOption<Tuple<PrismGraphControl, FrameworkElement>> tryHoverGraphNode(string target, FSharpOption<ElementScope> scope, Window window)
    {
      if (scope != null || !target.StartsWith("text:", StringComparison.Ordinal))
        return null;
      var node = tryFindGraphNode(target.Substring(5), window);
      if (node == null)
        return null;
      var (control, entity, label) = node.Value;
      Msagl.MsaglExtensions.highlight(control.GraphViewer, entity);
      hovered.Add(control);
      return FSharpOption<Tuple<PrismGraphControl, FrameworkElement>>.Some(Tuple.Create(control, label));
    }

    /// <summary>
    /// The tooltip to show for a tooltip value: an existing ToolTip as it is, any other content
    /// wrapped in a new one that is set on the element that owns the content.
    /// </summary>
    internal static ToolTip toolTipOf(object content, FSharpFunc<Unit, DependencyObject> owner) =>
      toolTipFor(content, FuncConvert.FromAction<ToolTip>(toolTip =>
      {
        switch (owner.Invoke(null))
        {
          case FrameworkElement element:
            element.ToolTip = toolTip;
            break;
          case FrameworkContentElement contentElement:
            contentElement.ToolTip = toolTip;
            break;
        }
      }));
  }

  /// <summary>The automation's mouse gestures on a graph control.</summary>
  public static class PrismGraphControlAutomation
  {
    /// <summary>A right mouse button release on the control, as the viewer receives it over what it hovers.</summary>
    public static void RaiseRightMouseUp(this PrismGraphControl control) =>
      control.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Right)
      {
        RoutedEvent = UIElement.MouseRightButtonUpEvent,
        Source = control,
      });
  }
}
