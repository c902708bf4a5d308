/*
 * Closure classes that WindowInteraction passes around as F# function values to drive WPF
 * controls, either through UI Automation providers (invoke, toggle, expand/collapse, select) or by
 * setting dependency properties directly. When ToggleAction or ExpandAction is given a target
 * state that differs from the current one, it makes the change and appends an undo closure to the
 * shared restores collection so the earlier state can be put back later. ClickOfVisual chooses one
 * such action from the type of a visual. RestorePlacement is a one-shot Closed handler that puts a
 * context menu's saved placement back.
 */
namespace Vallavan.Prism;

using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.FSharp.Core;

public static partial class WindowInteraction
{
    /// <summary>
    /// Stateless predicate shared through Instance; true when the element has a ContextMenu
    /// assigned.
    /// </summary>
    internal sealed class HasContextMenu : FSharpFunc<FrameworkElement, bool>
    {
        internal static readonly HasContextMenu Instance = new HasContextMenu();

        internal HasContextMenu()
        {
        }

        public override bool Invoke(FrameworkElement candidate)
        {
            return candidate.ContextMenu != null;
        }
    }

    internal sealed class ResetCommandTarget : FSharpFunc<Unit, Unit>
    {
        private readonly MenuItem menuItem;

        internal ResetCommandTarget(MenuItem menuItem)
        {
            this.menuItem = menuItem;
        }

        /// <summary>
        /// F# represents unit as null, so returning null is the unit result; the same holds for
        /// every Invoke below.
        /// </summary>
        public override Unit Invoke(Unit unitVar)
        {
            menuItem.CommandTarget = null;
            return null;
        }
    }

    /// <summary>
    /// Derives from the optimized two-argument closure so both offsets can be applied in one call
    /// rather than through a curried chain.
    /// </summary>
    internal sealed class SetOffsets : OptimizedClosures.FSharpFunc<double, double, Unit>
    {
        private readonly ContextMenu menu;

        internal SetOffsets(ContextMenu menu)
        {
            this.menu = menu;
        }

        public override Unit Invoke(double x, double y)
        {
            menu.HorizontalOffset = x;
            menu.VerticalOffset = y;
            return null;
        }
    }

    /// <summary>
    /// Holds the placement values captured before a menu was repositioned; Invoke is meant to be
    /// subscribed to the menu's Closed event.
    /// </summary>
    internal sealed class RestorePlacement
    {
        private readonly ContextMenu menu;
        private readonly PlacementMode placement;
        private readonly UIElement placementTarget;
        private readonly double horizontalOffset;
        private readonly double verticalOffset;
        private readonly SizeChangedEventHandler resized;
        /// <summary>
        /// A reference cell, so the Closed delegate can be created first and stored here
        /// afterwards, letting the handler unsubscribe itself.
        /// </summary>
        private readonly FSharpRef<RoutedEventHandler> onClosed;

        public RestorePlacement(ContextMenu menu, PlacementMode placement, UIElement placementTarget, double horizontalOffset, double verticalOffset, SizeChangedEventHandler resized, FSharpRef<RoutedEventHandler> onClosed)
        {
            this.menu = menu;
            this.placement = placement;
            this.placementTarget = placementTarget;
            this.horizontalOffset = horizontalOffset;
            this.verticalOffset = verticalOffset;
            this.resized = resized;
            this.onClosed = onClosed;
        }

        internal void Invoke(object sender, RoutedEventArgs e)
        {
            // Both handlers are detached before restoring, so this runs at most once per
            // subscription and later resizes no longer reach the resize handler.
            menu.Closed -= onClosed.contents;
            menu.SizeChanged -= resized;

            menu.Placement = placement;
            menu.PlacementTarget = placementTarget;
            menu.HorizontalOffset = horizontalOffset;
            menu.VerticalOffset = verticalOffset;
        }
    }

    internal sealed class InvokeAction : FSharpFunc<Unit, Unit>
    {
        private readonly IInvokeProvider provider;

        internal InvokeAction(IInvokeProvider provider)
        {
            this.provider = provider;
        }

        public override Unit Invoke(Unit unitVar)
        {
            provider.Invoke();
            return null;
        }
    }

