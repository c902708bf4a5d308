using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace Vallavan.Prism
{
    /// Interaction with a live WpfView through automation peers.
    public static partial class WindowInteraction
    {
        /// First Hyperlink in an inline list.
        internal static Hyperlink firstHyperlink(IEnumerable<Inline> inlines)
        {
            foreach (Inline head in inlines)
            {
                // Only top-level inlines are checked, so a Hyperlink nested inside a Span or Bold
                // is not found; an empty list gives null.
                if (head is Hyperlink link)
                {
                    return link;
                }
            }
            return null;
        }

        /// Pages the scrolling view down until the target resolves in the
        /// root's scope, or fails once the view is at its bottom.
        internal static void scrollUntilFound(string target, FrameworkElement root, ScrollViewer viewer)
        {
            while (WindowCapture.tryFindElement(new List<FrameworkElement> { root }, target) == null)
            {
                // When the content fits the view, ScrollableHeight is 0, so the first miss throws
                // without scrolling.
                if (viewer.VerticalOffset >= viewer.ScrollableHeight)
                {
                    throw new Exception("No element matches '" + target + "' anywhere in its scope's scrolling view");
                }
                // The lookup runs before every page, so a target already in scope never scrolls
                // the view.
                viewer.PageDown();
                // PageDown is only queued, so layout runs here to apply the new offset and realize
                // the newly shown content before the next lookup.
                viewer.UpdateLayout();
            }
        }

        /// The named automation pattern an element exposes, walking self then
        /// ancestors.
        internal static object patternInScope(FrameworkElement element, PatternInterface pattern)
        {
            foreach (DependencyObject el in selfAndAncestors(element))
            {
                // Elements that are not UIElements have no peer and are skipped, so the walk
                // continues to the next ancestor.
                AutomationPeer peer = el is UIElement ui ? UIElementAutomationPeer.CreatePeerForElement(ui) : null;
                object acted = peer?.GetPattern(pattern);
                if (acted != null)
                {
                    return acted;
                }
            }
            return null;
        }

        /// The element read back: its type name, its peer's name, its
        /// automation id (else its Name), its text, its screen rect (null when
        /// unrendered), its enabled state and its toggle, expand and
        /// selection states.
        internal static ElementDescription describeElement(FrameworkElement element)
        {
            AutomationPeer root = UIElementAutomationPeer.CreatePeerForElement(element);
            string automationId = AutomationProperties.GetAutomationId(element);
            // Falls back to Name when the automation id is null or empty.
            string id = string.IsNullOrEmpty(automationId) ? element.Name : automationId;

            // Text blocks and text boxes are read directly; every other
            // element reads its value pattern.
            string windowText;
            if (element is TextBlock block)
            {
                windowText = new TextRange(block.ContentStart, block.ContentEnd).Text;
            }
            else if (element is TextBox box)
            {
                windowText = box.Text;
            }
            else if (root == null)
            {
                // With no peer there is no value pattern, so the text stays null, while the peer
                // name below becomes "".
                windowText = null;
            }
            else
            {
                IValueProvider value = root.GetPattern(PatternInterface.Value) as IValueProvider;
                windowText = value?.Value;
            }

            string kind = element.GetType().Name;
            string peerName = root == null ? "" : root.GetName();

            Rect? windowBounds = null;
            // Screen coordinates exist only for an element shown in a presentation source, so a
            // hidden or detached element keeps null bounds.
            if (element.IsVisible && PresentationSource.FromVisual(element) != null)
            {
                windowBounds = boundsOnScreen(element);
            }

            bool enabled = element.IsEnabled;

            bool? toggle = null;
            if (patternInScope(element, PatternInterface.Toggle) is IToggleProvider toggleProvider)
            {
                // Indeterminate gives null, the same as having no toggle pattern. The switch has
                // no default arm, so an undefined state value throws.
                toggle = toggleProvider.ToggleState switch
                {
                    ToggleState.Off => false,
                    ToggleState.On => true,
                    ToggleState.Indeterminate => (bool?)null,
                };
            }

            bool? expanded = null;
            if (patternInScope(element, PatternInterface.ExpandCollapse) is IExpandCollapseProvider expandProvider)
            {
                // PartiallyExpanded counts as expanded, and LeafNode gives null, the same as
                // having no pattern.
                expanded = expandProvider.ExpandCollapseState switch
                {
                    ExpandCollapseState.Collapsed => false,
                    ExpandCollapseState.Expanded => true,
                    ExpandCollapseState.PartiallyExpanded => true,
                    ExpandCollapseState.LeafNode => (bool?)null,
                };
            }

            bool? selected = null;
            if (patternInScope(element, PatternInterface.SelectionItem) is ISelectionItemProvider selectionProvider)
            {
                selected = selectionProvider.IsSelected;
            }

            // The toolbar and popup checks, as ancestor walks.
            bool inToolbar = nearest(isAppBarPeer, element) != null;
            bool inPopup = nearest(isPopupPeer, element) != null;

            return new ElementDescription(
                kind,
                peerName,
                id,
                windowText,
                windowBounds,
                enabled,
                toggle,
                expanded,
                selected,
                inToolbar,
                inPopup);
        }

        /// The first ToolTip in a visual or its visual tree, at most a few
        /// levels deep.
        internal static ToolTip findTooltipIn(DependencyObject visual, int depth)
        {
            if (visual is ToolTip tip)
            {
                return tip;
            }
            // The match test runs before the depth cutoff. A first call at depth 0 examines levels
            // 0 through 5, each child's subtree in order.
            if (depth > 4)
            {
                return null;
            }
            return Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(visual))
                .Select(i => VisualTreeHelper.GetChild(visual, i))
                .Select(child => findTooltipIn(child, depth + 1))
                .FirstOrDefault(found => found != null);
        }

        /// The Popup owning an element of a visual tree: the first element
        /// whose logical parent is a Popup, at most a few levels deep.
        internal static Popup findPopupIn(DependencyObject visual, int depth)
        {
            // Parent is the logical parent, so this matches the element a Popup holds as its
            // child, not a visual ancestor.
            if (visual is FrameworkElement element && element.Parent is Popup popup)
            {
                return popup;
            }
            // As with tooltips, an element at the cutoff depth is still tested before the walk
            // stops.
            if (depth > 4)
            {
                return null;
            }
            return Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(visual))
                .Select(i => VisualTreeHelper.GetChild(visual, i))
                .Select(child => findPopupIn(child, depth + 1))
                .FirstOrDefault(found => found != null);
        }

        /// Every visual descendant, depth first, each child before its own
        /// subtree.
        internal static IEnumerable<DependencyObject> descendants(DependencyObject visual)
        {
            int count = VisualTreeHelper.GetChildrenCount(visual);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(visual, i);
                // Pre-order: each child comes before its own subtree, and the enumeration is lazy,
                // one nested iterator per level.
                yield return child;
                foreach (DependencyObject descendant in descendants(child))
                {
                    yield return descendant;
                }
            }
        }

        /// The visual itself, then its visual ancestors, nearest first.
        internal static IEnumerable<DependencyObject> selfAndVisualAncestors(DependencyObject visual)
        {
            yield return visual;
            DependencyObject parent = VisualTreeHelper.GetParent(visual);
            if (parent != null)
            {
                foreach (DependencyObject ancestor in selfAndVisualAncestors(parent))
                {
                    yield return ancestor;
                }
            }
        }
    }
}
