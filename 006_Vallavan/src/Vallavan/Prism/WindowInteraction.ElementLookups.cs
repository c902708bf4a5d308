/*
 * Finds elements in a running WPF window and turns them into actions that a script can run: list
 * rows or lines a given distance from the selection, menu items by header text, graph nodes and
 * arrows in a PrismGraphControl, and click, toggle, expand, select or mouse-down actions reached
 * through UI Automation patterns or attached triggers. Many lookups return an F# option, with null
 * standing for None, so callers can try one strategy after another. The action builders return a
 * deferred function and do not act at once. Failed lookups that a script should hear about throw
 * an Exception naming the list or nodes involved. Several results feed shared state: FindArrow
 * highlights an edge and records its control in hovered, and closeStrayToolTips spares any tooltip
 * listed in openToolTips.
 */
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Reflection;
using System.Windows.Data;
using System.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using static System.Math;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using static Microsoft.FSharp.Collections.ListModule;
using System;
using System.Globalization;
using System.Windows;
using Microsoft.Msagl.Drawing;
using Microsoft.Msagl.WpfGraphControl;
using System.Windows.Media.TextFormatting;
using System.Windows.Documents;
using Microsoft.Xaml.Behaviors;
using Mvvm = Vallavan.Prism.Mvvm;
using Msagl = Vallavan.Prism.Msagl;

