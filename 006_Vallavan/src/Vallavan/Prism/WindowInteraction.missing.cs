using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Microsoft.FSharp.Core;

namespace Vallavan.Prism;

// Tree walks and peer tests the automation helpers share.
public static partial class WindowInteraction
{
    /// <summary>
    /// The element itself, then its ancestors, nearest first: the visual parent where there is one,
    /// else the logical parent (which leads out of a popup to the element that owns it).
    /// </summary>
    internal static IEnumerable<DependencyObject> selfAndAncestors(DependencyObject element)
    {
        for (DependencyObject current = element; current != null;)
        {
            yield return current;
            DependencyObject parent = current is Visual || current is System.Windows.Media.Media3D.Visual3D
                ? VisualTreeHelper.GetParent(current)
                : null;
            current = parent ?? LogicalTreeHelper.GetParent(current);
        }
    }

    /// <summary>The node and its whole logical subtree, the node first, each child before its subtree.</summary>
    internal static IEnumerable<object> OfElement(object node) => new ElementSequence(node, null, null, 0, null);

    /// <summary>True for an element that automation sees as a tool bar (an app bar).</summary>
    internal static FSharpFunc<FrameworkElement, bool> isAppBarPeer =>
        FuncConvert.FromFunc<FrameworkElement, bool>(element =>
            element is ToolBar
            || UIElementAutomationPeer.CreatePeerForElement(element)?.GetAutomationControlType() == AutomationControlType.ToolBar);

    /// <summary>True for a popup, or for the element a popup holds (the root of its content), a menu or a tooltip.</summary>
    internal static FSharpFunc<FrameworkElement, bool> isPopupPeer =>
        FuncConvert.FromFunc<FrameworkElement, bool>(element =>
            element is Popup || element.Parent is Popup || element is ContextMenu || element is ToolTip);

    /// <summary>The popup owning an element of a visual tree, when one is found within the depth.</summary>
    internal static FSharpOption<Popup> popupOf(DependencyObject visual, int depth) =>
        findPopupIn(visual, depth) is { } popup ? FSharpOption<Popup>.Some(popup) : null;

    /// <summary>Expands or collapses through the pattern.</summary>
    internal static void setExpanded(IExpandCollapseProvider provider, bool expanded)
    {
        if (expanded)
            provider.Expand();
        else
            provider.Collapse();
    }
}
