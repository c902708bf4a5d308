using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Vallavan.Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using IViewerObject = Microsoft.Msagl.Drawing.IViewerObject;

namespace Vallavan.Prism
{

  public static partial class WindowInteraction
  {

#if OTHER_VERSION // another version of descendants; the built copy is in WindowInteraction.TreeSearch.cs
    /// <summary>
    /// Depth-first, pre-order: each child comes before its own descendants, so the first match
    /// found is the one nearest the top of the tree.
    /// </summary>
    internal static IEnumerable<DependencyObject> descendants(DependencyObject visual) =>
      from i in
        Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(visual))
      let child = VisualTreeHelper.GetChild(visual, i)
      from found in descendants(child).Prepend(child)
      select found;
#endif

    /// <summary>
    /// The live tooltips alongside the handlers that keep them placed, so closing one can unhook
    /// its handler.
    /// </summary>
    internal static readonly List<Tuple<ToolTip, SizeChangedEventHandler>> openToolTips = new();

    /// <summary>
    /// The still-open context menus.
    /// </summary>
    internal static readonly List<ContextMenu> openMenus = new();

    /// <summary>
    /// The graph controls showing a hover highlight, remembered so that it can be cleared.
    /// </summary>
    internal static readonly List<PrismGraphControl> hovered = new();

    /// <summary>
    /// The restore actions, kept to be run later.
    /// </summary>
    internal static readonly List<FSharpFunc<Unit, Unit>> restores = new();

    /// <summary>
    /// The elements a relative target may be measured against: either the one element the scope
    /// names, or the rows around the selected row of the list it names.
    /// </summary>
    /// <param name="window">The window that was captured.</param>
    /// <param name="scope">What relative targets may be measured against.</param>
    internal static FSharpList<FrameworkElement> scopeRoots(Window window, ElementScope scope) {
      var roots = WindowCapture.rootsOf(window);
      switch(scope) {
        case ElementScope.Row row: {
          var offset = row.offset;
          var listId = row.list;
          // Without a selected row there is nothing to count row offsets from, so such a list
          // fails with an error of its own rather than a lookup miss.
          return WindowCapture.tryFindElement(roots, listId) switch {
            FSharpOption<FrameworkElement> found when found.Value is Selector list && list.SelectedIndex >= 0 =>
              freeFormElements(offset, listId, list, null!),
            FSharpOption<FrameworkElement> => throw new Exception($"'{listId}' is not a list with a selected item"),
            _ => throw new Exception($"No visible element has automation id or name '{listId}'")
          };
        }
        default: {
          // Any scope that is not a Row is taken to be Within; a further kind of scope would fail
          // this cast.
          var id = ((ElementScope.Within)scope).id;
          return WindowCapture.tryFindElement(roots, id) switch {
            FSharpOption<FrameworkElement> found => FSharpList<FrameworkElement>.Cons(found.Value, FSharpList<FrameworkElement>.Empty),
            _ => throw new Exception($"No visible element has automation id or name '{id}'")
          };
        }
      }
    }

    /// <summary>
    /// Walks the path's names down the window's menu, one level per name.
    /// </summary>
    /// <param name="path">The target path, e.g. <c>menu:&amp;File/&amp;Open…</c>.</param>
    /// <param name="window">The window that was captured.</param>
    internal static FSharpOption<MenuItem> tryFindMenuItem(string path, Window window) {
      var menu = OfElement(window)
        .OfType<Menu>()
        .FirstOrDefault();
      // Names are split on every "/", so a menu header that contains "/" cannot be reached.
      var names = ListModule.OfArray(path.Split('/'));
      if (menu is null || names.IsEmpty)
        return null!;
      var found = menuChildNamed(menu.Items, names.Head);
      // Once a level misses, the rest of the path is skipped and the result stays none.
      foreach (var name in names.Tail)
        found = found is null ? null! : menuChildNamed(found.Value.Items, name);
      return found;
    }