    /// <summary>
    /// toggleOn is an F# option: null means None (flip unconditionally), Some carries the wanted
    /// final state.
    /// </summary>
    internal sealed class ToggleAction : FSharpFunc<Unit, Unit>
    {
        private readonly FSharpOption<bool> toggleOn;
        private readonly AutomationPeer peer;
        private readonly IToggleProvider provider;

        internal ToggleAction(FSharpOption<bool> toggleOn, AutomationPeer peer, IToggleProvider provider)
        {
            this.toggleOn = toggleOn;
            this.peer = peer;
            this.provider = provider;
        }

        public override Unit Invoke(Unit unitVar)
        {
            // Only On counts as on; Off and Indeterminate both count as off.
            bool isOn = provider.ToggleState == ToggleState.On;

            // No target state means a plain flip, and no restore is recorded for it.
            if (toggleOn == null)
            {
                activate(peer, provider, null);
                return null;
            }

            // Already in the wanted state: nothing is changed and nothing is recorded. Example:
            // Some false while the state is Indeterminate returns here, because isOn is false.
            if (toggleOn.Value == isOn)
            {
                return null;
            }

            activate(peer, provider, null);
            // Records the state before activation so the restore pass can return to it.
            restores.Add(new ToggleRestore(peer, provider, isOn));
            return null;
        }
    }

    internal sealed class ToggleRestore : FSharpFunc<Unit, Unit>
    {
        private readonly AutomationPeer peer;
        private readonly IToggleProvider provider;
        private readonly bool wasOn;

        internal ToggleRestore(AutomationPeer peer, IToggleProvider provider, bool wasOn)
        {
            this.peer = peer;
            this.provider = provider;
            this.wasOn = wasOn;
        }

        /// <summary>
        /// A single activate call is made only if the current state differs from wasOn, so a
        /// control already back in its old state is left alone.
        /// </summary>
        public override Unit Invoke(Unit unitVar)
        {
            if ((provider.ToggleState == ToggleState.On) != wasOn)
            {
                activate(peer, provider, null);
            }

            return null;
        }
    }

    internal sealed class ExpandAction : FSharpFunc<Unit, Unit>
    {
        private readonly FSharpOption<bool> toggleOn;
        private readonly IExpandCollapseProvider provider;

        internal ExpandAction(FSharpOption<bool> toggleOn, IExpandCollapseProvider provider)
        {
            this.toggleOn = toggleOn;
            this.provider = provider;
        }

        public override Unit Invoke(Unit unitVar)
        {
            // Any state other than Collapsed, including PartiallyExpanded and LeafNode, counts as
            // expanded.
            bool isExpanded = provider.ExpandCollapseState != ExpandCollapseState.Collapsed;

            // Without a target state the current state is inverted. Example: Expanded with None
            // calls setExpanded(provider, false).
            if (toggleOn == null)
            {
                setExpanded(provider, !isExpanded);
                return null;
            }

            // Some true while expanded, or Some false while collapsed, is a no-op with no restore
            // entry.
            if (toggleOn.Value == isExpanded)
            {
                return null;
            }

            setExpanded(provider, toggleOn.Value);
            // isExpanded here is the state before the change, which ExpandRestore reapplies.
            restores.Add(new ExpandRestore(provider, isExpanded));
            return null;
        }
    }

    internal sealed class ExpandRestore : FSharpFunc<Unit, Unit>
    {
        private readonly IExpandCollapseProvider provider;
        private readonly bool isExpanded;

        internal ExpandRestore(IExpandCollapseProvider provider, bool isExpanded)
        {
            this.provider = provider;
            this.isExpanded = isExpanded;
        }

        public override Unit Invoke(Unit unitVar)
        {
            setExpanded(provider, isExpanded);
            return null;
        }
    }

    internal sealed class SelectAction : FSharpFunc<Unit, Unit>
    {
        private readonly ISelectionItemProvider provider;

        internal SelectAction(ISelectionItemProvider provider)
        {
            this.provider = provider;
        }

        public override Unit Invoke(Unit unitVar)
        {
            provider.Select();
            return null;
        }
    }

