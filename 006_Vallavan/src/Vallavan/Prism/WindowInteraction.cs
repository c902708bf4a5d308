/*
 * Drives a WPF window on behalf of automation commands by resolving a textual target, optionally
 * limited to a scope, to an element or text inline. It then opens that target's context menu,
 * clicks it, sets its text, scrolls or reveals it, or describes it. Targets starting with "run:"
 * name inlines inside TextBlocks, and describe also accepts "menu:" for menu items. Click and
 * scroll choices take the first non-None candidate in a fixed priority order and throw when
 * nothing applies. Every scroll move is followed by UpdateLayout so that later lookups see the
 * newly realized containers.
 */
namespace Vallavan.Prism {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;
  using System.Windows;
  using System.Windows.Automation.Peers;
  using System.Windows.Controls;
  using System.Windows.Documents;
  using System.Windows.Media;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;
  using Vallavan.Prism.Mvvm;

  public static partial class WindowInteraction {

    /// <summary>
    /// Lowers the target with lowest, then finds the element that owns a context menu plus the
    /// screen rectangle to open it at, and hands both to openContextMenu. It throws when no menu is
    /// found.
    /// </summary>
    public static void showContextMenu(string target, FSharpOption<ElementScope> scope, Window window) {
        string lowestTarget = lowest(target, scope, window);
        FSharpOption<Tuple<FrameworkElement, ContextMenu, Rect, bool>> found;
        if (lowestTarget.StartsWith("run:", StringComparison.Ordinal)) {
            FSharpList<FrameworkElement> roots = scope == null ? WindowCapture.rootsOf(window) : scopeRoots(window, scope.Value);
            // Only the first matching inline that has its own context menu is used, so an earlier
            // match without a menu is skipped.
            Tuple<TextBlock, Inline> run = WindowCapture.findInlines(roots, lowestTarget.Substring(4)).FirstOrDefault(inlineHasContextMenu);
            if (run == null) {
                found = null;
            } else {
                TextBlock textBlock = run.Item1;
                Inline inline = run.Item2;
                PresentationSource source = PresentationSource.FromVisual(textBlock);
                // A text block with no presentation source gets the identity matrix, which leaves
                // the rectangle in device pixels.
                Matrix fromDevice = source == null ? Matrix.Identity : source.CompositionTarget.TransformFromDevice;
                Rect onScreen = WindowCapture.inlineScreenRect(textBlock, inline);
                // Converts device pixels to device-independent units. At 144 DPI the factor is
                // 96/144, so a device point (300,150) becomes (200,100).
                var bounds = new Rect(fromDevice.Transform(onScreen.TopLeft), fromDevice.Transform(onScreen.BottomRight));
                // Inline menus are marked as not on a graph, and the text block stands in as the
                // holder.
                found = FSharpOption<Tuple<FrameworkElement, ContextMenu, Rect, bool>>.Some(
                    Tuple.Create<FrameworkElement, ContextMenu, Rect, bool>(textBlock, inline.ContextMenu, bounds, false));
            }
        } else {
            FrameworkElement element;
            FSharpOption<Point> at;
            bool onGraph;
            // Graph edges are tried before nodes. Both get a simulated right mouse up before the
            // holder search, and only an edge supplies an exact point.
            var edge = tryHoverGraphEdge(lowestTarget, window);
            if (edge != null) {
                edge.Value.Item1.RaiseRightMouseUp();
                element = edge.Value.Item2;
                at = FSharpOption<Point>.Some(edge.Value.Item3);
                onGraph = true;
            } else {
                var node = tryHoverGraphNode(lowestTarget, scope, window);
                if (node != null) {
                    node.Value.Item1.RaiseRightMouseUp();
                    element = node.Value.Item2;
                    at = null;
                    onGraph = true;
                } else {
                    element = resolve(lowestTarget, scope, window);
                    at = null;
                    onGraph = false;
                }
            }
            // The menu may come from a holder found by nearest rather than from the resolved
            // element itself. The bounds still come from the element or from the edge point.
            FSharpOption<FrameworkElement> holder = nearest(FuncConvert.FromFunc<FrameworkElement, bool>(hasContextMenu), element);
            if (holder == null) {
                found = null;
            } else {
                FrameworkElement menuHolder = holder.Value;
                // An edge point becomes a zero-size rectangle at that point; otherwise the
                // element's on-screen bounds are used.
                Rect bounds = at == null ? boundsOnScreen(element) : new Rect(at.Value, new Size());
                // The holder's menu is obtained through the deferred context menu service before
                // opening.
                found = FSharpOption<Tuple<FrameworkElement, ContextMenu, Rect, bool>>.Some(
                    Tuple.Create(menuHolder, AttachedProperties.DeferredContextMenuService.Realize(menuHolder), bounds, onGraph));
            }
        }
        // Reaching here with None means neither the inline branch nor the holder search produced a
        // menu.
        if (found == null)
            throw new Exception("Neither '" + lowestTarget + "' nor any element around it has a context menu");
        openContextMenu(window, found);
    }