    /// <summary>
    /// Splits a graph edge target, <c>edge:&lt;source&gt;-&gt;&lt;target&gt;</c>, finds the graph
    /// nodes at both its ends and hovers the edge between them. None when the target is no edge
    /// target.
    /// </summary>
    /// <param name="target">The target, carrying its <c>edge:</c> prefix.</param>
    /// <param name="window">The window to look in.</param>
    internal static FSharpOption<Tuple<PrismGraphControl, Path, Point>> tryHoverGraphEdge(string target, Window window) {
      if (!target.StartsWith("edge:", StringComparison.Ordinal)) {
        return null!;
      }
      // Splitting at most in two keeps any later "->" inside the target id; a target with no "->"
      // is rejected.
      var ids = target.Substring(5).Split("->", 2) switch {
        [var first, var second] =>
          Tuple.Create(first, second),
        _ => throw new Exception($"An edge target is edge:<source>-><target>, not '{target}'")
      };
      var sourceId = ids.Item1;
      var targetId = ids.Item2;
      var source = tryFindGraphNode(sourceId, window);
      var target1 = tryFindGraphNode(targetId, window);
      // Both ends must be graph nodes; the edge is searched on the graph control of the source
      // node.
      if (source is not null && target1 is not null)
        return FindArrow(sourceId, targetId, source.Value.Item2, target1.Value.Item2, source.Value.Item1, null!);
      throw new Exception($"No graph node shows '{sourceId}' and another '{targetId}'");
    }

    /// <summary>
    /// The element a target denotes: a graph node, a menu item (<c>menu:</c>), or an element found
    /// within the scope or the whole window.
    /// </summary>
    /// <param name="target">The target, in the style of <c>lowest</c>.</param>
    /// <param name="scope">What relative targets may be measured against.</param>
    /// <param name="window">The window to look in.</param>
    internal static FrameworkElement resolve(string target, FSharpOption<ElementScope> scope, Window window) {
      // Graph nodes are tried first, so a target that names both a node and a visual element
      // resolves to the node.
      var node = tryHoverGraphNode(target, scope, window);
      if (node is not null)
        return node.Value.Item2;

      if (target.StartsWith("menu:", StringComparison.Ordinal))
        return tryFindMenuItem(target.Substring(5), window) switch {
          FSharpOption<MenuItem> item => item.Value,
          _ => throw new Exception($"No menu item matches '{target}'")
        };

      var roots = scope is { } deeper
        ? scopeRoots(window, deeper.Value)
        : WindowCapture.rootsOf(window);
      var found = WindowCapture.tryFindElement(roots, target);
      if (found is not null)
        return found.Value;

      // Only scoped text targets list what the scope shows, at most 30 texts, so the message stays
      // short and says what could have matched.
      if (scope is not null && target.StartsWith("text", StringComparison.Ordinal)) {
        var description = string.Join(" | ", ListModule.Truncate(30, WindowCapture.visibleTexts(roots)));
        throw new Exception($"No visible element matches '{target}'; the scope shows: {description}");
      }
      throw new Exception($"No visible element matches '{target}'");
    }

    /// <summary>
    /// Where an element stands on the screen, in device-independent units: the box around its
    /// four corners.
    /// </summary>
    /// <param name="element">The element whose rendered bounds are measured.</param>
    internal static Rect boundsOnScreen(FrameworkElement element) {
      // Without a presentation source, the element being detached, screen points are taken as they
      // are, in device pixels, not device-independent units.
      var unit = PresentationSource.FromVisual(element) switch {
        null => Matrix.Identity,
        var source => source.CompositionTarget.TransformFromDevice
      };
      var corners = new[] {
          new Point(0, 0),
          new Point(element.ActualWidth, 0),
          new Point(0, element.ActualHeight),
          new Point(element.ActualWidth, element.ActualHeight)
        }
        .Select((corner) => unit.Transform(element.PointToScreen(corner)))
        .ToList();
      // The min and max over all four corners keep the box right when the element is rotated or
      // flipped, where the top-left corner need not map to the top-left of the screen box.
      var place = new Point(corners.Min((corner) => corner.X), corners.Min((corner) => corner.Y));
      return new(place, new Point(corners.Max((corner) => corner.X), corners.Max((corner) => corner.Y)));
    }