    /// <summary>
    /// Stateless predicate shared through Instance; matches ListBoxItem and its subclasses,
    /// ComboBoxItem among them.
    /// </summary>
    internal sealed class IsListBoxItem : FSharpFunc<DependencyObject, bool>
    {
        internal static readonly IsListBoxItem Instance = new IsListBoxItem();

        internal IsListBoxItem()
        {
        }

        public override bool Invoke(DependencyObject visual)
        {
            return visual is ListBoxItem;
        }
    }

    internal sealed class ClickOfVisual : FSharpFunc<DependencyObject, FSharpOption<FSharpFunc<Unit, Unit>>>
    {
        private readonly FSharpOption<bool> toggleOn;

        internal ClickOfVisual(FSharpOption<bool> toggleOn)
        {
            this.toggleOn = toggleOn;
        }

        /// <summary>
        /// Case order matters: the specific item types must be tested before the general UIElement
        /// case, since each of them is also a UIElement. A null result is None, meaning the visual
        /// offers no click action.
        /// </summary>
        public override FSharpOption<FSharpFunc<Unit, Unit>> Invoke(DependencyObject visual)
        {
            switch (visual)
            {
                // A TreeViewItem without children fails this guard and falls through to the
                // UIElement case.
                case TreeViewItem treeItem when treeItem.HasItems:
                    return FSharpOption<FSharpFunc<Unit, Unit>>.Some(new ToggleTreeItem(treeItem));
                case ComboBoxItem comboItem:
                    return FSharpOption<FSharpFunc<Unit, Unit>>.Some(new SelectComboItem(comboItem));
                case DataGridRow row:
                    return FSharpOption<FSharpFunc<Unit, Unit>>.Some(new SelectRow(row));
                case TabItem tab:
                    return FSharpOption<FSharpFunc<Unit, Unit>>.Some(new SelectTab(tab));
                case UIElement element:
                    AutomationPeer peer = UIElementAutomationPeer.CreatePeerForElement(element);
                    if (peer == null)
                    {
                        // An element that yields no automation peer has no click action.
                        return null;
                    }

                    return clickOf(toggleOn, peer);
                default:
                    return null;
            }
        }
    }

    internal sealed class ToggleTreeItem : FSharpFunc<Unit, Unit>
    {
        private readonly TreeViewItem item;

        internal ToggleTreeItem(TreeViewItem item)
        {
            this.item = item;
        }

        public override Unit Invoke(Unit unitVar)
        {
            // SetCurrentValue changes the value without replacing a binding on IsExpanded.
            item.SetCurrentValue(TreeViewItem.IsExpandedProperty, !item.IsExpanded);
            return null;
        }
    }

    internal sealed class SelectComboItem : FSharpFunc<Unit, Unit>
    {
        private readonly ComboBoxItem item;

        internal SelectComboItem(ComboBoxItem item)
        {
            this.item = item;
        }

        public override Unit Invoke(Unit unitVar)
        {
            item.SetCurrentValue(ListBoxItem.IsSelectedProperty, true);

            // ItemsControlFromItemContainer finds the owning control; the type pattern skips
            // closing when the owner is missing or is not a ComboBox.
            if (ItemsControl.ItemsControlFromItemContainer(item) is ComboBox comboBox)
            {
                // Closes the dropdown after the selection has been set.
                comboBox.SetCurrentValue(ComboBox.IsDropDownOpenProperty, false);
            }

            return null;
        }
    }

    internal sealed class SelectRow : FSharpFunc<Unit, Unit>
    {
        private readonly DataGridRow row;

        internal SelectRow(DataGridRow row)
        {
            this.row = row;
        }

        public override Unit Invoke(Unit unitVar)
        {
            // Sets IsSelected on the row container without replacing any binding on that property.
            row.SetCurrentValue(DataGridRow.IsSelectedProperty, true);
            return null;
        }
    }

    internal sealed class SelectTab : FSharpFunc<Unit, Unit>
    {
        private readonly TabItem tab;

        internal SelectTab(TabItem tab)
        {
            this.tab = tab;
        }

        public override Unit Invoke(Unit unitVar)
        {
            // Sets IsSelected on the tab without replacing any binding on that property.
            tab.SetCurrentValue(TabItem.IsSelectedProperty, true);
            return null;
        }
    }
}
