using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

// The click search of invokeElement, the context menu opener and the scroll viewer lookups of
// WindowInteraction.cs.
public static partial class WindowInteraction
{
    internal static bool inlineHasContextMenu(Tuple<TextBlock, Inline> run) => InlineHasContextMenu.Instance.Invoke(run);

    internal static bool hasContextMenu(FrameworkElement element) => HasContextMenu.Instance.Invoke(element);

    /// <summary>
    /// Opens the found context menu at its place on the screen (below the element's box, or at
    /// the hover point on a graph) and keeps it with the open menus so it can be closed later.
    /// </summary>
    internal static void openContextMenu(Window window, FSharpOption<Tuple<FrameworkElement, ContextMenu, Rect, bool>> found)
    {
        var (holder, menu, bounds, onGraph) = found.Value;
        menu.PlacementTarget = holder;
        menu.Placement = PlacementMode.Absolute;
        var anchor = onGraph ? bounds.TopLeft : bounds.BottomLeft;
        openAt(menu,
            FuncConvert.FromAction<double, double>((x, y) => { menu.HorizontalOffset = x; menu.VerticalOffset = y; }),
            anchor, bounds.Top, window);
        menu.IsOpen = true;
        openMenus.Add(menu);
    }

    /// <summary>Where the climb for a clickable ancestor stops: a row, a menu item, a popup's content or the window.</summary>
    internal static bool isClickBoundary(DependencyObject element) =>
        element is ListBoxItem || element is TreeViewItem || element is MenuItem || element is DataGridRow
        || element is Window || (element is FrameworkElement framework && framework.Parent is Popup);

    /// <summary>The automation click of an ancestor (invoke, toggle, select or expand), when it has one.</summary>
    internal static FSharpOption<FSharpFunc<Unit, Unit>> ancestorClickOf(FSharpOption<bool> toggleOn, DependencyObject element) =>
        element is UIElement ui && UIElementAutomationPeer.CreatePeerForElement(ui) is { } peer ? clickOf(toggleOn, peer) : null;

    /// <summary>A label's own toggle button, clicked to reach a requested state.</summary>
    internal static FSharpOption<FSharpFunc<Unit, Unit>> directClickOf(FSharpOption<bool> toggleOn, string target, FrameworkElement element) =>
        gestureOf(toggleOn, target, element, null);

    /// <summary>Selecting the element (or the selectable element around it).</summary>
    internal static FSharpOption<FSharpFunc<Unit, Unit>> elementClickOf(FrameworkElement element) => selectOf(element, null);

    /// <summary>Running the command of the element (or of the command source around it), when it may run.</summary>
    internal static FSharpOption<FSharpFunc<Unit, Unit>> commandClickOf(FrameworkElement element)
    {
        var source = selfAndAncestors(element).OfType<ICommandSource>().FirstOrDefault(s => s.Command != null);
        if (source == null)
            return null;
        return FSharpOption<FSharpFunc<Unit, Unit>>.Some(FuncConvert.FromAction<Unit>(_ =>
        {
            if (source.Command is RoutedCommand routed)
            {
                var target = source.CommandTarget ?? source as IInputElement;
                if (routed.CanExecute(source.CommandParameter, target))
                    routed.Execute(source.CommandParameter, target);
            }
            else if (source.Command.CanExecute(source.CommandParameter))
            {
                source.Command.Execute(source.CommandParameter);
            }
        }));
    }

    /// <summary>A left mouse click on the element (or the nearest ancestor whose triggers listen to it).</summary>
    internal static FSharpOption<FSharpFunc<Unit, Unit>> mouseClickOf(FrameworkElement element) => mouseDownOf(element, null);

    static FSharpOption<ScrollViewer> someViewer(ScrollViewer viewer) => viewer == null ? null : FSharpOption<ScrollViewer>.Some(viewer);

    /// <summary>A scroll viewer that can page down, to page through for a target.</summary>
    internal static FSharpOption<ScrollViewer> viewerToPage(DependencyObject element) => someViewer(longerScrollerOf(element));

    /// <summary>The scroll viewer that brings an element into view.</summary>
    internal static FSharpOption<ScrollViewer> revealingViewer(DependencyObject element) => someViewer(scrollerOf(element));

    /// <summary>A scroll viewer with content beyond its view.</summary>
    internal static FSharpOption<ScrollViewer> scrollableViewerOf(DependencyObject element) => someViewer(longerScrollerOf(element));

    /// <summary>Any scroll viewer.</summary>
    internal static FSharpOption<ScrollViewer> viewerOf(DependencyObject element) => someViewer(scrollerOf(element));

    /// <summary>A scroll viewer around the element.</summary>
    internal static FSharpOption<ScrollViewer> enclosingViewerOf(DependencyObject element) => someViewer(scrollerOf(element));
}