    /// <summary>
    /// Shows a popup anchored at a point on the screen, placing it again whenever its size changes.
    /// The window's bounds stand in for the screen it is on.
    /// </summary>
    /// <param name="popup">The popup to place.</param>
    /// <param name="setOffsets">Where a placement puts the popup (x, y), relative to the anchor point.</param>
    /// <param name="anchor">The point to anchor at, on the screen.</param>
    /// <param name="above">Where the popup's bottom edge is then – the anchor for a placement above it.</param>
    /// <param name="window">The window the popup belongs to.</param>
    internal static SizeChangedEventHandler openAt(FrameworkElement popup, FSharpFunc<double, FSharpFunc<double, Unit>> setOffsets, Point anchor, double above, Window window) {
      // The window is measured once, when the popup opens; a later move or resize of the window
      // does not change where the popup is kept.
      var screen = boundsOnScreen(window);
      var handler = new SizeChangedEventHandler((_, _) => setPosition(popup, setOffsets, anchor, above, screen, null!));
      // The popup has no size yet when it opens, so it is placed again once it has one.
      popup.SizeChanged += handler;
      setPosition(popup, setOffsets, anchor, above, screen, null!);
      return handler;
    }


    /// <summary>
    /// The closest element satisfying the predicate, starting with the element itself.
    /// </summary>
    /// <param name="predicate">What the element must be or satisfy.</param>
    /// <param name="element">Where the search starts.</param>
    internal static FSharpOption<FrameworkElement> nearest(FSharpFunc<FrameworkElement, bool> predicate, FrameworkElement element) =>
      selfAndAncestors(element)
        .OfType<FrameworkElement>()
        .FirstOrDefault((other) => predicate.Invoke(other)) is { } found
          ? FSharpOption<FrameworkElement>.Some(found)
          : null!;

    /// <summary>
    /// Finds the element a (non-relative) target names, whether found by name or shown by its text –
    /// including a graph node, which is no element in the visual tree though it carries a name
    /// itself.
    /// </summary>
    /// <param name="target">The target, in the style of <c>lowest</c>.</param>
    /// <param name="scope">What relative targets may be measured against.</param>
    /// <param name="window">The window to look in.</param>
    internal static FSharpOption<FrameworkElement> locate(string target, FSharpOption<ElementScope> scope, Window window) {
      // A node is looked up on its own: unscoped, and only by a target prefixed text:.
      var fromGraph =
        scope is null && target.StartsWith("text:", StringComparison.Ordinal)
          ? tryFindGraphNode(target.Substring(5), window) switch {
            FSharpOption<Tuple<PrismGraphControl, IViewerObject, FrameworkElement>> node => FSharpOption<FrameworkElement>.Some(node.Value.Item3),
            _ => null!
          }
          : null!;
      if (fromGraph is not null)
        return fromGraph;

      return scope switch {
        FSharpOption<ElementScope> deeper =>
          WindowCapture.tryFindElement(scopeRoots(window, deeper.Value), target),
        _ => WindowCapture.tryFindElement(WindowCapture.rootsOf(window), target)
      };
    }

    /// <summary>
    /// Of a "|"-separated list of targets, the one whose element stands lowest on the screen – or
    /// when none is found, the whole list as it was given.
    /// </summary>
    /// <param name="target">The list of targets.</param>
    /// <param name="scope">What relative targets may be measured against.</param>
    /// <param name="window">The window to look in.</param>
    internal static string lowest(string target, FSharpOption<ElementScope> scope, Window window) {
      // A target without "|" comes back unchanged and is never looked up, so its failure is
      // reported later by whoever resolves it.
      var candidates = target.Split('|');
      if (candidates is [var lowest])
        return lowest;

      // Candidates that locate finds nothing for drop out here; they are neither measured nor an
      // error.
      var measured =
        from candidate in candidates
        let found = locate(candidate, scope, window)
        where found is not null
        select Tuple.Create(candidate, boundsOnScreen(found.Value).Bottom);
      // Bottom edges are compared, so of two elements the one whose lower edge is further down the
      // screen wins; on equal bottoms the earlier candidate in the list is kept, since
      // OrderByDescending keeps ties in order. With nothing measured the whole "|" list is
      // returned, and resolving it then fails with that list in the message.
      return measured
        .OrderByDescending((pair) => pair.Item2)
        .Select((pair) => pair.Item1)
        .FirstOrDefault() ?? target;
    }

