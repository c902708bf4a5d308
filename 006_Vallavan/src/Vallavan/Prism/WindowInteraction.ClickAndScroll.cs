/*
 * Helpers that find and drive interactive parts of a WPF visual tree: the descendant that listens
 * for a left-button release, expanders, list items, scroll viewers, automation patterns and
 * tooltips. Most return functions or actions, so a caller can probe a visual first and run the
 * returned action later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Basis.Core;
using Microsoft.Xaml.Behaviors;
using Vallavan.Prism.Mvvm.Interfaces;
using EventTrigger = Microsoft.Xaml.Behaviors.EventTrigger;

namespace Vallavan.Prism;

public static partial class WindowInteraction
{
    /// <summary>
    /// Only AutomationLineStandIn and ListBoxItem controls are searched, and the first descendant
    /// that passes listens wins; any other control yields null.
    /// </summary>
    public static Func<DependencyObject, DependencyObject?> Clickable(Func<DependencyObject, bool> listens) =>
        control => control switch {
            AutomationLineStandIn or ListBoxItem => descendants(control).FirstOrDefault(listens),
            _ => null };

    public static Func<DependencyObject, DependencyObject?> ClickableOn =>
        Clickable(candidate =>
        {
            // The null check guards the Any call below.
            if (TriggersEx.GetTriggers(candidate) is null)
                return false;

            return TriggersEx.GetTriggers(candidate)
                .Any(trigger => trigger is EventTrigger eventTrigger
                    && string.Equals(eventTrigger.EventName,
                        nameof(UIElement.MouseLeftButtonUp),
                        StringComparison.Ordinal));
        });

    public static Action enableClick(UIElement listener) => () =>
    {
        // A synthetic left-button release stamped with the current tick count; RaiseEvent routes
        // by RoutedEvent, so without it the listener's MouseLeftButtonUp triggers would not fire.
        var arguments = new MouseButtonEventArgs(
            Mouse.PrimaryDevice,
            Environment.TickCount,
            MouseButton.Left)
        {
            RoutedEvent = UIElement.MouseLeftButtonUpEvent
        };

        listener.RaiseEvent(arguments);
    };

    /// <summary>
    /// Only a ListBoxItem is searched, and it yields a toggle action for its first visible
    /// ToggleButton; Select is lazy, so FirstOrDefault stops at the first match.
    /// </summary>
    public static Action? actionsOf(DependencyObject visual) =>
        visual is ListBoxItem item
            ? descendants(item)
                .Select(child => child is ToggleButton { IsVisible: true } expander
                    ? expandOnto(expander)
                    : null)
                .FirstOrDefault(action => action is not null)
            : null;

    public static Func<DependencyObject, IEnumerable<ToggleButton>?> fireClick(string target) =>
        visual =>
        {
            // Take(2) below caps the array at two items: two visible toggles throw, one is
            // returned alone, and none gives an empty array.
            IEnumerable<ToggleButton> singleOrFail(ToggleButton[] choices) => choices switch
            {
                [_, _] => throw new Exception(
                    $"'{target}' labels more than one switch; name the switch itself"),
                [ToggleButton expander] => new[] { expander },
                _ => Array.Empty<ToggleButton>()
            };

            // A ToggleButton is used as is, and any other Control is treated as a label holding
            // one visible toggle; a non-control gives null, which differs from an empty result.
            return visual switch
            {
                ToggleButton toggle => new[] { toggle },

                Control label => singleOrFail(
                    descendants(label)
                        .OfType<ToggleButton>()
                        .Where(toggle => toggle.IsVisible)
                        .Take(2)
                        .ToArray()),

                _ => null
            };
        };

    /// <summary>
    /// Flips the check state: true becomes false, while false or null becomes true; SetCurrentValue
    /// leaves any binding on IsChecked in place.
    /// </summary>
    public static Action expandOnto(ToggleButton expander) =>
        () => expander.SetCurrentValue(
            ToggleButton.IsCheckedProperty,
            expander.IsChecked != true);

    public static Action setSelectionOf(ListBoxItem item) => () =>
        item.SetCurrentValue(ListBoxItem.IsSelectedProperty, true);

    public static Action? sureSelect(DependencyObject visual) =>
        visual is ListBoxItem item ? setSelectionOf(item) : null;

    /// <summary>
    /// Only viewers whose content is taller than the viewport qualify, since their ScrollableHeight
    /// is above zero.
    /// </summary>
    public static ScrollViewer? longerScrollerOf(DependencyObject visual) =>
        visual is ScrollViewer { ScrollableHeight: > 0d } scroller ? scroller : null;

    public static ScrollViewer? scrollerOf(DependencyObject visual) =>
        visual as ScrollViewer;

    public static ListBoxItem? listBoxItemOf(DependencyObject visual) =>
        visual as ListBoxItem;

    /// <summary>
    /// Null when the visual is not a UIElement or has no automation peer.
    /// </summary>
    public static Func<DependencyObject, object?> patternOf(PatternInterface pattern) =>
        visual =>
            visual is UIElement element
            && UIElementAutomationPeer.CreatePeerForElement(element) is { } peer
                ? peer.GetPattern(pattern)
                : null;

    /// <summary>
    /// Depth-first search that stops past depth 4, so a call at depth 0 looks five levels down; a
    /// non-ToolTip tooltip value returns null and ends that branch, as do an open context menu and
    /// a hidden window.
    /// </summary>
    public static ToolTip? toolTipIn(DependencyObject visual, int depth)
    {
        if (depth > 4)
            return null;

        if (visual is FrameworkElement candidate)
        {
            if (candidate.ToolTip is not null)
                return candidate.ToolTip as ToolTip;

            if (candidate.ContextMenu is { IsOpen: true })
                return null;
        }

        if (visual is Window { IsVisible: false })
            return null;

        return Enumerable
            .Range(0, VisualTreeHelper.GetChildrenCount(visual))
            .Select(index => VisualTreeHelper.GetChild(visual, index))
            .Select(child => toolTipIn(child, depth + 1))
            .FirstOrDefault(toolTip => toolTip is not null);
    }

    /// <summary>
    /// Matches listener tuples by their ToolTip, for example to find the size-change handler paired
    /// with it.
    /// </summary>
    public static Func<Tuple<ToolTip, SizeChangedEventHandler>, bool> listenerOf(ToolTip toolTip) =>
        listener => Equals(listener.Item1, toolTip);

    public static Func<IEnumerable<string>> afterRestoring(Action restore) => () =>
    {
        restore();
        return Enumerable.Empty<string>();
    };
}