namespace Vallavan.Prism
{
  public static partial class WindowInteraction
  {
    public static void closeStrayToolTips()
    {
      // Searches the root visual of every PresentationSource, so tooltips in popups and other
      // windows are checked as well as the main window.
      FSharpFunc<DependencyObject, FSharpFunc<int, FSharpOption<ToolTip>>> findToolTip = WindowInteraction.FindToolTip.Instance;
      FSharpList<PresentationSource> fSharpList = SeqModule.ToList<PresentationSource>(SeqModule.Cast<PresentationSource>((IEnumerable)PresentationSource.CurrentSources));

      // Walks the F# list by hand: an empty list has a null TailOrNull, so the loop stops once
      // only the empty tail remains, and each pass moves fSharpList on to its tail.
      for (var rest = fSharpList.TailOrNull; rest != null; rest = fSharpList.TailOrNull)
      {
        PresentationSource source = fSharpList.HeadOrDefault;
        // Sources whose RootVisual is null are skipped; the search starts at depth 0.
        FSharpOption<ToolTip> found = source.RootVisual == null ? null : FSharpFunc<Visual, int>.InvokeFast<FSharpOption<ToolTip>>((FSharpFunc<Visual, FSharpFunc<int, FSharpOption<ToolTip>>>)new WindowInteraction.FindToolTipInVisual(findToolTip), source.RootVisual, 0);
        if (found != null)
        {
          ToolTip toolTip = found.Value;
          // A tooltip is closed only if it is open and no entry in openToolTips holds it.
          if (toolTip.IsOpen && !SeqModule.Exists<Tuple<ToolTip, SizeChangedEventHandler>>(
            (FSharpFunc<Tuple<ToolTip, SizeChangedEventHandler>, bool>)new WindowInteraction.IsTracked(toolTip), openToolTips))
          {
            toolTip = found.Value;
            toolTip.IsOpen = false;
          }
        }
        fSharpList = rest;
      }

    }
    internal static IEnumerable<DependencyObject> visualsOf(DependencyObject visual)
    {
      return new WindowInteraction.VisualsOfEnumerator(visual, 0, null);
    }
    /// <summary>
    /// Returns the first node tuple that IsNodeNamed accepts for target, or None when no node
    /// matches or the list is empty.
    /// </summary>
    internal static FSharpOption<Tuple<Mvvm.PrismGraphControl, IViewerObject, FrameworkElement>> FindNode(FSharpList<Tuple<Mvvm.PrismGraphControl, IViewerObject, FrameworkElement>> nodes, string target) => ListModule.TryFind<Tuple<Mvvm.PrismGraphControl, IViewerObject, FrameworkElement>>((FSharpFunc<Tuple<Mvvm.PrismGraphControl, IViewerObject, FrameworkElement>, bool>)new WindowInteraction.IsNodeNamed(target), nodes);
    /// <summary>
    /// Gives the number of lines item i occupies: an ILineItem's LineCount when it exceeds 1,
    /// otherwise 1. Any item that is not an ILineItem counts as one line.
    /// </summary>
    internal static int lineCount(System.Windows.Controls.Primitives.Selector list, int i)
    {
      object item = list.Items[i];
      Mvvm.Interfaces.ILineItem lineItem = item as Mvvm.Interfaces.ILineItem;
      if (lineItem != null)
      {
        int lineCount = lineItem.LineCount;
        if (1 < lineCount)
        {
          return lineCount;
        }
        return 1;
      }
      return 1;
    }
    internal static FSharpList<FrameworkElement> freeFormElements(int offset, string listId, System.Windows.Controls.Primitives.Selector list, Unit unitVar0)
    {
      int num = list.SelectedIndex;
      object selectedItem = list.SelectedItem;
      Mvvm.Interfaces.ILineItem lineItem = selectedItem as Mvvm.Interfaces.ILineItem;
      int num3;
      // A negative SelectedLine means no line is chosen, so counting starts from the item's first
      // line.
      if (lineItem != null && lineItem.SelectedLine >= 0)
      {
        num3 = lineItem.SelectedLine;
      }
      else
      {
        num3 = 0;
      }
      int num4 = 1;
      for (int num5 = Abs(offset); num4 <= num5; num4++)
      {
        if (offset > 0)
        {
          if (num3 + 1 < WindowInteraction.lineCount(list, num))
          {
            num3++;
          }
          else
          {
            num++;
            num3 = 0;
          }
        }
        else if (num3 > 0)
        {
          num3--;
        }
        else
        {
          num--;
          num3 = ((num >= 0) ? (WindowInteraction.lineCount(list, num) - 1) : 0);
        }
      }
      // With virtualization, off-screen items have no container. ScrollIntoView followed by
      // UpdateLayout makes the ListBox generate the container now, so the second
      // ContainerFromIndex call below can find it.
      if (list.ItemContainerGenerator.ContainerFromIndex(num) == null)
      {
        ListBox listBox = list as ListBox;
        if (listBox != null)
        {
          bool inRange;
          if (num >= 0)
          {
            inRange = num < ((CollectionView)(listBox.Items)).Count;
          }
          else
          {
            inRange = false;
          }
          if (inRange)
          {
            listBox.ScrollIntoView(listBox.Items[num]);
            listBox.UpdateLayout();
          }
        }
      }
      DependencyObject dependencyObject = list.ItemContainerGenerator.ContainerFromIndex(num);
      FrameworkElement row = dependencyObject as FrameworkElement;
      if (row != null)
      {
        selectedItem = list.Items[num];
        lineItem = selectedItem as Mvvm.Interfaces.ILineItem;
        if (lineItem != null)
        {
          // For line items, only the chosen line inside the row is returned. A missing line is an
          // error; the code does not fall back to the whole row.
          FSharpOption<FrameworkElement> line = WindowCapture.lineOfRow(row, num3);
          if (line != null)
          {
            return FSharpList<FrameworkElement>.Cons(line.Value, FSharpList<FrameworkElement>.Empty);
          }
          string lineMessage = "'" + listId + "' has no line " + offset.ToString((string)null, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture) + " from its selected one";
          throw new Exception(lineMessage);
        }
        return FSharpList<FrameworkElement>.Cons(row, FSharpList<FrameworkElement>.Empty);
      }
      FSharpOption<FrameworkElement> standIn;
      if (num >= 0 && num < ((CollectionView)(list.Items)).Count)
      {
        standIn = WindowCapture.standInOf(list, list.Items[num]);
      }
      else
      {
        standIn = null;
      }
      if (standIn != null)
      {
        return FSharpList<FrameworkElement>.Cons(standIn.Value, FSharpList<FrameworkElement>.Empty);
      }
      string text2 = "'" + listId + "' has no realized item " + offset.ToString((string)null, (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture) + " from its selected one";
      throw new Exception(text2);
    }
    /// <summary>
    /// Returns the header as plain text. Every underscore is removed from strings and AccessText,
    /// so "_File" gives "File". A TextBlock's inlines are read through a TextRange. Any other
    /// header type gives an empty string.
    /// </summary>
    internal static string headerText(System.Windows.Controls.MenuItem item)
    {
      object header = item.Header;
      if (header is string text)
      {
        return text.Replace("_", "");
      }
      if (header is System.Windows.Controls.AccessText accessText)
      {
        return accessText.Text.Replace("_", "");
      }
      if (header is System.Windows.Controls.TextBlock textBlock)
      {
        return new TextRange(textBlock.ContentStart, textBlock.ContentEnd).Text;
      }
      return "";
    }
    internal static IEnumerable<object> selfAndLogicalAncestors(object node)
    {
      return new WindowInteraction.LogicalAncestorsEnumerator(node, null, null, 0, null);
    }
    internal static FSharpOption<System.Windows.Controls.MenuItem> menuChildNamed(System.Windows.Controls.ItemCollection items, string segment)
    {
      // Items are cast to object, so separators and bound data objects also reach MenuItemNamed.
      // The first item it maps to a MenuItem wins.
      return SeqModule.TryPick<object, System.Windows.Controls.MenuItem>((FSharpFunc<object, FSharpOption<System.Windows.Controls.MenuItem>>)new WindowInteraction.MenuItemNamed(segment), SeqModule.Cast<object>((IEnumerable)items));
    }
    /// <summary>
    /// Builds a predicate that accepts an edge joining from to to. FindArrow calls it with the
    /// nodes swapped to test the reverse direction.
    /// </summary>
    internal static FSharpFunc<IViewerEdge, bool> oneArrow(IViewerObject from, IViewerObject to)
    {
      return new WindowInteraction.ArrowBetween(from, to);
    }
    /// <summary>
    /// Returns true at the first edge the predicate accepts and false for an empty list. The loop
    /// stands in for recursion by moving list on to its tail.
    /// </summary>
    internal static bool hasArrow(FSharpFunc<IViewerEdge, bool> predicate, FSharpList<IViewerEdge> list)
    {
      for (; ; )
      {
        bool result;
        if (list.TailOrNull != null)
        {
          FSharpList<IViewerEdge> current = list;
          FSharpList<IViewerEdge> rest = current.TailOrNull;
          IViewerEdge edge = current.HeadOrDefault;
          if (predicate.Invoke(edge))
          {
            result = true;
          }
          else
          {
            list = rest;
            continue;
          }
        }
        else
        {
          result = false;
        }
        return result;
      }
    }
    /// <summary>
    /// Finds the edge from sourceNode to destinationNode among the graph viewer's entities. It
    /// returns the control, the edge's drawn Path and the screen point halfway along it, and
    /// highlights the edge as a side effect.
    /// </summary>
    internal static FSharpOption<Tuple<Mvvm.PrismGraphControl, Path, System.Windows.Point>> FindArrow(string source, string destination, IViewerObject sourceNode, IViewerObject destinationNode, Mvvm.PrismGraphControl control, Unit unit)
    {
      FSharpList<IViewerEdge> fSharpList = SeqModule.ToList<IViewerEdge>(SeqModule.Choose<IViewerObject, IViewerEdge>((FSharpFunc<IViewerObject, FSharpOption<IViewerEdge>>)WindowInteraction.AsEdge.Instance, control.GraphViewer.Entities));
      FSharpOption<IViewerEdge> fSharpOption = ListModule.TryFind<IViewerEdge>(WindowInteraction.oneArrow(sourceNode, destinationNode), fSharpList);
      if (fSharpOption == null)
      {
        // Checked only after the forward search fails, so that an arrow drawn the other way gets
        // its own message rather than "no arrow".
        FSharpFunc<IViewerEdge, bool> predicate = WindowInteraction.oneArrow(destinationNode, sourceNode);
        if (WindowInteraction.hasArrow(predicate, fSharpList))
        {
          string text = "The arrow between '" + source + "' and '" + destination + "' points from '" + destination + "'";
          throw new Exception(text);
        }
        string text2 = "No arrow from '" + source + "' to '" + destination + "' in the graph";
        throw new Exception(text2);
      }

      IViewerEdge edge = fSharpOption.Value;
      // Reads the edge's Path through the non-public CurvePath property, since the edge exposes no
      // public drawn shape.
      Path path = (Path)edge.GetType().GetProperty("CurvePath", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(edge);
      // 0.5 picks the point halfway along the flattened curve's length, a spot that lies on the
      // arrow itself.
      path.Data.GetFlattenedPathGeometry().GetPointAtFractionLength(0.5, out System.Windows.Point loc, out System.Windows.Point vec);
      PresentationSource presentationSource = PresentationSource.FromVisual(path);
      Matrix matrix;
      if (presentationSource == null)
      {
        matrix = Matrix.Identity;
      }
      else
      {
        // PointToScreen yields device pixels. TransformFromDevice converts them to
        // device-independent units, e.g. 150 pixels at 150% scaling becomes 100. Without a source,
        // the point is used as is.
        matrix = presentationSource.CompositionTarget.TransformFromDevice;
      }
      Msagl.MsaglExtensions.highlight(control.GraphViewer, edge);
      // The control is recorded in hovered after its edge is highlighted.
      hovered.Add(control);
      return FSharpOption<Tuple<Mvvm.PrismGraphControl, Path, System.Windows.Point>>.Some(Tuple.Create(control, path, matrix.Transform(path.PointToScreen(loc))));
    }
    /// <summary>
    /// Places a popup at anchor but keeps it inside area. For example, with anchor.X 900, width 200
    /// and right edge 1000, x becomes max(Left, 800) = 800.
    /// </summary>
    internal static void setPosition(FrameworkElement popup, FSharpFunc<double, FSharpFunc<double, Unit>> setOffsets, System.Windows.Point anchor, double above, Rect area, Unit unitVar0)
    {
      double x;
      if (anchor.X + popup.ActualWidth > area.Right)
      {
        x = Math.Max(area.Left, area.Right - popup.ActualWidth);
      }
      else
      {
        x = anchor.X;
      }
      double y;
      if (anchor.Y + popup.ActualHeight > area.Bottom)
      {
        // When the popup would run past the bottom, it is placed above: its bottom goes to above,
        // e.g. above 500 and height 120 give y 380.
        y = above - popup.ActualHeight;
      }
      else
      {
        y = anchor.Y;
      }
      FSharpFunc<double, double>.InvokeFast<Unit>(setOffsets, x, y);
    }
    /// <summary>
    /// Reuses current when it is already a ToolTip. Otherwise it wraps current as the content of a
    /// new ToolTip and passes that to assign, so the caller can store it. assign runs only when a
    /// new ToolTip is made.
    /// </summary>
    internal static ToolTip toolTipFor(object current, FSharpFunc<ToolTip, Unit> assign)
    {
      ToolTip toolTip = current as ToolTip;
      ToolTip result;
      if (toolTip != null)
      {
        result = toolTip;
        return result;
      }
      object content = current;
      ToolTip toolTip2 = new  ToolTip();
      ((ContentControl)toolTip2).Content = content;
      result = toolTip2;
      assign.Invoke(result);
      return result;
    }
    /// <summary>
    /// Yields None when the peer does not support the Invoke pattern, so callers can try another
    /// kind of action.
    /// </summary>
    internal static FSharpOption<FSharpFunc<Unit, Unit>> invokeClickOf(AutomationPeer peer, Unit unitVar0)
    {
      object pattern = peer.GetPattern(PatternInterface.Invoke);
      IInvokeProvider invoke = pattern as IInvokeProvider;
      if (invoke != null)
      {
        return FSharpOption<FSharpFunc<Unit, Unit>>.Some((FSharpFunc<Unit, Unit>)new WindowInteraction.InvokeAction(invoke));
      }
      return null;
    }
    /// <summary>
    /// For a ButtonBase owner, the non-public OnClick runs by reflection, which raises Click and
    /// runs any bound command as a real click does. ToggleButton's OnClick also flips the state.
    /// Other owners are flipped through the Toggle pattern alone.
    /// </summary>
    internal static void activate(AutomationPeer peer, IToggleProvider provider, Unit unitVar0)
    {
      UIElementAutomationPeer automationPeer = peer as UIElementAutomationPeer;
      if (automationPeer != null)
      {
        object owner = automationPeer.Owner;
        if (owner is ButtonBase)
        {
          typeof(ButtonBase).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(automationPeer.Owner, Array.Empty<object>());
          return;
        }
      }
      provider.Toggle();
    }
    /// <summary>
    /// Returns None unless the peer supports Toggle. The action captures toggleOn together with the
    /// peer and provider.
    /// </summary>
    internal static FSharpOption<FSharpFunc<Unit, Unit>> setState(FSharpOption<bool> toggleOn, AutomationPeer peer, Unit unitVar0)
    {
      object pattern = peer.GetPattern(PatternInterface.Toggle);
      IToggleProvider toggle = pattern as IToggleProvider;
      if (toggle != null)
      {
        return FSharpOption<FSharpFunc<Unit, Unit>>.Some((FSharpFunc<Unit, Unit>)new WindowInteraction.ToggleAction(toggleOn, peer, toggle));
      }
      return null;
    }
    /// <summary>
    /// Returns None unless the peer supports ExpandCollapse. The action receives toggleOn and the
    /// provider.
    /// </summary>
    internal static FSharpOption<FSharpFunc<Unit, Unit>> setExpanded(FSharpOption<bool> toggleOn, AutomationPeer peer, Unit unitVar0)
    {
      object pattern = peer.GetPattern(PatternInterface.ExpandCollapse);
      IExpandCollapseProvider toggle = pattern as IExpandCollapseProvider;
      if (toggle != null)
      {
        return FSharpOption<FSharpFunc<Unit, Unit>>.Some((FSharpFunc<Unit, Unit>)new WindowInteraction.ExpandAction(toggleOn, toggle));
      }
      return null;
    }
    internal static FSharpOption<FSharpFunc<Unit, Unit>> selectClickOf(AutomationPeer peer, Unit unitVar0)
    {
      object pattern = peer.GetPattern(PatternInterface.SelectionItem);
      ISelectionItemProvider select = pattern as ISelectionItemProvider;
      if (select != null)
      {
        return FSharpOption<FSharpFunc<Unit, Unit>>.Some((FSharpFunc<Unit, Unit>)new WindowInteraction.SelectAction(select));
      }
      return null;
    }
    /// <summary>
    /// Tries element first and then its ancestors in the order selfAndAncestors gives. The first
    /// one for which SelectOfAncestor yields an action is used.
    /// </summary>
    internal static FSharpOption<FSharpFunc<Unit, Unit>> selectOf(FrameworkElement element, Unit unitVar0) => SeqModule.TryPick<DependencyObject, FSharpFunc<Unit, Unit>>((FSharpFunc<DependencyObject, FSharpOption<FSharpFunc<Unit, Unit>>>)WindowInteraction.SelectOfAncestor.Instance, selfAndAncestors(element));
    internal static bool hasMouseHandler(DependencyObject candidate)
    {
      // Counts only Microsoft.Xaml.Behaviors triggers accepted by IsMouseTrigger. Plain
      // routed-event handlers are not seen here.
      Microsoft.Xaml.Behaviors.TriggerCollection triggers = Microsoft.Xaml.Behaviors.Interaction.GetTriggers(candidate);
      return SeqModule.Exists<Microsoft.Xaml.Behaviors.TriggerBase>((FSharpFunc<Microsoft.Xaml.Behaviors.TriggerBase, bool>)WindowInteraction.IsMouseTrigger.Instance, triggers);
    }
    internal static FSharpOption<DependencyObject> ancestorWith(FrameworkElement element, FSharpFunc<DependencyObject, bool> listens, Unit unitVar0) => SeqModule.TryPick<DependencyObject, DependencyObject>((FSharpFunc<DependencyObject, FSharpOption<DependencyObject>>)new WindowInteraction.ListeningAncestor(listens), selfAndAncestors(element));
    internal static FSharpOption<FSharpFunc<Unit, Unit>> mouseDownOf(FrameworkElement element, Unit unitVar0)
    {
      FSharpFunc<DependencyObject, bool> listens = WindowInteraction.Listens.Instance;
      FSharpOption<DependencyObject> listener;
      // The element's own triggers are checked first. Otherwise the nearest element, itself or an
      // ancestor, that Listens accepts is used.
      if (hasMouseHandler(element))
      {
        listener = FSharpOption<DependencyObject>.Some((DependencyObject)element);
      }
      else
      {
        listener = ancestorWith(element, listens, null);
      }
      if (listener == null)
      {
        return null;
      }

      DependencyObject dependencyObject = listener.Value;
      UIElement uIElement = dependencyObject as UIElement;
      // The mouse-down action needs a UIElement. A listener of any other type yields None.
      if (uIElement != null)
      {
        return FSharpOption<FSharpFunc<Unit, Unit>>.Some((FSharpFunc<Unit, Unit>)new WindowInteraction.MouseDownAction(uIElement));
      }
      return null;
    }
    internal static FSharpOption<FSharpFunc<Unit, Unit>> gestureOf(FSharpOption<bool> toggleOn, string target, FrameworkElement element, Unit unitVar0)
    {
      // Applies only when a toggle state is requested and the element is a TextBlock, such as a
      // label next to its toggle button.
      if (toggleOn != null)
      {
        System.Windows.Controls.TextBlock label = element as System.Windows.Controls.TextBlock;
        if (label != null)
        {
          // TryPick gives an option of an option: the outer None means no element matched, and the
          // inner value may still be None. Both cases fall through to None below.
          FSharpOption<FSharpOption<ToggleButton>> fSharpOption = SeqModule.TryPick<DependencyObject, FSharpOption<ToggleButton>>((FSharpFunc<DependencyObject, FSharpOption<FSharpOption<ToggleButton>>>)new WindowInteraction.ToggleButtonFor(target), selfAndAncestors(element));
          FSharpOption<ToggleButton> realized;
          if (fSharpOption != null)
          {
            realized = fSharpOption.Value;
          }
          else
          {
            realized = null;
          }
          if (realized != null)
          {
            ToggleButton toggle = realized.Value;
            // CreatePeerForElement can return null, which gives None here rather than an
            // exception.
            AutomationPeer automationPeer = UIElementAutomationPeer.CreatePeerForElement(toggle);
            if (automationPeer == null)
            {
              return null;
            }
            return clickOf(toggleOn, automationPeer);
          }
        }
      }
      return null;
    }
    /// <summary>
    /// Like selectOf, but tries InvokeOfAncestor on element and its ancestors, and the first action
    /// found is returned.
    /// </summary>
    internal static FSharpOption<FSharpFunc<Unit, Unit>> invokeOf(FrameworkElement element, Unit unitVar0) => SeqModule.TryPick<DependencyObject, FSharpFunc<Unit, Unit>>((FSharpFunc<DependencyObject, FSharpOption<FSharpFunc<Unit, Unit>>>)WindowInteraction.InvokeOfAncestor.Instance, selfAndAncestors(element));
  }
}