    /// <summary>
    /// Shows the tooltip of the target, or of the nearest element around it that has one, and
    /// keeps it placed next to it. A <c>run:</c> target names an inline of a text block, whose own
    /// tooltip is shown instead.
    /// </summary>
    /// <param name="target">The target of the tooltip.</param>
    /// <param name="scope">What relative targets may be measured against.</param>
    /// <param name="window">The window to look in.</param>
    public static void showToolTip(string target, FSharpOption<ElementScope> scope, Window window) {
      var resolvedTarget = lowest(target, scope, window);
      Tuple<FrameworkElement, ToolTip, Rect>? found;
      // A run is an inline, not a FrameworkElement, so it has no ActualWidth to measure; its box
      // comes from the text block that holds it.
      if (resolvedTarget.StartsWith("run:", StringComparison.Ordinal)) {
        var roots = scope is { } deeper
          ? scopeRoots(window, deeper.Value)
          : WindowCapture.rootsOf(window);
        var run = WindowCapture.findInlines(roots, resolvedTarget.Substring(4)).FirstOrDefault();
        if (run is null) {
          found = null;
        } else {
          var editor = run.Item1;
          var inline = run.Item2;
          var source = PresentationSource.FromVisual(editor);
          // inlineScreenRect gives device pixels, so both corners go through the same
          // device-to-unit transform as boundsOnScreen uses.
          var unit = source is null
            ? Matrix.Identity
            : source.CompositionTarget.TransformFromDevice;
          var shown = WindowCapture.inlineScreenRect(editor, inline);
          found = Tuple.Create<FrameworkElement, ToolTip, Rect>(
            editor,
            toolTipOf(inline.ToolTip, FuncConvert.FromFunc<DependencyObject>(() => inline)),
            new Rect(unit.Transform(shown.TopLeft), unit.Transform(shown.BottomRight)));
        }
      } else {
        // Climbing from the resolved element lets a target on a child, such as the text inside a
        // button, show the tooltip its parent carries.
        var holder = nearest(FSharpFunc<FrameworkElement, bool>.FromConverter((it) => it.ToolTip is not null),
          resolve(resolvedTarget, scope, window));
        found = holder is null
          ? null
          : Tuple.Create<FrameworkElement, ToolTip, Rect>(
              holder.Value,
              toolTipOf(AttachedProperties.DeferredToolTipService.Realize(holder.Value), FuncConvert.FromFunc<DependencyObject>(() => holder.Value)),
              boundsOnScreen(holder.Value));
      }
      if (found is null)
        throw new Exception($"Neither '{resolvedTarget}' nor any element around it has a tooltip");

      var tip = found.Item2;
      var element = found.Item1;
      var bounds = found.Item3;
      tip.PlacementTarget = element;
      tip.Placement = PlacementMode.Absolute;
      // A menu item's tooltip goes to its right, clear of the menu it sits in.
      var tooltip = openAt(tip,
        FuncConvert.FromAction<double, double>((x, y) => { tip.HorizontalOffset = x; tip.VerticalOffset = y; }),
        element is MenuItem ? bounds.TopRight : bounds.BottomLeft,
        bounds.Top, window);
      // The tooltip opens only after its placement and size handler are in place, so the first
      // size it takes is placed too.
      tip.IsOpen = true;
      // The handler is kept with the tooltip so closing it can unhook the SizeChanged handler that
      // still holds the popup, anchor and screen.
      openToolTips.Add(Tuple.Create(tip, tooltip));
    }
  }

}