    /// <summary>
    /// Each helper returns None when it does not apply, so ?? falls through to the next one. With a
    /// toggle state given, only setting state or selection is tried; otherwise invoke comes first,
    /// then state, selection and expand.
    /// </summary>
    internal static FSharpOption<FSharpFunc<Unit, Unit>> clickOf(FSharpOption<bool> toggleOn, AutomationPeer peer) {
        if (toggleOn != null)
            return setState(toggleOn, peer, null) ?? selectClickOf(peer, null);
        return invokeClickOf(peer, null) ?? setState(toggleOn, peer, null) ?? selectClickOf(peer, null) ?? setExpanded(toggleOn, peer, null);
    }

    internal static void dropMenusRightwards() {
        // When menus are set to drop leftwards, the private static field behind MenuDropAlignment
        // is overwritten via reflection. This affects the whole process and is skipped silently if
        // the field does not exist.
        if (SystemParameters.MenuDropAlignment) {
            FieldInfo field = typeof(SystemParameters).GetField("_menuDropAlignment", BindingFlags.NonPublic | BindingFlags.Static);
            if (field != null)
                field.SetValue(null, false);
        }
    }

    /// <summary>
    /// Menus are forced rightwards first, and the element is then clicked by the first action that
    /// applies.
    /// </summary>
    internal static void invokeElement(FSharpOption<bool> toggleOn, string target, FSharpOption<ElementScope> scope, Window window) {
        dropMenusRightwards();
        FrameworkElement element = resolve(target, scope, window);
        List<DependencyObject> chain = selfAndAncestors(element).ToList();
        // The ancestor search stops at the first click boundary, inclusive. For a chain [element,
        // a, b, c] with the boundary at index 2, only element, a and b are tried; with no boundary
        // the whole chain is used.
        int boundary = chain.FindIndex(isClickBoundary);
        IEnumerable<DependencyObject> candidates = boundary >= 0 ? chain.Take(boundary + 1) : chain;
        FSharpOption<FSharpFunc<Unit, Unit>> fromAncestors =
            candidates.Select(dObj => ancestorClickOf(toggleOn, dObj)).FirstOrDefault(click => click != null);
        FSharpOption<FSharpFunc<Unit, Unit>> action =
            directClickOf(toggleOn, target, element) ?? fromAncestors ?? elementClickOf(element) ?? commandClickOf(element) ?? mouseClickOf(element);
        if (action == null)
            throw new Exception("Neither '" + target + "' nor any element around it can be clicked");
        // The action is invoked with null, which stands for F# unit.
        action.Value.Invoke(null);
    }

    /// <summary>
    /// SetCurrentValue changes the text without replacing a binding on Text. The old text is
    /// returned so the caller can restore or report it.
    /// </summary>
    public static string setText(string target, FSharpOption<ElementScope> scope, string text, Window window) {
        FrameworkElement element = resolve(target, scope, window);
        if (element is TextBox textBox) {
            string previous = textBox.Text;
            textBox.SetCurrentValue(TextBox.TextProperty, text);
            return previous;
        }
        throw new Exception("'" + target + "' is a " + element.GetType().Name + ", not a text box");
    }

    /// <summary>
    /// Pages through the first scope root's own or descendant scroll viewer from the top until
    /// scrollUntilFound realizes the target.
    /// </summary>
    internal static void pageUntilRealized(string target, ElementScope scope, Window window) {
        FSharpList<FrameworkElement> roots = scopeRoots(window, scope);
        if (roots.IsEmpty)
            throw new Exception("'" + target + "' has no scope to scroll");
        FrameworkElement root = roots.Head;
        FSharpOption<ScrollViewer> found = new DependencyObject[] { root }.Concat(descendants(root))
            .Select(viewerToPage).FirstOrDefault(viewer => viewer != null);
        if (found == null)
            throw new Exception("No visible element matches '" + target + "', and its scope does not scroll");
        ScrollViewer sv = found.Value;
        // Layout is updated after scrolling to the top so virtualized containers exist before the
        // search starts.
        sv.ScrollToTop();
        sv.UpdateLayout();
        scrollUntilFound(target, root, sv);
    }

    public static void reveal(string target, FSharpOption<ElementScope> scope, Window window) {
        // Paging only happens for Within scopes, and only when the target is not already realized.
        if (scope != null && scope.Value is ElementScope.Within
            && WindowCapture.tryFindElement(scopeRoots(window, scope.Value), target) == null)
            pageUntilRealized(target, scope.Value, window);

        FrameworkElement element = resolve(target, scope, window);
        FSharpOption<ScrollViewer> viewerFound = selfAndAncestors(element).Select(revealingViewer).FirstOrDefault(viewer => viewer != null);
        if (viewerFound == null)
            throw new Exception("'" + target + "' is not in a scrolling view");
        ScrollViewer sv = viewerFound.Value;

        int? index = null;
        // A ListBoxItem ancestor lets the list be scrolled by item index instead of by pixels.
        FSharpOption<ListBoxItem> itemFound = selfAndAncestors(element).Select(listBoxItemOf).FirstOrDefault(item => item != null);
        if (itemFound != null) {
            ListBoxItem item = itemFound.Value;
            ItemsControl items = ItemsControl.ItemsControlFromItemContainer(item);
            // The viewer must be the list's own templated viewer with item-unit content scrolling
            // and no grouping, so that a vertical offset of 7 places item 7 at the top.
            if (items != null && ReferenceEquals(sv.TemplatedParent, items) && sv.CanContentScroll && !items.IsGrouping
                && VirtualizingPanel.GetScrollUnit(items) == ScrollUnit.Item)
                index = items.ItemContainerGenerator.IndexFromContainer(item);
        }

        // IndexFromContainer gives -1 for an unknown container, which falls back to BringIntoView.
        // The fallback rectangle spans the element's width and the viewer's height.
        if (index.HasValue && index.Value >= 0)
            sv.ScrollToVerticalOffset(index.Value);
        else
            element.BringIntoView(new Rect(0d, 0d, element.ActualWidth, sv.ActualHeight));
        sv.UpdateLayout();
    }

    /// <summary>
    /// pages is signed: 0 scrolls to the top, 3 does three PageDown calls, and -2 does two PageUp
    /// calls.
    /// </summary>
    public static void scroll(int pages, string target, FSharpOption<ElementScope> scope, Window window) {
        FrameworkElement element = resolve(target, scope, window);
        IEnumerable<DependencyObject> selfAndBelow = new DependencyObject[] { element }.Concat(descendants(element));
        FSharpOption<ScrollViewer> scrollable = selfAndBelow.Select(scrollableViewerOf).FirstOrDefault(viewer => viewer != null);
        FSharpOption<ScrollViewer> within = selfAndBelow.Select(viewerOf).FirstOrDefault(viewer => viewer != null);
        FSharpOption<ScrollViewer> around = selfAndAncestors(element).Select(enclosingViewerOf).FirstOrDefault(viewer => viewer != null);
        // A viewer that can scroll, found on the element or below it, wins over any viewer below,
        // which wins over an enclosing one.
        FSharpOption<ScrollViewer> found = scrollable ?? within ?? around;
        if (found == null)
            throw new Exception("'" + target + "' is not in a scrolling view and holds none");
        ScrollViewer sv = found.Value;
        if (pages == 0) {
            sv.ScrollToTop();
        } else {
            for (int page = 1; page <= Math.Abs(pages); page++) {
                if (pages > 0)
                    sv.PageDown();
                else
                    sv.PageUp();
                // Layout is updated after each page so the next page starts from the new extent.
                sv.UpdateLayout();
            }
        }
        sv.UpdateLayout();
    }

    /// <summary>
    /// Returns None instead of throwing when the target cannot be found.
    /// </summary>
    public static FSharpOption<ElementDescription> describe(string target, FSharpOption<ElementScope> scope, Window window) {
        string lowestTarget = lowest(target, scope, window);
        if (lowestTarget.StartsWith("run:", StringComparison.Ordinal)) {
            FSharpList<FrameworkElement> roots = scope == null ? WindowCapture.rootsOf(window) : scopeRoots(window, scope.Value);
            Tuple<TextBlock, Inline> run = WindowCapture.findInlines(roots, lowestTarget.Substring(4)).FirstOrDefault();
            if (run == null)
                return null;
            TextBlock textBlock = run.Item1;
            Inline inline = run.Item2;
            string kind = inline.GetType().Name;
            // TextRange extracts the inline's text content, including any nested inlines.
            FSharpOption<string> text = FSharpOption<string>.Some(new TextRange(inline.ContentStart, inline.ContentEnd).Text);
            PresentationSource source = PresentationSource.FromVisual(textBlock);
            // Bounds stay None for a text block that is not connected to a presentation source.
            FSharpOption<Rect> bounds = null;
            if (source != null) {
                Rect onScreen = WindowCapture.inlineScreenRect(textBlock, inline);
                Matrix fromDevice = source.CompositionTarget.TransformFromDevice;
                bounds = FSharpOption<Rect>.Some(new Rect(fromDevice.Transform(onScreen.TopLeft), fromDevice.Transform(onScreen.BottomRight)));
            }
            return FSharpOption<ElementDescription>.Some(new ElementDescription(
                kind, "", "", text, bounds, inline.IsEnabled, null, null, null, inline.ToolTip != null, inline.ContextMenu != null));
        }

        FSharpOption<FrameworkElement> found;
        if (lowestTarget.StartsWith("menu:", StringComparison.Ordinal)) {
            // The "menu:" prefix is five characters long, so the rest names the menu item.
            FSharpOption<MenuItem> menuItem = tryFindMenuItem(lowestTarget.Substring(5), window);
            found = menuItem == null ? null : FSharpOption<FrameworkElement>.Some(menuItem.Value);
        } else {
            found = locate(lowestTarget, scope, window);
        }
        if (found == null)
            return null;
        return FSharpOption<ElementDescription>.Some(describeElement(found.Value));
    }
  }
}
